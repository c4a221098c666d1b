namespace BoardUtilities
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using BoardBaseClasses;
    using BoardSharedStructures;
    using BoardSilverlightSharedStructures;

    /// <summary>
    /// Interface IBoardPageDesigner
    /// </summary>
    public interface IBoardPageDesigner: IInputElement, IBoardConfigurableControl, IATOContainer, IVisitableItem
    {
        /// <summary>
        /// Gets the screen template controls.
        /// </summary>
        /// <value>
        /// The screen template controls.
        /// </value>
        List<IBoardToolboxControl> ScreenTemplateControls { get; }

        /// <summary>
        /// Gets the selected controls.
        /// </summary>
        /// <value>
        /// The selected controls.
        /// </value>
        ReadOnlyCollection<UIElement> SelectedControls { get; }

        /// <summary>
        /// Gets the cmd stack.
        /// </summary>
        /// <value>
        /// The cmd stack.
        /// </value>
        CommandStack CmdStack { get; }

        /// <summary>
        /// Gets or sets the database the page designer works on.
        /// </summary>
        string PageDesignerDatabase { get; set; }

        /// <summary>
        /// Gets the true canvas.
        /// </summary>
        /// <value>
        /// The true canvas.
        /// </value>
        FrameworkElement TrueCanvas { get; }

        /// <summary>
        /// Initializes the children for designer rendered notification.
        /// </summary>
        void InitializeChildrenForDesignerRenderedNotification();

        /// <summary>
        /// Marks all layouts as rendered.
        /// </summary>
        void MarkAllLayoutsAsRendered();

        /// <summary>
        /// Marks all layouts as not rendered.
        /// </summary>
        void MarkAllLayoutsAsNotRendered();

        /// <summary>
        /// Marks all layouts as rendered.
        /// </summary>
        /// <param name="dbName">Name of the database.</param>
        void MarkAllLayoutsAsRendered(string dbName);

        /// <summary>
        /// Marks all layouts as not rendered.
        /// </summary>
        /// <param name="dbName">Name of the database.</param>
        void MarkAllLayoutsAsNotRendered(string dbName);

        /// <summary>
        /// Occurs when [designer rendered].
        /// </summary>
        event EventHandler DesignerRendered;

        /// <summary>
        /// Gets or sets the copy from screen.
        /// </summary>
        /// <value>
        /// The copy from screen.
        /// </value>
        Guid CopyFromScreen { get; set; }

        /// <summary>
        /// Brings the forward.
        /// </summary>
        void BringForward();

        /// <summary>
        /// Brings to front.
        /// </summary>
        void BringToFront();

        /// <summary>
        /// Sends the backward.
        /// </summary>
        void SendBackward();

        /// <summary>
        /// Sends to back.
        /// </summary>
        void SendToBack();

        /// <summary>
        /// Unselects all.
        /// </summary>
        void UnselectAll();

        /// <summary>
        /// Undoes the can execute.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="CanExecuteRoutedEventArgs" /> instance containing the event data.</param>
        void UndoCanExecute(object sender, CanExecuteRoutedEventArgs e);

        /// <summary>
        /// Undoes the executed.
        /// </summary>
        /// <param name="target">The target.</param>
        /// <param name="e">The <see cref="ExecutedRoutedEventArgs" /> instance containing the event data.</param>
        void UndoExecuted(object target, ExecutedRoutedEventArgs e);

        /// <summary>
        /// Redoes the can execute.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="CanExecuteRoutedEventArgs" /> instance containing the event data.</param>
        void RedoCanExecute(object sender, CanExecuteRoutedEventArgs e);

        /// <summary>
        /// Redoes the executed.
        /// </summary>
        /// <param name="target">The target.</param>
        /// <param name="e">The <see cref="ExecutedRoutedEventArgs" /> instance containing the event data.</param>
        void RedoExecuted(object target, ExecutedRoutedEventArgs e);

        /// <summary>
        /// Adds the object.
        /// </summary>
        /// <param name="data">The data.</param>
        void AddObject(DataObject data);

        /// <summary>
        /// Called when [drop].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="DragEventArgs" /> instance containing the event data.</param>
        void OnDrop(object sender, DragEventArgs e);

        /// <summary>
        /// Gets the children.
        /// </summary>
        /// <value>
        /// The children.
        /// </value>
        IList Children { get; }

        /// <summary>
        /// Gets all children.
        /// </summary>
        /// <value>
        /// All children.
        /// </value>
        List<UIElement> AllChildren { get; }

        /// <summary>
        /// Gets all children for printing.
        /// </summary>
        /// <value>
        /// All children for printing.
        /// </value>
        List<UIElement> AllChildrenForPrinting { get; }
        
        /// <summary>
        /// Gets the true height.
        /// </summary>
        /// <value>
        /// The true height.
        /// </value>
        double TrueHeight { get; }

        /// <summary>
        /// Gets the selected elements.
        /// </summary>
        /// <returns>the selected elements</returns>
        ReadOnlyCollection<UIElement> GetSelectedElements();
        
        /// <summary>
        /// Applies the screen template.
        /// </summary>
        void ApplyScreenTemplate();

        /// <summary>
        /// Determines whether this instance [can paste].
        /// </summary>
        /// <returns>status</returns>
        bool CanPaste();

        /// <summary>
        /// Determines whether this instance [can copy].
        /// </summary>
        /// <returns>status</returns>
        bool CanCopy();

        /// <summary>
        /// Determines whether this instance [can cut].
        /// </summary>
        /// <returns>status</returns>
        bool CanCut();

        /// <summary>
        /// Determines whether this instance [can delete].
        /// </summary>
        /// <returns>status</returns>
        bool CanDelete();

        /// <summary>
        /// Determines whether this instance [can align].
        /// </summary>
        /// <returns>status</returns>
        bool CanAlign();
        
        /// <summary>
        /// Aligns the lefts.
        /// </summary>
        void AlignLefts();

        /// <summary>
        /// Aligns the centers.
        /// </summary>
        void AlignCenters();

        /// <summary>
        /// Aligns the rights.
        /// </summary>
        void AlignRights();

        /// <summary>
        /// Aligns the tops.
        /// </summary>
        void AlignTops();

        /// <summary>
        /// Aligns the middles.
        /// </summary>
        void AlignMiddles();

        /// <summary>
        /// Aligns the bottoms.
        /// </summary>
        void AlignBottoms();

        /// <summary>
        /// Makes the width of the same.
        /// </summary>
        void MakeSameWidth();

        /// <summary>
        /// Makes the height of the same.
        /// </summary>
        void MakeSameHeight();
        
        /// <summary>
        /// Makes the same both.
        /// </summary>
        void MakeSameBoth();

        /// <summary>
        /// Gets or sets the owner screen.
        /// </summary>
        /// <value>
        /// The owner screen.
        /// </value>
        Screen OwnerScreen { get; set; }

        /// <summary>
        /// Occurs when [object deleted].
        /// </summary>
        event ObjectDeletedDelegate ObjectDeleted;

        /// <summary>
        /// Occurs when [object double clicked].
        /// </summary>
        event EventHandler ObjectDoubleClicked;

        /// <summary>
        /// Occurs when [object inserted].
        /// </summary>
        event ObjectInsertedDelegate ObjectInserted;

        /// <summary>
        /// Occurs when [selection changed].
        /// </summary>
        event EventHandler SelectionChanged;

        /// <summary>
        /// Occurs when [context menu opening].
        /// </summary>
        event ContextMenuEventHandler ContextMenuOpening;

        /// <summary>
        /// Gets or sets the context menu.
        /// </summary>
        /// <value>
        /// The context menu.
        /// </value>
        ContextMenu ContextMenu { get; set; }

        /// <summary>
        /// Registers the name of the canvas.
        /// </summary>
        /// <param name="p">The p.</param>
        /// <param name="img2">The img2.</param>
        void RegisterCanvasName(string p, FrameworkElement img2);

        /// <summary>
        /// Gets the position.
        /// </summary>
        /// <param name="frameworkElement">The framework element.</param>
        /// <returns>position</returns>
        Point GetPosition(FrameworkElement frameworkElement);

        /// <summary>
        /// Sets the position.
        /// </summary>
        /// <param name="frameworkElement">The framework element.</param>
        /// <param name="p">The p.</param>
        void SetPosition(FrameworkElement frameworkElement, Point p);

        /// <summary>
        /// Printings the completed.
        /// </summary>
        void PrintingCompleted();

        /// <summary>
        /// Prepares for printing.
        /// </summary>
        void PrepareForPrinting();

        /// <summary>
        /// Previews the layout invalidated.
        /// </summary>
        /// <param name="doNotInvalidateThisLayout">The do not invalidate this layout.</param>
        /// <param name="invalidateOnlyThisDb">The invalidate only this database.</param>
        void PreviewLayoutInvalidated(Guid doNotInvalidateThisLayout, string invalidateOnlyThisDb);

        /// <summary>
        /// Layouts the invalidated.
        /// </summary>
        /// <param name="doNotInvalidateThisLayout">The do not invalidate this layout.</param>
        /// <param name="invalidateOnlyThisDb">The invalidate only this database.</param>
        void LayoutInvalidated(Guid doNotInvalidateThisLayout, string invalidateOnlyThisDb);

        /// <summary>
        /// Refreshes the string substitution controls.
        /// </summary>
        void RefreshStringSubstitutionControls();

        /// <summary>
        /// Deletes the object.
        /// </summary>
        /// <param name="element">The element.</param>
        void DeleteObject(UIElement element);

        /// <summary>
        /// Selects the control.
        /// </summary>
        /// <param name="element">The element.</param>
        void SelectControl(UIElement element);
    }
}
