using System.Globalization;

namespace BoardSharedStructures
{
    /// <summary>
    /// Gives the culture the Excel export formats numbers with. The Excel add-in host hands it in.
    /// </summary>
    public interface ICultureProvider
    {
        CultureInfo CultureInfo { get; }
    }
}
