namespace BoardUtilities
{
    using System;
    using System.Windows;
    using BoardBaseClasses;
    using BoardSharedStructures;

    /// <summary>
    /// Interface IBoardToolboxControlWithLayout
    /// </summary>
    public interface IBoardToolboxControlWithLayout : IBoardToolboxControl
    {
        /// <summary>
        /// Occurs when [board layout rendered].
        /// </summary>
        event LayoutRenderedHandler BoardLayoutRendered;

        /// <summary>
        /// Occurs when [board layout rendered] or [board layout failed].
        /// </summary>
        event LayoutRenderedHandler BoardLayoutRenderedOrFailed;

        /// <summary>
        /// Occurs when [layout updated].
        /// </summary>
        event EventHandler LayoutUpdated;

        /// <summary>
        /// Gets or sets the layout.
        /// </summary>
        /// <value>
        /// The layout.
        /// </value>
        Layout Layout { get; set; }

        /// <summary>
        /// Gets or sets the result.
        /// </summary>
        /// <value>
        /// The result.
        /// </value>
        LayoutResponse Result { get; set; }

        /// <summary>
        /// Gets or sets the master selection.
        /// </summary>
        /// <value>
        /// The master selection.
        /// </value>
        MasterSelection MasterSelection { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance has layout execution been blocked.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance has layout execution been blocked; otherwise, <c>false</c>.
        /// </value>
        bool HasLayoutExecutionBeenBlocked { get; set; }

        /// <summary>
        /// Controls the event initialization.
        /// </summary>
        void ControlEventsInitialization();

        /// <summary>
        /// Gets or sets the visibility.
        /// </summary>
        /// <value>
        /// The visibility.
        /// </value>
        Visibility Visibility { get; set; }

        /// <summary>
        /// Creates the layout.
        /// </summary>
        void CreateLayout();

        /// <summary>
        /// Determines whether this instance can execute.
        /// </summary>
        /// <returns>status</returns>
        bool CanExecute();

        /// <summary>
        /// Gets or sets a value indicating whether this instance is layout rendered.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is layout rendered; otherwise, <c>false</c>.
        /// </value>
        bool IsLayoutRendered { get; set; }

        /// <summary>
        /// Results the layout.
        /// </summary>
        void LayoutResult();

        /// <summary>
        /// Shows the result.
        /// </summary>
        void ShowResult();

        /// <summary>
        /// Gets a value indicating whether this instance [can use multi value alert].
        /// </summary>
        bool CanUseMultiValueAlert { get; }

        /// <summary>
        /// Layouts the invalidated.
        /// </summary>
        /// <param name="doNotInvalidateThisLayout">The do not invalidate this layout.</param>
        /// <param name="invalidateOnlyThisDb">The invalidate only this database.</param>
        void LayoutInvalidated(Guid doNotInvalidateThisLayout, string invalidateOnlyThisDb);

        /// <summary>
        /// Previews the layout invalidated.
        /// </summary>
        /// <param name="doNotInvalidateThisLayout">The do not invalidate this layout.</param>
        /// <param name="invalidateOnlyThisDb">The invalidate only this database.</param>
        void PreviewLayoutInvalidated(Guid doNotInvalidateThisLayout, string invalidateOnlyThisDb);

        /// <summary>
        /// Gets or sets a value indicating whether this instance is in restricted mode.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is in restricted mode; otherwise, <c>false</c>.
        /// </value>
        bool IsRestrictedMode { get; set; }

        /// <summary>
        /// Gets a value indicating whether this instance is enabled.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is enabled; otherwise, <c>false</c>.
        /// </value>
        bool IsEnabled { get; }

        /// <summary>
        /// Refreshes the is editing layout.
        /// </summary>
        void RefreshIsEditingLayout();

        /// <summary>
        /// Prepares for pinboard.
        /// </summary>
        void PrepareForPinboard();
        
        /// <summary>
        /// Afters the pinboard.
        /// </summary>
        void AfterPinboard();

        /// <summary>
        /// Gets the default layout.
        /// </summary>
        /// <returns>default layout</returns>
        Layout GetDefaultLayout();
    }
}
