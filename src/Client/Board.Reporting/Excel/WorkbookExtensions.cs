/*
 * Extension methods that fit an IWorkbook to a list of layout items and keep its named ranges and
 * document properties in step. PrepareForItems first trims the worksheets down to the item count
 * and then names each item's sheet. UpdateNamedRange drops any existing name with the context's
 * range name, then re-adds it over the range from WorksheetExtensions.GetRange. Filters are read
 * from XAML, while the sync flag is written through the shared binary serializer; both go through
 * the private property helpers.
 */
namespace Board.Reporting.Excel
{
    using System.Collections.Generic;
    using System.Linq;
    using Board.Reporting;
    using BoardSharedStructures;

    /// <summary>
	/// Contains extensions methods for IWorkbook object
	/// </summary>
	public static class WorkbookExtensions
    {
        public static void PrepareForItems<T>(this IWorkbook workbook, List<KeyValuePair<int, T>> items)
            where T : IExcelItem
        {
            // An empty list leaves the workbook untouched, so the trimming loop never deletes
            // every sheet.
            if (items.Count == 0) return;

            // Deletes the sheet at index 1 repeatedly, so later sheets shift down: with 5 sheets
            // and 3 items, two deletions leave 3 sheets. When there are fewer sheets than items,
            // nothing is deleted here.
            while (workbook.Worksheets.Count > items.Count)
            {
                workbook.Worksheets[1].Delete();
            }
            foreach (var pair in items)
            {
                // Keys are zero-based, so key 0 addresses sheet 1.
                var rangeSheetIndex = pair.Key + 1;
                var item = pair.Value;
                // The layout title is used unless it is empty or a sheet at another position
                // already has that name; then it becomes "Layout " plus the index, e.g. key 2
                // gives "Layout 3". The Where index is zero-based, hence the i + 1.
                var title = !string.IsNullOrEmpty(item.Layout.CoreLayout.Title) && !workbook.Worksheets.Where((w, i) => i + 1 != rangeSheetIndex).Any(w => w.Name == pair.Value.Layout.CoreLayout.Title) ? pair.Value.Layout.CoreLayout.Title : "Layout " + rangeSheetIndex;
                // Excel limits worksheet names to 31 characters, so longer titles keep only their
                // first 31.
                if (title.Length > 31)
                    title = title.Substring(0, 31);
                workbook.Worksheets.AddOrUpdate(rangeSheetIndex, title);
            }
        }

        public static void UpdateNamedRange(this IWorkbook workbook, ExcelLayoutContext context)
        {
            // Removing first lets Add register the name again, so each call replaces the previous
            // range.
            UnregisterRanges(workbook, context.NamedRange.RangeName);
            workbook.Names.Add(context.NamedRange.RangeName, workbook.Worksheets[context.NamedRange.WorksheetName].GetRange(context));
        }

        public static void UnregisterRanges(this IWorkbook workbook, params string[] names)
        {
            if (names == null || names.Length == 0) return;
            foreach (var rangeToRemove in
                workbook.Names.Where(v => names.Any(n => v.Name == n)).ToList())
            {
                rangeToRemove.Delete();
            }
        }

        /// <summary>
        /// Checks only for the key; call it before GetFilters, which reads the same
        /// "workbookSelection" key.
        /// </summary>
        public static bool HasFilters(this IWorkbook workbook)
        {
            return workbook.CustomDocumentProperties.Contains("workbookSelection");
        }

        public static ClientFilters GetFilters(this IWorkbook workbook)
        {
            return workbook.GetPropertyXaml<ClientFilters>("workbookSelection");
        }
        public static void SetNeedsSync(this IWorkbook workbook, bool value)
        {
            workbook.SetPropertyBinary(ExcelSharedUtilities.BOARDGENERATED_NEEDSSYNC, value);
        }
        private static void SetPropertyBinary<T>(this IWorkbook workbook, string key, T value)
        {
            // The delegate turns the value into the text stored under the key.
            workbook.CustomDocumentProperties.Set(key, value,
                                                  v => BoardUtilities.SerializationHelper.SerializeToString(v));
        }

        private static void SetPropertyXaml<T>(this IWorkbook workbook, string key, T value)
        {
            workbook.CustomDocumentProperties.Set(key, value,
                                                  v => System.Windows.Markup.XamlWriter.Save(value));
        }

        private static T GetPropertyXaml<T>(this IWorkbook workbook, string key)
        {
            return workbook.CustomDocumentProperties.Get<T>(key,
                                                  f => System.Windows.Markup.XamlReader.Parse(f));
        }
    }
}
