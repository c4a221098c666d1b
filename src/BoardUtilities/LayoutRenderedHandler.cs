namespace BoardUtilities
{
    /// <summary>
    /// Delegate LayoutRenderedHandler
    /// </summary>
    public delegate void LayoutRenderedHandler(IBoardToolboxControlWithLayout control);
}
