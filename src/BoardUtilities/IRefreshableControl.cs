namespace BoardUtilities
{
    using BoardSharedStructures;

    /// <summary>
    /// Interface IRefreshableControl
    /// </summary>
    public interface IRefreshableControl
    {
        /// <summary>
        /// Refreshes the specified client filters.
        /// </summary>
        /// <param name="clientFilters">The client filters.</param>
        /// <param name="serverFilters">The server filters.</param>
        void Refresh(ClientFilters clientFilters, ServerFilters serverFilters);
    }
}
