using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows;
using BoardSharedStructures.BoardBaseClasses;
using BoardUtilities;
using Board.Reporting.Excel;
using System.Drawing;
using Board.Reporting;
using Color = System.Drawing.Color;
using HorizontalAlignment = Board.Reporting.Excel.HorizontalAlignment;
#if !MONO
using System.Windows.Media;
using Brush = System.Windows.Media.Brush;
#endif
namespace BoardSharedStructures
{
    public static class ExcelSharedUtilities
    {
        #region Constants

        public static readonly string RANGE_NAME_PREFIX = "BoardLayout_";
        public static readonly string BOARDGENERATED_NEEDSSYNC = "boardGenerated_NeedsSync";

        #endregion Constants

        #region public methods to get Info

        /// <summary>
        /// Creates the name of the new range.
        /// </summary>
        public static string CreateNewRangeName()
        {
            return RANGE_NAME_PREFIX + Guid.NewGuid().ToString().Replace('-', '_');
        }

        /// <summary>
        /// Gets the formatter attached to the dataview. If there is no matching formatter an empty string is returned.
        /// </summary>
        /// <param name="layout">The layout.</param>
        public static string GetFormatterFromDataviewLayout(DataViewLayout layout)
        {
            if (layout == null) return string.Empty;

            int firstEntityIdx = layout.CoreLayout.ByRowIdx.LastOrDefault();
            SelectedRowFormatter formatter = layout.EntityBasedRowFormatterForSerialization;
            if (formatter != null && formatter.EntityIdx == firstEntityIdx)
            {
                return formatter.Name;
            }

            return string.Empty;
        }

