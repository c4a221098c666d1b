namespace BoardSharedStructures
{
    /// <summary>
    /// Where the suggested values of a block come from
    /// </summary>
    public enum SuggestedValuesType
    {
        None,
        Block,
        Entity,
        List
    }
}
