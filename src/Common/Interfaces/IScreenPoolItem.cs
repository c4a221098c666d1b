namespace BoardSharedStructures
{
    /// <summary>
    /// Does not extend IDisposable, so using blocks cannot take it directly.
    /// </summary>
    public interface IScreenPoolItem
    {
        /// <summary>
        /// Dispose
        /// </summary>
        void Dispose();
        /// <summary>
        /// Nome Presentazione
        /// </summary>
        string ScreenName { get; }
    }
}
