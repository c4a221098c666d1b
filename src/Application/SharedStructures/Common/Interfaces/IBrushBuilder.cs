using System.Windows.Media;

namespace BoardSharedStructures
{
    /// <summary>
    /// Constructor of Brush from string controlling Theme repository
    /// Split of building by Color attribute Value in GetBrush, because we need also build 
    /// brush for other kind of infos, such as theme Context Menu background
    /// </summary>
    public interface IBrushBuilder
    {
        /// <summary>
        /// Get brush by serialized string
        /// </summary>
        /// <param name="serialized">Theme:</param>
        /// <returns>brush selected from serialized string. Default brush for Theme if not found</returns>
        Brush GetBrush(string serialized);

        /// <summary>
        /// Process Brush resource to add to Theme repository
        /// </summary>
        /// <param name="brush">Brush to process</param>
        void Process(Brush brush);
    }
}
