namespace BoardUtilities
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using BoardSharedStructures;

    /// <summary>
    /// Interface IBoardToolboxControl
    /// </summary>
    public interface IBoardToolboxControl : IATOContainedElement
    {
        /// <summary>
        /// Sets the control for maximization.
        /// </summary>
        void SetControlForMaximization();

        /// <summary>
        /// Prepares for printing.
        /// </summary>
        void PrepareForPrinting();

        /// <summary>
        /// Printings the completed.
        /// </summary>
        void PrintingCompleted();

        /// <summary>
        /// Sends to back.
        /// </summary>
        void SendToBack();

        /// <summary>
        /// Brings to front.
        /// </summary>
        void BringToFront();

        /// <summary>
        /// Sends to back.
        /// </summary>
        /// <param name="list">The list.</param>
        void SendToBack(IEnumerable<UIElement> list);

        /// <summary>
        /// Brings to front.
        /// </summary>
        /// <param name="list">The list.</param>
        void BringToFront(IEnumerable<UIElement> list);

        /// <summary>
        /// Gets or sets the Id.
        /// </summary>
        /// <value>
        /// The identifier.
        /// </value>
        Guid ID { get; set; }

        /// <summary>
        /// Gets or sets the owner screen.
        /// </summary>
        /// <value>
        /// The owner screen.
        /// </value>
        Guid OwnerScreen { get; set; }

        /// <summary>
        /// Gets the owner screen object.
        /// </summary>
        /// <value>
        /// The owner screen object.
        /// </value>
        Screen OwnerScreenObj { get; }
        
        /// <summary>
        /// Gets the current screen filters.
        /// </summary>
        /// <value>
        /// The current screen filters.
        /// </value>
        ClientFilters CurrentScreenFilters { get; }

        /// <summary>
        /// Gets a value indicating whether the control is ready for a thumbnail.
        /// </summary>
        bool IsControlReadyForThumbnail { get; }
    }
}
