using System;
namespace BoardUtilities
{
    using System.Collections.Generic;
    using System.Windows;
    using BoardSharedStructures;

    /// <summary>
    /// Interface IDataEntryEngineHost
    /// </summary>
    public interface IDataEntryEngineHost : IATOContainedElement, IDataEntryEngineHostAppearance
    {
        bool IgnoreMaster { get; }

        /// <summary>
        /// Guid of the owner screen, while OwnerScreenObj gives the screen object. These signatures
        /// match IBoardToolboxControl, so one implementation serves both interfaces.
        /// </summary>
        Guid OwnerScreen { get; }

        Screen OwnerScreenObj { get; }

        /// <summary>
        /// Layout is get-only here, but IBoardToolboxControlWithLayout declares it with a setter. A
        /// class implementing both needs a public setter.
        /// </summary>
        Layout Layout { get; }

        ClientFilters CurrentScreenFilters { get; }

        /// <summary>
        /// Gets the data view properties.
        /// </summary>
        /// <value>
        /// The data view properties.
        /// </value>
        IDataViewConfigurationProperties DataViewProperties { get; }

        /// <summary>
        /// Gets or sets the result.
        /// </summary>
        /// <value>
        /// The result.
        /// </value>
        LayoutResponse Result { get; set; }

        /// <summary>
        /// Gets the table.
        /// </summary>
        /// <value>
        /// The table.
        /// </value>
        BoardDataTable Table { get; }

        /// <summary>
        /// Gets the last layout analysis.
        /// </summary>
        /// <value>
        /// The last layout analysis.
        /// </value>
        Dictionary<Guid, LayoutBlockParams> LastLayoutAnalysis { get; }


        /// <summary>
        /// Gets or sets the ID.
        /// </summary>
        /// <value>
        /// The ID.
        /// </value>
        Guid ID { get; set; }

        /// <summary>
        /// Gets a value indicating whether [dont apply filters to screen].
        /// </summary>
        /// <value>
        /// <c>true</c> if [dont apply filters to screen]; otherwise, <c>false</c>.
        /// </value>
        bool DontApplyFiltersToScreen { get; }

        /// <summary>
        /// Notifies the data entry status.
        /// </summary>
        void NotifyDataEntryStatus();

        /// <summary>
        /// Undoes the data entry.
        /// </summary>
        void UndoDataEntry();

        /// <summary>
        /// Results the layout.
        /// </summary>
        void LayoutResult();

        /// <summary>
        /// Gets the layout to add to layout proxy.
        /// </summary>
        /// <returns>
        /// layout
        /// </returns>
        CoreLayout GetLayoutToAddToLayoutProxy();

        /// <summary>
        /// Takes a block Guid, the same key type as LastLayoutAnalysis.
        /// </summary>
        bool HasLockedTotals(Guid blockId);
    }
}
