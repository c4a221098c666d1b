namespace BoardSharedStructures.Grouping
{
    /// <summary>
    /// An item shown in a tree list view.
    /// </summary>
    public interface ITreeListViewItem
    {
    }
}
