/*
 * Extension methods that manage a workbook's worksheets, named ranges and custom document
 * properties. PrepareForItems trims and renames sheets so that each item gets one sheet.
 * UpdateNamedRange replaces a name with a range built by WorksheetExtensions.GetRange. The
 * property helpers store values under fixed keys as binary or XAML strings. XAML is read back
 * through ParseBoardXaml, which scans the markup node by node and throws before any object is
 * built if a type or member falls outside its allowed set; WorksheetExtensions reads its sheet
 * properties through the same method.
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
            // An empty list returns before any sheet is deleted, so the workbook keeps all its
            // sheets.
            if (items.Count == 0) return;

            // Deletes the sheet at index 1 until the sheet count equals the item count; for
            // example, 5 sheets and 3 items delete two sheets.
            while (workbook.Worksheets.Count > items.Count)
            {
                workbook.Worksheets[1].Delete();
            }
            foreach (var pair in items)
            {
                // Item keys are zero-based while sheets are addressed from 1, so key 0 maps to
                // sheet 1.
                var rangeSheetIndex = pair.Key + 1;
                var item = pair.Value;
                // The layout title is kept only if it is non-empty and no other sheet, by
                // enumeration position, already has that name; for example, key 2 titled "Sales"
                // while sheet 1 is named "Sales" gives "Layout 3". Sheets are updated in order, so
                // a later item with a repeated title sees the earlier rename and falls back too.
                var title = !string.IsNullOrEmpty(item.Layout.CoreLayout.Title) && !workbook.Worksheets.Where((w, i) => i + 1 != rangeSheetIndex).Any(w => w.Name == pair.Value.Layout.CoreLayout.Title) ? pair.Value.Layout.CoreLayout.Title : "Layout " + rangeSheetIndex;
                // Excel limits sheet names to 31 characters, so longer titles are cut to their
                // first 31.
                if (title.Length > 31)
                    title = title.Substring(0, 31);
                workbook.Worksheets.AddOrUpdate(rangeSheetIndex, title);
            }
        }

        public static void UpdateNamedRange(this IWorkbook workbook, ExcelLayoutContext context)
        {
            // Deletes any existing name equal to the range name first, so Names.Add does not meet
            // an existing entry.
            UnregisterRanges(workbook, context.NamedRange.RangeName);
            workbook.Names.Add(context.NamedRange.RangeName, workbook.Worksheets[context.NamedRange.WorksheetName].GetRange(context));
        }

        public static void UnregisterRanges(this IWorkbook workbook, params string[] names)
        {
            // A null or empty name list deletes nothing.
            if (names == null || names.Length == 0) return;
            foreach (var rangeToRemove in
                workbook.Names.Where(v => names.Any(n => v.Name == n)).ToList())
            {
                rangeToRemove.Delete();
            }
        }

        public static bool HasFilters(this IWorkbook workbook)
        {
            // Checks only that the key exists; GetFilters reads the same key as XAML.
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
            // The value is stored as the string returned by SerializationHelper.SerializeToString.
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
                                                  f => ParseBoardXaml(f));
        }

        /// <summary>
        /// Parses markup kept in a document: only types of Board, of WPF and plain data are built, and no method is called
        /// by a data provider, a factory method or constructor arguments.
        /// </summary>
        internal static object ParseBoardXaml(string xaml)
        {
            // This first pass reads every node with the WPF schema context without building
            // objects, so a rejected node throws before anything is constructed.
            using (var reader = new System.Xaml.XamlXmlReader(new System.IO.StringReader(xaml), System.Windows.Markup.XamlReader.GetWpfSchemaContext()))
            {
                while (reader.Read())
                {
                    // Rejects any object whose type fails IsBoardXamlType, and any x:FactoryMethod
                    // or x:Arguments member, wherever it appears in the markup.
                    if ((reader.NodeType == System.Xaml.XamlNodeType.StartObject && !IsBoardXamlType(reader.Type.UnderlyingType)) ||
                        (reader.NodeType == System.Xaml.XamlNodeType.StartMember &&
                         (reader.Member == System.Xaml.XamlLanguage.FactoryMethod || reader.Member == System.Xaml.XamlLanguage.Arguments)))
                    {
                        throw new System.Windows.Markup.XamlParseException("The document property holds markup that is not allowed.");
                    }
                }
            }
            // The same string is parsed into objects only after the whole node stream has passed
            // the scan.
            return System.Windows.Markup.XamlReader.Parse(xaml);
        }

        private static bool IsBoardXamlType(System.Type type)
        {
            // Null types are rejected, and types derived from DataSourceProvider are rejected even
            // when they come from an otherwise allowed assembly.
            return type != null && !typeof(System.Windows.Data.DataSourceProvider).IsAssignableFrom(type) &&
                   (type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) || type == typeof(System.DateTime) ||
                    type == typeof(System.Guid) || type.Namespace == "System.Collections" || type.Namespace == "System.Collections.Generic" ||
                    type.Assembly == typeof(ClientFilters).Assembly || type.Assembly == typeof(System.Windows.Markup.NullExtension).Assembly ||
                    type.Assembly == typeof(System.Windows.DependencyObject).Assembly || type.Assembly == typeof(System.Windows.UIElement).Assembly ||
                    type.Assembly == typeof(System.Windows.FrameworkElement).Assembly);
        }
    }
}
