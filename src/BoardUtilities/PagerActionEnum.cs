namespace BoardUtilities
{
    /// <summary>
    /// Action clicked on a pager
    /// </summary>
    public enum PagerActionEnum
    {
        None
    }
}
