/*
 * Extension methods that locate a sheet's named range from an ExcelLayoutContext and keep the
 * sheet's screen and layout contexts in its custom properties. The screen is stored as XAML and
 * read back through WorkbookExtensions.ParseBoardXaml, while layout contexts are stored as a
 * binary string.
 */
namespace Board.Reporting.Excel
{
    using BoardSharedStructures;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Serialization;

    /// <summary>
	/// Contains extensions methods for IWorksheet object
	/// </summary>
	public static class WorksheetExtensions
    {
        public static IRange GetRange(this IWorksheet worksheet, ExcelLayoutContext context)
        {
            var startRange = worksheet.StartCell(context);
            // The end cell is the start plus the size minus 1 in each direction; for example,
            // start (2,3) with size (4,5) ends at (5,7).
            var endRange =
                worksheet.GetCell(context.NamedRange.Start.Row + context.NamedRange.Size.Row - 1,
                                  context.NamedRange.Start.Col + context.NamedRange.Size.Col - 1);

            return worksheet.Range[startRange, endRange];
        }

        public static IRange StartCell(this IWorksheet worksheet, ExcelLayoutContext context)
        {
            return worksheet.GetCell(context.NamedRange.Start.Row, context.NamedRange.Start.Col);
        }

        public static bool HasScreen(this IWorksheet worksheet)
        {
            // Checks only that the "screen" property exists, not that it parses.
            return worksheet.CustomProperties.Contains("screen");
        }

        public static void SetScreen(this IWorksheet worksheet, Screen screen)
        {
            worksheet.SetPropertyXaml("screen", screen);
        }

        public static Screen GetScreen(this IWorksheet worksheet)
        {
            return worksheet.GetPropertyXaml<Screen>("screen");
        }

        public static void SetLayoutContexts(this IWorksheet worksheet, List<ExcelLayoutContext> contexts)
        {
            // Keys the contexts by range name, so two contexts sharing a RangeName make
            // ToDictionary throw; ToList then turns the dictionary into a list of pairs before it
            // is serialized.
            var layoutContexts = contexts.ToDictionary(c => c.NamedRange.RangeName, v => v).ToList();
            // ExcelLayoutContextBinder is handed to the serializer for this value.
            worksheet.SetWorksheetPropertyBinary("layoutContexts", layoutContexts, new ExcelLayoutContextBinder());
        }

        private static void SetWorksheetPropertyBinary<T>(this IWorksheet worksheet, string key, T value, SerializationBinder binder = null)
        {
            // When no binder is given, null is passed on unchanged to SerializeToString.
            worksheet.CustomProperties.Set(key, value,
                                                  v => BoardUtilities.SerializationHelper.SerializeToString(v, binder));
        }

        private static void SetPropertyXaml<T>(this IWorksheet worksheet, string key, T value)
        {
            worksheet.CustomProperties.Set(key, value,
                                                  v => System.Windows.Markup.XamlWriter.Save(value));
        }

        private static T GetPropertyXaml<T>(this IWorksheet worksheet, string key)
        {
            // Reading goes through the same scan as workbook properties, so a stored screen with
            // disallowed markup throws XamlParseException.
            return worksheet.CustomProperties.Get<T>(key,
                                                  f => WorkbookExtensions.ParseBoardXaml(f));
        }
    }
}