        /// <summary>
        /// Gets the formatter from layout.
        /// </summary>
        /// <param name="layout">Board Layout</param>
        /// <param name="getDataDictionary">delegate to get DataDictionary for a database name</param>
        /// <returns>the rowformatter name or string.empty</returns>
        public static string GetFormatterFromLayout(Layout layout, Func<string, DataDictionary> getDataDictionary)
        {
            string formatter = ExcelSharedUtilities.GetFormatterFromDataviewLayout(layout as DataViewLayout);
            if (!string.IsNullOrEmpty(formatter)) return formatter;

            ExcelLayout excelLayout = layout as ExcelLayout;
            if (excelLayout != null) return excelLayout.RowFormatter;

            try
            {
                return layout.GetDefaultRowFormatter(getDataDictionary(layout.CoreLayout.DatabaseName)).Name;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        #endregion public methods to get Info

        #region public methods to manipulate Excel

        /// <summary>
        /// This method frees up all Cells in an Excel Workbook
        /// </summary>
        /// <param name="range">Range, which contains all worksheet cells</param>
        /// <param name="clearFormatting">if true excel formatting is reseted</param>
        public static void ClearWorkSheetCells(IRange range, bool clearFormatting)
        {
            if (range == null) return;
            bool screenUpdating = false;
            try
            {
                screenUpdating = range.Application.ScreenUpdating;
                if (clearFormatting)
                    range.Clear();
                else
                {
                    range.Validation.Delete();
                    range.Value = null;
                }
            }
            catch { }
            finally
            {
                range.Application.ScreenUpdating = screenUpdating;
            }
        }

        /// <summary>
        /// Checks if BoardLayout Overlaps another BLayout. If so it writes an error message into the first cell of the range
        /// </summary>
        /// <param name="localizer">the localizer</param>
        /// <param name="worksheet">Worksheet where Board will be displayed</param>
        /// <param name="context">the context</param>
        /// <returns>if no overlaps returns true else returns false</returns>
        public static bool CheckOverlapAndSetErrorIfSpaceNeeded(
                IBoardLocalizer localizer, IWorksheet worksheet, ExcelLayoutContext context)
        {
            // if user wants to paste as data only then just go on
            if (context.SpreadMetaData == null || context.SpreadMetaData.Values == null)
            {
                return true;
            }

            try
            {
                int height = context.NamedRange.Size.Row;
                int width = context.NamedRange.Size.Col;
                int rows = context.SpreadMetaData.Values.GetLength(0);
                int cols = context.SpreadMetaData.Values.GetLength(1);
                object[,] values = worksheet.Range[
                    worksheet.GetCell(context.NamedRange.Start.Row, context.NamedRange.Start.Col),
                    worksheet.GetCell(context.NamedRange.Start.Row + rows - 1, context.NamedRange.Start.Col + cols - 1)].GetValue() as object[,];

                // Count the missing rows and columns
                // first count rows
                int missingRows = 0;
                int differingRow = rows + 1;
                int c, r;
                // if Board has more data than range we need some more rows
                if (rows > height)
                {
                    // search first row where there are values
                    for (c = 1; c < cols; c++)
                    {
                        for (r = height + 1; r <= rows; r++)
                        {
                            if (r >= differingRow)
                            {
                                break;
                            }
                            if (values[r, c] != null)
                            {
                                differingRow = r;
                                break;
                            }
                        }
                        // there is already the first row occupied -> we don't need to search further
                        if (differingRow == height)
                        {
                            break;
                        }
                    }
                    missingRows = rows - differingRow + 1;
                }

                // calculate extra Columns
                int missingCols = 0;
                int differingCol = cols + 1;
                // if Board has more data than range we need some more columns
                if (cols > width)
                {
                    // search first row where there are values
                    for (r = 1; r <= height; r++)
                    {
                        for (c = width + 1; c < cols; c++)
                        {
                            if (c >= differingCol)
                            {
                                break;
                            }
                            if (values[r, c] != null)
                            {
                                differingCol = c;
                                break;
                            }
                        }
                        // there is already the first column occupied -> we don't need to search further
                        if (differingCol == width)
                        {
                            break;
                        }
                    }
                    missingCols = cols - differingCol + 1;
                }

                IntPoint extraSpace = new IntPoint(missingRows, missingCols);
                // no extra Space needed return true!
                if (extraSpace.IsZero)
                {
                    return true;
                }

                // calculate exact extra Space
                string rowInfo = string.Empty;
                if (extraSpace.Row > 1)
                {
                    rowInfo = string.Format(localizer.BoardLocalize("{0} rows"), extraSpace.Row);
                }
                else if (extraSpace.Row > 0)
                {
                    rowInfo = localizer.BoardLocalize("1 row");
                }
        
                string columnInfo = string.Empty;
                if (extraSpace.Col > 1)
                {
                    columnInfo = string.Format(localizer.BoardLocalize("{0} columns"), extraSpace.Col);
                }
                else if (extraSpace.Col > 0)
                {
                    columnInfo = localizer.BoardLocalize("1 column");
                }
                
                string moreSpaceString;
                if (!string.IsNullOrEmpty(columnInfo) && !string.IsNullOrEmpty(rowInfo))
                {
                    moreSpaceString = string.Format(localizer.BoardLocalize("{0} and {1}"), rowInfo, columnInfo);
                }
                else if (string.IsNullOrEmpty(rowInfo))
                {
                    moreSpaceString = columnInfo;
                }
                else
                {
                    moreSpaceString = rowInfo;
                }

                moreSpaceString = string.Format(
                    localizer.BoardLocalize(
                    "There is not enough free space to display this analysis. Please insert {0}."),
                    moreSpaceString);

                worksheet.GetCell(context.NamedRange.Start.Row, context.NamedRange.Start.Col).Value = moreSpaceString;
                return false;
            }
            catch (Exception)
            {
                return true;
            }
        }

        /// <summary>
        /// Sets the default formattings of the corners and labels
        /// </summary>
        /// <param name="range"> the worksheet, on which the board is pasted</param>
        /// <param name="context">the boardlayout</param>
        /// <param name="wrapColText">true if Wrapping of onlyColumn is desired</param>
        /// <param name="wrapHeaders">true if wrapping back is desired</param>
        /// <param name="verticalLayout">true if vertical layout</param>
        public static void SetDefaultFormatting(IRange range, ExcelLayoutContext context, bool wrapColText, bool wrapHeaders, bool verticalLayout)
        {
            if (!context.DisableFormatting)
            {
                // for drill grid color the first level rows which belongs to the drill dimension
                for (int i = 0; i < context.SpreadMetaData.Rows.Count; i++)
                {
                    if (context.SpreadMetaData.Rows[i] is DrillSpreadRowDescription)
                    {
                        IRange drillRowRange = range.Worksheet.Range[
                            range.Worksheet.GetCell(i + context.NamedRange.Start.Row, context.NamedRange.Start.Col),
                            range.Worksheet.GetCell(i + context.NamedRange.Start.Row, context.NamedRange.Start.Col + context.SpreadMetaData.Values.GetUpperBound(1) - 1)];
                        drillRowRange.ClearFormats();
                        drillRowRange.Interior.Color = Color.WhiteSmoke;
                        drillRowRange.Borders.LineStyle = BorderStyle.Continuous;
                        drillRowRange.Borders.Color = Color.LightBlue;
                    }
                }

                // format to reflect this is a total line/column
                Color gridTotalForeColor = Color.Black;
                Color gridTotalBackgroundColor = Color.Gainsboro;

                // horizontal total
                if (verticalLayout)
                {
                    for (int c = context.SpreadMetaData.Values.GetLowerBound(1); c < context.SpreadMetaData.Values.GetUpperBound(1); c++)
                    {
                        if (context.SpreadMetaData.Rows.Count > c
                            && (context.SpreadMetaData.Rows[c] is TotalSpreadRowDescription
                            || context.SpreadMetaData.Rows[c] is GrandTotalSpreadRowDescription))
                        {
                            IRange totalRange = range.Worksheet.Cells.Range[
                                range.Worksheet.GetCell(
                                context.SpreadMetaData.Values.GetLowerBound(0) + context.NamedRange.Start.Row,
                                context.SpreadMetaData.Values.GetUpperBound(1) + context.NamedRange.Start.Col - 1),
                                range.Worksheet.GetCell(
                                context.SpreadMetaData.Values.GetUpperBound(0) + context.NamedRange.Start.Row,
                                context.SpreadMetaData.Values.GetUpperBound(1) + context.NamedRange.Start.Col - 1)];
                            totalRange.Font.Color = gridTotalForeColor;
                            totalRange.Interior.Color = gridTotalBackgroundColor;
                        }
                    }
                }
                else
                {
                    // vertical total
                    for (int c = context.SpreadMetaData.Values.GetLowerBound(1); c < context.SpreadMetaData.Values.GetUpperBound(1); c++)
                    {
                        if (context.SpreadMetaData.Cols.Count > c
                            && (context.SpreadMetaData.Cols[c] is TotalSpreadColDescription
                            || context.SpreadMetaData.Cols[c] is GrandTotalSpreadColDescription))
                        {
                            IRange totalRange = range.Worksheet.Cells.Range[
                                range.Worksheet.GetCell(context.NamedRange.Start.Row, c + context.NamedRange.Start.Col),
                                range.Worksheet.GetCell(context.NamedRange.Start.Row + context.SpreadMetaData.Values.GetUpperBound(0), c + context.NamedRange.Start.Col)];
                            totalRange.Font.Color = gridTotalForeColor;
                            totalRange.Interior.Color = gridTotalBackgroundColor;
                        }
                    }

                    // horizontal total
                    for (int r = context.SpreadMetaData.Values.GetLowerBound(0) + 1; r < context.SpreadMetaData.Values.GetUpperBound(0) + 1; r++)
                    {
                        if (context.SpreadMetaData.Rows.Count > r
                            && (context.SpreadMetaData.Rows[r] is TotalSpreadRowDescription
                            || context.SpreadMetaData.Rows[r] is GrandTotalSpreadRowDescription))

                        {
                            IRange totalRange = range.Worksheet.Cells.Range[
                            range.Worksheet.GetCell(r + context.NamedRange.Start.Row, context.NamedRange.Start.Col),
                            range.Worksheet.GetCell(r + context.NamedRange.Start.Row, context.NamedRange.Start.Col + context.SpreadMetaData.Values.GetUpperBound(1) - 1)];
                            totalRange.Font.Color = gridTotalForeColor;
                            totalRange.Interior.Color = gridTotalBackgroundColor;
                        }
                    }
                }
            }

            range.Cells.WrapText = wrapColText;

            // headers formatting
            IRange headers = range.Range[
                range.Worksheet.GetCell(1, 1),
                range.Worksheet.GetCell(1, context.SpreadMetaData.Values.GetUpperBound(1))];

            if (!context.DisableFormatting && !context.PivotTableMode)
            {
                Color headerForeColor = Color.White;
                Color headerBackgroundColor = Color.DarkBlue;

                headers.Interior.Color = headerBackgroundColor;
                headers.Font.Color = headerForeColor;

                headers.Borders.LineStyle = BorderStyle.Continuous;
                headers.Borders.Color = headerBackgroundColor;
                headers.HorizontalAlignment = HorizontalAlignment.Center;
            }


            headers.Cells.WrapText = wrapHeaders || (context.SpreadMetaData.Layout.Layout.CoreLayout.Blocks.Count > 1 && context.SpreadMetaData.Layout.Layout.CoreLayout.ByColIdx.Count > 0);

            // label formatting
            int labelColumnPos = context.SpreadMetaData.GetLabelColumnPositionBasedOnAlignment();

            IRange labelRange = range.Worksheet.Cells.Range[
                range.Worksheet.GetCell(context.NamedRange.Start.Row, context.NamedRange.Start.Col + labelColumnPos),
                range.Worksheet.GetCell(context.NamedRange.Start.Row + context.SpreadMetaData.Values.GetUpperBound(0), context.NamedRange.Start.Col + labelColumnPos)];

            labelRange.NumberFormat = "@";
            labelRange.HorizontalAlignment = HorizontalAlignment.Right;
        }

        /// <summary>
        /// Applies the block templates and the row formatter to the cells.
        /// </summary>
        /// <param name="range"></param>
        /// <param name="context"></param>
        public static void SetBlockAndRowTemplates(IRange range, ExcelLayoutContext context, GenericSerializableHashtable<int, RowFormat> rowFormatter)
        {
            if (context.DisableFormatting)
            {
                return;
            }

            // Scroll bar columns should be Offset
            int scrollBarOffsetX = context.PivotTableMode ? context.SpreadMetaData.Layout.Layout.CoreLayout.ByRowIdx.Count : 0;
            if (context.PivotTableMode)
            {
                return;
            }

            // no row formatter if no rows
            if (context.SpreadMetaData.Layout.Layout.CoreLayout.ByRowIdx.Count == 0)
            {
                return;
            }

            // use entity formatter only for first two totallevels,  after that every row gets a standardcolor
            bool useEntityFormatter = true;
            int firstEntityIdx = context.SpreadMetaData.Layout.Layout.CoreLayout.ByRowIdx.Last();
            foreach (SpreadRowDescription rowDescription in context.SpreadMetaData.Rows)
            {
                if (rowDescription == null)
                {
                    continue;
                }

                if (firstEntityIdx != rowDescription.EntityIdx && rowDescription.LTVGtype == LTVGenum.Value)
                {
                    continue;
                }

                if (rowDescription.LTVGtype == LTVGenum.Total && !useEntityFormatter)
                {
                    continue;
                }

                if (rowDescription.LTVGtype == LTVGenum.Total)
                {
                    useEntityFormatter = false;
                }

                // apply the cettings for the templates, e.g. Value-> "Standard"...
                foreach (SpreadColDescription colDescription in context.SpreadMetaData.Cols)
                {
                    if (colDescription == null)
                    {
                        continue;
                    }

                    Block b = context.SpreadMetaData.Layout.Layout.CoreLayout.GetBlockByID(colDescription.BlockID);
                    if (b != null && b.BlockFormat != null)
                    {
                        CellFormat blockType = b.BlockFormat.GetBasedOnType(rowDescription.LTVGtype);
                        if (blockType != null)
                        {
                            IRange blockRange = range.GetCell(context.SpreadMetaData.Rows.IndexOf(rowDescription) + 1, context.SpreadMetaData.Cols.IndexOf(colDescription) + scrollBarOffsetX + 1);
                            if (!double.IsNaN(blockType.FontSize))
                            {
                                blockRange.Font.Size = blockType.FontSize;
                            }

                            Color color;
                            if (TryGetColor(blockType.Foreground, out color))
                            {
                                blockRange.Font.Color = color;
                            }

                            blockRange.Font.Bold = blockType.IsBold;
                            blockRange.Font.Italic = blockType.IsItalic;

                            if (!double.IsNaN(blockType.FontSize))
                            {
                                blockRange.Font.Size = blockType.FontSize;
                            }

                            if (blockType.FontFamily != null)
                            {
                                blockRange.Font.Name = blockType.FontFamily.Source;
                            }

                            if (TryGetColor(blockType.Background, out color))
                            {
                                blockRange.Interior.Color = color;
                            }
                        }
                    }

                    // if user applies RowFormatter do it
                    if (firstEntityIdx == rowDescription.EntityIdx && rowFormatter != null && rowFormatter[rowDescription.ElementIdx] != null)
                    {
                        CellFormat rowTypes = rowFormatter[rowDescription.ElementIdx].GetBasedOnType(colDescription.LTVGtype);
                        if (rowTypes != null)
                        {
                            IRange rowRange = range.GetCell(context.SpreadMetaData.Rows.IndexOf(rowDescription) + 1, context.SpreadMetaData.Cols.IndexOf(colDescription) + scrollBarOffsetX + 1);
                            if (!double.IsNaN(rowTypes.FontSize))
                            {
                                rowRange.Font.Size = rowTypes.FontSize;
                            }

                            Color formatColor;
                            if (TryGetColor(rowTypes.Foreground, out formatColor))
                            {
                                rowRange.Font.Color = formatColor;
                            }

                            rowRange.Font.Bold = rowTypes.IsBold;
                            rowRange.Font.Italic = rowTypes.IsItalic;

                            if (!double.IsNaN(rowTypes.FontSize))
                            {
                                rowRange.Font.Size = rowTypes.FontSize;
                            }

                            if (rowTypes.FontFamily != null)
                            {
                                rowRange.Font.Name = rowTypes.FontFamily.Source;
                            }

                            if (TryGetColor(rowTypes.Background, out formatColor))
                            {
                                rowRange.Interior.Color = formatColor;
                            }

                            // border
                            if (rowTypes.BorderThickness != null && TryGetColor(rowTypes.Border, out formatColor))
                            {
                                FormatBorder(rowRange, formatColor, rowTypes.BorderThickness.Value.Top, BorderIndex.xlEdgeTop);
                                FormatBorder(rowRange, formatColor, rowTypes.BorderThickness.Value.Bottom, BorderIndex.xlEdgeBottom);
                                FormatBorder(rowRange, formatColor, rowTypes.BorderThickness.Value.Right, BorderIndex.xlEdgeRight);
                                FormatBorder(rowRange, formatColor, rowTypes.BorderThickness.Value.Left, BorderIndex.xlEdgeLeft);
                            }
                        }
                    }
                }
            }
        }

        private static void FormatBorder(IRange range, Color color, double value, BorderIndex borderIndex)
        {
            if (Math.Abs(value) < double.Epsilon)
            {
                return;
            }

            range.Borders[borderIndex].WeightDouble = value;
            range.Borders[borderIndex].LineStyle = BorderStyle.Continuous;
            range.Borders[borderIndex].Color = color;
        }

        /// <summary>
        /// Colors the cells with the light gray color for the totals.
        /// </summary>
        /// <param name="range">Range, where all cells should be asigned a value</param>
        /// <param name="context">the boardlayout</param>
        public static void ColorWorkSheetTotalCells(IRange range, ExcelLayoutContext context, bool isLaunchedFromDataEntry, bool areTotalsValid)
        {
            if (context.DisableFormatting)
            {
                return;
            }

            if (!isLaunchedFromDataEntry)
            {
                // we should only color the cells if totals are not valid and there is refresh
                // otherwise we will color grand total items
                if (areTotalsValid)
                {
                    return;
                }
            }

            ExcelSpreadMetaData sheetSpreadMetaData = context.SpreadMetaData;
            for (int i = sheetSpreadMetaData.Values.GetLowerBound(0); i < sheetSpreadMetaData.Values.GetUpperBound(0) + 1; i++)
            {
                for (int j = sheetSpreadMetaData.Values.GetLowerBound(1); j < sheetSpreadMetaData.Values.GetUpperBound(1); j++)
                {
                    if (sheetSpreadMetaData.Rows.Count > i && sheetSpreadMetaData.Cols.Count > j)
                    {
                        if ((sheetSpreadMetaData.Rows[i] is ValueSpreadRowDescription ||
                            sheetSpreadMetaData.Rows[i] is DrillSpreadRowDescription) &&
                            (sheetSpreadMetaData.Cols[j] is TotalSpreadColDescription ||
                            sheetSpreadMetaData.Cols[j] is GrandTotalSpreadColDescription) ||
                            (sheetSpreadMetaData.Rows[i] is TotalSpreadRowDescription &&
                            (sheetSpreadMetaData.Cols[j] is ValueSpreadColDescription ||
                            sheetSpreadMetaData.Cols[j] is TotalSpreadColDescription ||
                            sheetSpreadMetaData.Cols[j] is GrandTotalSpreadColDescription)) ||
                            (sheetSpreadMetaData.Rows[i] is GrandTotalSpreadRowDescription &&
                            (sheetSpreadMetaData.Cols[j] is ValueSpreadColDescription ||
                            sheetSpreadMetaData.Cols[j] is TotalSpreadColDescription ||
                            sheetSpreadMetaData.Cols[j] is GrandTotalSpreadColDescription)))
                        {
                            IRange rng = range.Worksheet.Cells.Range[
                                range.Worksheet.GetCell(i + context.NamedRange.Start.Row, j + context.NamedRange.Start.Col),
                                range.Worksheet.GetCell(i + context.NamedRange.Start.Row, j + context.NamedRange.Start.Col)];
                            rng.Font.Color = Color.Gray;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Removes the value validation from the data area if it's not in PivotTableMode
        /// </summary>
        /// <param name="range">The range</param>
        /// <param name="context">The context</param>
        public static void AddValueValidation(IRange range, ExcelLayoutContext context)
        {
            // do not add value validation in pivot table mode
            if (context.PivotTableMode)
            {
                return;
            }

            IRange rngValidation = range.Range[
                range.Worksheet.GetCell(2, 2),
                range.Worksheet.GetCell(context.SpreadMetaData.Values.GetUpperBound(0) + 1, context.SpreadMetaData.Values.GetUpperBound(1))];
            rngValidation.Validation.Delete();
        }

        /// <summary>
        /// Should Set the data from the spreadmetadata values to the given range
        /// </summary>
        public static void SetData(IRange range, ExcelLayoutContext context)
        {
            // copy the values without their first column
            object[,] values = context.SpreadMetaData.Values;
            object[,] tempValues = new object[values.GetLength(0), values.GetLength(1) - 1];
            for (int dr = 0; dr < values.GetLength(0); dr++)
            {
                Array.Copy(values, dr * values.GetLength(1) + 1, tempValues, dr * tempValues.GetLength(1), tempValues.GetLength(1));
            }

            if (context.PivotTableMode)
            {
                for (int row = 0; row <= tempValues.GetUpperBound(0); row++)
                {
                    for (int col = 0; col <= tempValues.GetUpperBound(1); col++)
                    {
                        if (tempValues[row, col] is string
                                && !((string)tempValues[row, col]).StartsWith("'")
                                && (string)tempValues[row, col] != string.Empty)
                        {
                            tempValues[row, col] = "'" + tempValues[row, col];
                        }
                    }
                }
            }

            range.Value = tempValues;
        }

        /// <summary>
        /// Adds the number format.
        /// </summary>
        /// <param name="localizer">the localizer.</param>
        /// <param name="range">The range.</param>
        /// <param name="context">The context.</param>
        /// <param name="verticalLayout">if true vertical layout</param>
        /// <param name="culture">the culture.</param>
        public static void AddNumberFormat(IBoardLocalizer localizer, IRange range, ExcelLayoutContext context, bool verticalLayout, CultureInfo culture)
        {
            if (context.DisableFormatting)
                return;

            foreach (SpreadColDescription scDesc in context.SpreadMetaData.Cols)
            {
                // do not format Totals or Labels
                if (!(scDesc is LabelSpreadColDescription))
                {
                    IRange rng = (verticalLayout ?
                        // because we have double columns of all
                        range.Worksheet.Range[
                            range.GetCell(2, context.SpreadMetaData.Cols.IndexOf(scDesc) / 2 + 1),
                            range.GetCell(range.Rows.Count, context.SpreadMetaData.Rows.Count + 1)] :
                        range.Worksheet.Range[
                            range.GetCell(2, context.SpreadMetaData.Cols.IndexOf(scDesc) + 1),
                            range.GetCell(range.Rows.Count, context.SpreadMetaData.Cols.IndexOf(scDesc) + 1)]);

                    ColumnTypeEnum type = context.SpreadMetaData.GetColumnType(localizer, context.SpreadMetaData.Cols.IndexOf(scDesc));
                    StringBuilder sb = new StringBuilder();

                    CellFormat cFormat = null;

                    if (context.SpreadMetaData.Layout.Layout.CoreLayout.Blocks[scDesc.BlockID] != null
                        && context.SpreadMetaData.Layout.Layout.CoreLayout.Blocks[scDesc.BlockID].BlockFormat != null)
                    {
                        cFormat = context.SpreadMetaData.Layout.Layout.CoreLayout.Blocks[scDesc.BlockID].BlockFormat.GetBasedOnType(scDesc.LTVGtype);
                    }

                    FormatCell(context.SpreadMetaData, sb, type, scDesc, cFormat, false, culture);

                    if (type == ColumnTypeEnum.Date)
                    {
                        rng.HorizontalAlignment = HorizontalAlignment.Left;
                    }

                    try
                    {
                        if (sb.Length > 0)
                        {
                            rng.NumberFormat = sb.ToString();
                        }
                    }
                    catch
                    {
                        FormatCell(context.SpreadMetaData, sb, type, scDesc, cFormat, true, culture);
                        if (sb.Length > 0)
                        {
                            rng.NumberFormat = sb.ToString();
                        }
                    }
                }
            }
        }

        private static void FormatCell(
            ExcelSpreadMetaData sheetSpreadMetaData,
            StringBuilder sb,
            ColumnTypeEnum type,
            SpreadColDescription scd,
            CellFormat cFormat,
            bool skipSymbols,
            CultureInfo culture)
        {
            switch (type)
            {
                case ColumnTypeEnum.Number:
                    if (sb.Length != 0)
                        sb.Remove(0, sb.Length);

                    NumberFormatInfo nfi = culture.NumberFormat;
                    if (sheetSpreadMetaData.Layout.Layout.CoreLayout.Blocks[scd.BlockID].DecDigits == 0)
                    {
                        sb.Append("#");
                        sb.Append(nfi.NumberGroupSeparator); // "'#," if it's a comma
                        sb.Append("###");
                        sb.Append(nfi.NumberGroupSeparator);
                        sb.Append("##0");
                    }
                    else
                    {
                        sb.Append("#");
                        sb.Append(nfi.NumberGroupSeparator);
                        sb.Append("###");
                        sb.Append(nfi.NumberGroupSeparator);
                        sb.Append("##0");
                        sb.Append(nfi.NumberDecimalSeparator);

                        for (int i = 0; i < sheetSpreadMetaData.Layout.Layout.CoreLayout.Blocks[scd.BlockID].DecDigits; i++)
                            sb.Append("0");
                    }

                    StringBuilder parenthesis = new StringBuilder();
                    parenthesis.Append("-");
                    parenthesis.Append(sb);

                    if (!skipSymbols)
                    {
                        AddSymbol(parenthesis, cFormat);
                        AddSymbol(sb, cFormat);
                    }

                    sb.Append(";");
                    sb.Append(parenthesis);

                    break;

                case ColumnTypeEnum.Date:
                    sb.Append("@");
                    break;

                case ColumnTypeEnum.Text:
                    break;

                default:
                    break;
            }
        }

        private static void AddSymbol(StringBuilder sb, CellFormat cFormat)
        {
            if (cFormat != null)
            {
                if (cFormat.PreSymbol != null)
                {
                    sb.Insert(0, "\"" + cFormat.PreSymbol + " \"");
                }

                if (cFormat.PostSymbol != null)
                {
                    sb.Append("\" " + cFormat.PostSymbol + "\"");
                }
            }
        }

        /// <summary>
        /// Conditional Formatting on Cells, like: G &lt; 0: -> Red Color
        /// </summary>
        /// <param name="range">Range, where all cells should be asigned a value</param>
        /// <param name="context">the boardlayout</param>
        public static void AddConditionalFormattings(IRange range, ExcelLayoutContext context)
        {
            if (context.DisableFormatting)
            {
                return;
            }

            // delete all existing format conditions
            range.FormatConditions.Delete();

            //// check Each column and apply need
            foreach (SpreadColDescription scDesc in context.SpreadMetaData.Cols)
            {
                // do not alert Totals or Labels
                if (!(scDesc is LabelSpreadColDescription))
                {
                    Block block = context.SpreadMetaData.Layout.Layout.CoreLayout.Blocks[scDesc.BlockID];
                    // only alert if alerttype !=none
                    if (block.AlertType != AlertTypeEnum.None)
                    {
                        // apply no Alert in if rng has no Value
                        if (block.AlertByBlockID == Guid.Empty)
                        {
                            IRange rng = range.Worksheet.Range[
                                range.GetCell(2, context.SpreadMetaData.Cols.IndexOf(scDesc) + 1),
                                range.GetCell(range.Rows.Count, context.SpreadMetaData.Cols.IndexOf(scDesc) + 1)];

                            ICellValueCondition cond = rng.FormatConditions.AddCellValue(
                                FormatConditionOperator.xlNotEqual, "=\"\"", "");
                            cond.SetFirstPriority();

                            if (block.AlertType == AlertTypeEnum.DWCircles)
                                block.AlertType = AlertTypeEnum.Blocks;

                            switch (block.AlertType)
                            {
                                case AlertTypeEnum.Figures:
                                    RecursiveFormatting(rng.FormatConditions, block.FirstAlert, 
                                        (condition, color) => condition.Font.Color = color);
                                    break;
                                case AlertTypeEnum.Blocks:
                                    RecursiveFormatting(rng.FormatConditions, block.FirstAlert,
                                        (condition, color) =>
                                        {                                            
                                            condition.Interior.Color = color;
                                            condition.Font.Color = Color.White;
                                        });
                                    break;
                                case AlertTypeEnum.BlocksOnly:
                                    RecursiveFormatting(rng.FormatConditions, block.FirstAlert,
                                        (condition, color) =>
                                        {
                                            condition.Interior.Color = color;
                                            condition.Font.Color = color;
                                        });
                                    break;
                                case AlertTypeEnum.Gradient:
                                    GradientFormatting(rng, block);
                                    break;
                                case AlertTypeEnum.Bar:
                                    BarFormatting(rng, block);
                                    break;
                                case AlertTypeEnum.Gauge:
                                    GaugeFormatting(rng, block);
                                    break;
                            }
                        }
                    }
                }
            }
        }

        private static void RecursiveFormatting(IFormatConditionCollection formatConditions, BrushWrapper wrapper, 
            Action<ICellValueCondition, Color> formatAction, ValueWrapper prevValueWrapper = null)
        {
            if (wrapper.ValueWrapper == null)
            {
                Color color;
                if (TryGetColor(wrapper.Brush, out color) && prevValueWrapper != null)
                {
                    FormatConditionOperator foperator =
                        prevValueWrapper.UseEqualsOnNext ?
                        FormatConditionOperator.xlGreaterEqual : FormatConditionOperator.xlGreater;
                    ICellValueCondition cond = formatConditions.AddCellValue(foperator, prevValueWrapper.Value);
                    formatAction(cond, color);
                }

                return;
            }

            Color color2;
            if (TryGetColor(wrapper.Brush, out color2))
            {
                FormatConditionOperator foperator2 =
                    wrapper.ValueWrapper.UseEqualsOnNext ?
                    FormatConditionOperator.xlLessEqual : FormatConditionOperator.xlLess;
                ICellValueCondition cond2 = formatConditions.AddCellValue(foperator2, wrapper.ValueWrapper.Value);
                formatAction(cond2, color2);
            }

            RecursiveFormatting(formatConditions, wrapper.ValueWrapper.BrushWrapper, formatAction, wrapper.ValueWrapper);
        }

        private static void GradientFormatting(IRange range, Block block)
        {
            range.Font.Color = Color.White;
            IColorScaleCondition colorScale = range.FormatConditions.AddColorScale();

            Color firstColor;
            if (TryGetColor(block.FirstAlert.Brush, out firstColor))
            {
                colorScale.ColorScaleCriteria[1].Type = ConditionValueType.xlConditionValueNumber;
                colorScale.ColorScaleCriteria[1].Value = block.FirstAlert.ValueWrapper.Value;
                colorScale.ColorScaleCriteria[1].Color = firstColor;
            }

            BrushWrapper nextWrapper = block.FirstAlert.ValueWrapper.BrushWrapper;

            ValueWrapper prevValueWrapper = null;
            while (true)
            {
                if (nextWrapper.ValueWrapper == null)
                {
                    Color lastColor;
                    if (TryGetColor(nextWrapper.Brush, out lastColor) && prevValueWrapper != null)
                    {
                        colorScale.ColorScaleCriteria[2].Type = ConditionValueType.xlConditionValueNumber;
                        colorScale.ColorScaleCriteria[2].Value = prevValueWrapper.Value;
                        colorScale.ColorScaleCriteria[2].Color = lastColor;
                    }

                    break;
                }

                prevValueWrapper = nextWrapper.ValueWrapper;
                nextWrapper = nextWrapper.ValueWrapper.BrushWrapper;
            }
        }

        private static void BarFormatting(IRange range, Block block)
        {
            IDatabarFormatCondition dateBar = range.FormatConditions.AddDatabar();
            switch (block.ColorType)
            {
                case "Blue":
                    dateBar.Color = Color.Blue;
                    break;
                case "Red":
                    dateBar.Color = Color.Red;
                    break;
                case "Green":
                    dateBar.Color = Color.Green;
                    break;
                default:
                    break;
            }
        }

        private static void GaugeFormatting(IRange rngDestination, Block block)
        {
            IIconSetCondition iconSetCondition = rngDestination.FormatConditions.AddIconSet();
            iconSetCondition.ShowIconOnly = false; // do not display values in cell, just icons

            //// only 3 or 5 entries possible, because 3B has 9, all other types 8
            switch (block.GaugeType)
            {
                case "Arrows Gray 3":       iconSetCondition.IconSet = IconSet.xl3Arrows; break;
                case "Arrows Colored 3":    iconSetCondition.IconSet = IconSet.xl3ArrowsGray; break;
                case "Flags 3":             iconSetCondition.IconSet = IconSet.xl3Flags; break;
                case "Traffic Lights Rimmed 3":  iconSetCondition.IconSet = IconSet.xl3TrafficLights2; break;
                case "Traffic Lights Unrimmed 3":    iconSetCondition.IconSet = IconSet.xl3TrafficLights1; break;
                case "Signs 3":             iconSetCondition.IconSet = IconSet.xl3Signs; break;
                case "Symbols Circled 3":   iconSetCondition.IconSet = IconSet.xl3Symbols; break;
                case "Symbols Uncircled 3": iconSetCondition.IconSet = IconSet.xl3Symbols2; break;
                case "Arrows Gray 5":       iconSetCondition.IconSet = IconSet.xl5ArrowsGray; break;
                case "Arrows Colored 5":    iconSetCondition.IconSet = IconSet.xl5Arrows; break;
                case "Ratings 5":           iconSetCondition.IconSet = IconSet.xl5Rating; break;
                case "Quarters 5":          iconSetCondition.IconSet = IconSet.xl5Boxes; break;
            }

            if ((block.GaugeType == "Arrows Gray 3")
                || (block.GaugeType == "Arrows Colored 3")
                || (block.GaugeType == "Flags 3")
                || (block.GaugeType == "Traffic Lights Rimmed 3")
                || (block.GaugeType == "Traffic Lights Unrimmed 3")
                || (block.GaugeType == "Signs 3")
                || (block.GaugeType == "Symbols Circled 3")
                || (block.GaugeType == "Symbols Uncircled 3"))
            {
                iconSetCondition.IconCriteria[2].Type = ConditionValueType.xlConditionValueNumber;
                iconSetCondition.IconCriteria[2].Value = block.FirstAlert.ValueWrapper.Value;
                iconSetCondition.IconCriteria[2].Operator = FormatConditionOperator.xlGreaterEqual;

                iconSetCondition.IconCriteria[3].Type = ConditionValueType.xlConditionValueNumber;
                iconSetCondition.IconCriteria[3].Value = AlertUtils.RecursiveGetLastValue(block.FirstAlert);
                iconSetCondition.IconCriteria[3].Operator = FormatConditionOperator.xlGreaterEqual;
            }
            else if ((block.GaugeType == "Arrows Gray 5")
                || (block.GaugeType == "Arrows Colored 5")
                || (block.GaugeType == "Ratings 5")
                || (block.GaugeType == "Quarters 5"))
            {
                double min = block.FirstAlert.ValueWrapper.Value;
                double max = AlertUtils.RecursiveGetLastValue(block.FirstAlert);

                iconSetCondition.IconCriteria[2].Type = ConditionValueType.xlConditionValueNumber;
                iconSetCondition.IconCriteria[2].Value = min;
                iconSetCondition.IconCriteria[2].Operator = FormatConditionOperator.xlGreaterEqual;

                iconSetCondition.IconCriteria[3].Type = ConditionValueType.xlConditionValueNumber;
                iconSetCondition.IconCriteria[3].Value = min + ((max - min) / 3);
                iconSetCondition.IconCriteria[3].Operator = FormatConditionOperator.xlGreaterEqual;

                iconSetCondition.IconCriteria[4].Type = ConditionValueType.xlConditionValueNumber;
                iconSetCondition.IconCriteria[4].Value = max - ((max - min) / 3);
                iconSetCondition.IconCriteria[4].Operator = FormatConditionOperator.xlGreaterEqual;

                iconSetCondition.IconCriteria[5].Type = ConditionValueType.xlConditionValueNumber;
                iconSetCondition.IconCriteria[5].Value = max;
                iconSetCondition.IconCriteria[5].Operator = FormatConditionOperator.xlGreaterEqual;
            }
        }

        private static bool TryGetColor(Brush brush, out Color color)
        {
            SolidColorBrush colorBrush = brush as SolidColorBrush;
            if (colorBrush == null || colorBrush.Color == System.Windows.Media.Colors.Transparent)
            {
                color = Color.Transparent;
                return false;
            }
            color = Color.FromArgb(colorBrush.Color.A, colorBrush.Color.R, colorBrush.Color.G, colorBrush.Color.B);
            return true;
        }
        #endregion public methods to manipulate Excel
    }
}
