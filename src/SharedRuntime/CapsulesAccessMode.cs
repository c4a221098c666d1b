namespace BoardSharedStructures.Security
{
    /// <summary>
    /// Which capsule sub-folders a security profile may open (BoardSecurityProfile.CapsulesFolders lists them).
    /// </summary>
    public enum CapsulesAccessMode
    {
        None,
        AllowAccessToAllSubFolders,
        AllowAccessToListedSubFolders,
        DenyAccessToListedSubFolders
    }
}
