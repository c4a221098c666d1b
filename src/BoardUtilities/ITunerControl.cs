namespace BoardUtilities
{
    using System.Windows;
    using BoardSharedStructures;

    /// <summary>
    /// Interface ITunerControl
    /// </summary>
    public interface ITunerControl : IBoardToolboxControl, ITunerState
    {
        /// <summary>
        /// Gets the client filters.
        /// </summary>
        /// <value>
        /// The client filters.
        /// </value>
        ClientFilters ClientFilters { get; }

        /// <summary>
        /// Refreshes the tuner.
        /// </summary>
        /// <param name="changedTuner">The changed tuner.</param>
        void RefreshTuner(ITunerControl changedTuner);

        /// <summary>
        /// Resets this instance.
        /// </summary>
        void Reset();
    }
}
