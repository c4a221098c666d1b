using System;
using BoardSharedStructures;

namespace BoardUtilities
{
    /// <summary>
    /// Interface IDataEntryControl
    /// </summary>
    public interface IDataEntryControl
    {
        /// <summary>
        /// Gets a value indicating whether [data entry enabled].
        /// </summary>
        /// <value>
        /// <c>true</c> if [data entry enabled]; otherwise, <c>false</c>.
        /// </value>
        bool DataEntryEnabled { get; }

        /// <summary>
        /// Gets the ATO container of this instance.
        /// </summary>
        IATOContainer GetMyATOContainer();

        /// <summary>
        /// Gets the layout.
        /// </summary>
        /// <value>
        /// The layout.
        /// </value>
        Layout Layout { get; }

        /// <summary>
        /// Gets the result.
        /// </summary>
        /// <value>
        /// The result.
        /// </value>
        LayoutResponse Result { get; }

        /// <summary>
        /// Gets the board data table.
        /// </summary>
        /// <value>
        /// The board data table.
        /// </value>
        BoardDataTable Table { get; }

        /// <summary>
        /// Resets the data entry from the ATO container.
        /// </summary>
        void ResetDataEntryFromATOContainer();

        /// <summary>
        /// Gets or sets a value indicating whether this instance has layout execution been blocked.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance has layout execution been blocked; otherwise, <c>false</c>.
        /// </value>
        bool HasLayoutExecutionBeenBlocked { get; set; }

        /// <summary>
        /// Returns true if a cell has been edited.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>status</returns>
        bool CellTotalHasBeenEdited(BoardDataViewValue value);

        /// <summary>
        /// Returns true if a cell has been edited.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>status</returns>
        bool CellHasBeenEdited(BoardDataViewValue value);

        /// <summary>
        /// Saves the data entry.
        /// </summary>
        /// <param name="disableRefresh">if set to <c>true</c> [disable refresh].</param>
        /// <returns>status</returns>
        bool SaveDataEntry(bool disableRefresh);

        /// <summary>
        /// Undoes the data entry.
        /// </summary>
        void UndoDataEntry();

        /// <summary>
        /// Gets the owner screen.
        /// </summary>
        /// <value>
        /// The owner screen.
        /// </value>
        Guid OwnerScreen { get; }

        /// <summary>
        /// Gets the owner screen object.
        /// </summary>
        /// <value>
        /// The owner screen object.
        /// </value>
        Screen OwnerScreenObj { get; }

        /// <summary>
        /// Gets the identifier.
        /// </summary>
        /// <value>
        /// The identifier.
        /// </value>
        Guid ID { get; }
    }
}
