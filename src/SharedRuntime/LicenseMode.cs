namespace BoardSharedStructures.Security
{
    /// <summary>
    /// How licences are assigned to the users of a security profile.
    /// </summary>
    public enum LicenseMode
    {
        Named
    }
}
