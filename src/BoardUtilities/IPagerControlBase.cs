namespace BoardUtilities
{
    /// <summary>
    /// Interface IPagerControlBase
    /// </summary>
    public interface IPagerControlBase 
    {
        /// <summary>
        /// Gets a value indicating whether [pager no all].
        /// </summary>
        /// <value>
        /// <c>true</c> if [pager no all]; otherwise, <c>false</c>.
        /// </value>
        bool PagerNoAll { get; }

        /// <summary>
        /// Gets the pager period.
        /// </summary>
        /// <value>
        /// The pager period.
        /// </value>
        DynabarPeriodOptionsEnum PagerPeriod { get; }

        /// <summary>
        /// Gets the database.
        /// </summary>
        /// <returns>database</returns>
        string GetDatabase();

        /// <summary>
        /// Gets the entity idx.
        /// </summary>
        /// <returns>entity index</returns>
        int GetEntityIdx();
    }
}
