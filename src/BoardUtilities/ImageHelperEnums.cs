namespace BoardUtilities
{
    /// <summary>
    /// Values are implicit: Cache is 0, WebUrl 1, NotValid 2.
    /// </summary>
    public enum ImageSourceType 
    { 
        /// <summary>
        /// Cache 
        /// </summary>
        Cache, 
        
        /// <summary>
        /// WebUrl
        /// </summary>
        WebUrl, 
        
        /// <summary>
        /// NotValid
        /// </summary>
        NotValid 
    }
}
