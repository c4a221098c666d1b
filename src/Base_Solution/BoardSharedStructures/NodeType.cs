namespace BoardSharedStructures
{
    /// <summary>
    /// What a site map node opens.
    /// </summary>
    public enum NodeType
    {
        Screen,
        Capsule
    }
}
