using BoardSharedStructures;

namespace BoardSharedStructures
{
    /// <summary>
    /// Represents an Excel layout item
    /// </summary>
    public interface IExcelItem
    {
        /// <summary>
        /// Gets the layout object
        /// </summary>
        Layout Layout { get; }
    }
}
