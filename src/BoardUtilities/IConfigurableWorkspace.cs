namespace BoardUtilities
{
    /// <summary>
    /// Interface IConfigurableWorkspace
    /// </summary>
    public interface IConfigurableWorkspace
    {
        /// <summary>
        /// Clears the recent documents.
        /// </summary>
        void ClearRecentDocuments();

        /// <summary>
        /// Resets the qat.
        /// </summary>
        void ResetQAT();
    }
}
