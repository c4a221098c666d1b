namespace BoardUtilities
{
    /// <summary>
    /// Interface IUndoRedo
    /// </summary>
    public interface IUndoRedo
    {
        /// <summary>
        /// Undoes the data entry.
        /// </summary>
        void UndoDataEntry();

        /// <summary>
        /// Redoes this instance.
        /// </summary>
        void Redo();
    }
}
