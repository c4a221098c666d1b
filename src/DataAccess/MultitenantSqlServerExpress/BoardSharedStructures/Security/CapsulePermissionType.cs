namespace BoardSharedStructures.Security
{
    /// <summary>
    /// The permission asked of CapsulesSecurity.RequestPermission on a capsule path.
    /// </summary>
    public enum CapsulePermissionType
    {
        Read,
        Write,
        DestinationFolder
    }
}
