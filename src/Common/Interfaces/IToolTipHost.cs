namespace BoardSharedStructures
{
    /// <summary>
    /// A control that shows a tooltip for its values.
    /// </summary>
    public interface IToolTipHost
    {
    }

    /// <summary>
    /// How a value owner shows itself as a thumbnail.
    /// </summary>
    public enum ThumbnailMode
    {
        None
    }
}
