namespace BoardSharedStructures.Security
{
    /// <summary>
    /// The licence assigned to a security profile. Ordered: a value above User is a lesser licence.
    /// None is the administrator's profile, which takes no licence.
    /// </summary>
    public enum LicenseType
    {
        None,
        Retail,
        User,
        Mobile,
        BasicConnect
    }
}
