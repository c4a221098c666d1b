/*
 * Holds what the Excel item carries: a layout, its response and two wrapping flags.
 */
namespace BoardSharedStructures
{
    public class ExcelAddinItem : IExcelItem
    {
        public Layout Layout { get; set; }

        public LayoutResponse Response { get; set; }

        public bool WrapTextColumns { get; set; }

        public bool WrapHeaders { get; set; }
    }
}
