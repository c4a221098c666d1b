namespace BoardSharedStructures
{
    /// <summary>
    /// How a user selection applies
    /// </summary>
    public enum UserSelectionMode
    {
        /// <summary>
        /// Keep is 0 and To is 1, so a default UserSelectionMode is Keep.
        /// </summary>
        Keep,
        To
    }
}
