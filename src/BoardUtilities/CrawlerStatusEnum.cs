namespace BoardUtilities
{
    /// <summary>
    /// State of the server's crawler (content indexing).
    /// </summary>
    public enum CrawlerStatusEnum
    {
        NotStarted,
        Running,
        Completed
    }
}
