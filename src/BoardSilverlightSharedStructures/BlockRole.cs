namespace BoardSilverlightSharedStructures
{
    /// <summary>
    /// The role a layout gives to one of its blocks (None: no role given).
    /// </summary>
    public enum BlockRole
    {
        None = 0,
        ChartBlock,
        CockpitLayoutBlock,
        Variable,
        Iteration,
        Animation,
        Additional1,
        Cells
    }
}
