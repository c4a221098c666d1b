namespace BoardUtilities
{
    /// <summary>
    /// Interface IBoardWYSIWYGPrintingObject
    /// </summary>
    public interface IBoardWYSIWYGPrintingObject
    {
        /// <summary>
        /// Gets the wysiwyg printing.
        /// </summary>
        /// <returns>status</returns>
        bool GetWYSIWYGPrinting();
    }
}
