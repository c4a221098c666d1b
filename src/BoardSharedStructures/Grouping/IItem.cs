namespace BoardSharedStructures.Grouping
{
    /// <summary>
    /// Marks an item that can be grouped.
    /// </summary>
    public interface IItem
    {
    }
}
