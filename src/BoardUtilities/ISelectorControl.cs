namespace BoardUtilities
{
    using BoardSharedStructures;

    /// <summary>
    /// Interface ISelectorControl
    /// </summary>
    public interface ISelectorControl
    {
        /// <summary>
        /// Gets or sets the selected database.
        /// </summary>
        /// <value>
        /// The selected database.
        /// </value>
        string SelectedDatabase { get; set; }

        /// <summary>
        /// Gets or sets the selected entity idx.
        /// </summary>
        /// <value>
        /// The selected entity idx.
        /// </value>
        int SelectedEntityIdx { get; set; }

        /// <summary>
        /// Resets the data base.
        /// </summary>
        void ResetDataBase();
    }
}
