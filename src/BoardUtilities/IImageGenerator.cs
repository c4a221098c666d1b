namespace BoardUtilities
{
    using System.Windows.Media;

    /// <summary>
    /// Interface IImageGenerator
    /// </summary>
    public interface IImageGenerator
    {
        /// <summary>
        /// Generates the image.
        /// </summary>
        /// <param name="dpiX">The horizontal dpi.</param>
        /// <param name="dpiY">The vertical dpi.</param>
        /// <returns>the image</returns>
        ImageSource GenerateImage(double dpiX, double dpiY);
    }
}
