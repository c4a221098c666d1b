namespace BoardUtilities
{
    /// <summary>
    /// Period option of a pager (dynabar)
    /// </summary>
    public enum DynabarPeriodOptionsEnum
    {
        None
    }
}
