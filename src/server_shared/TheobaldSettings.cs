namespace BoardSharedStructures
{
    /// <summary>
    /// Settings of the Theobald connector, no longer kept (see the obsolete ServerSettings.TheobaldSettings).
    /// </summary>
    public class TheobaldSettings
    {
    }
}
