namespace BoardUtilities
{
    using System.Windows.Media;
    using BoardSharedStructures;

    /// <summary>
    /// Interface IDataEntryEngineHostAppearance
    /// </summary>
    public interface IDataEntryEngineHostAppearance
    {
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
        /// Gets the brush of an overrided background value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>a brush</returns>
        Brush GetOverriedBackground(BoardDataViewValue value);

        /// <summary>
        /// Gets the brush of an overrided foreground value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>a brush</returns>
        Brush GetOverriedForeground(BoardDataViewValue value);
    }
}
