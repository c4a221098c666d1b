namespace BoardDBConnection
{
    /// <summary>
    /// Folders of the Board server, under the Board path of the server settings
    /// </summary>
    public static class ServerFolders
    {
        /// <summary>
        /// Folder of the server's log files
        /// </summary>
        public static string LogPath
        {
            get
            {
                return BoardSharedStructures.ServerSettings.Default.BoardPath + @"Board\DataSet\Log\";
            }
        }
    }
}
