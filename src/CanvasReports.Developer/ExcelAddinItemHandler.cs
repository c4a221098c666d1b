/*
 * Turns one add-in item into rendered worksheet content. CreateExcelLayoutContext builds a context
 * anchored at cell (1,1) with a fresh range name. DisplayResultAsync then fetches or reuses the
 * item's response as a spread or pivot result. It runs the layout into the context's metadata,
 * resizes the named range and writes the formats and data. Data-retrieval errors are written into
 * the sheet instead of being thrown. A formula layout that cannot be executed is retried once
 * without Excel formulas, and the user is notified.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Board.Reporting.Excel;
using BoardSharedStructures.BoardBaseClasses;
using BoardUtilities;

namespace BoardSharedStructures
{
    public class ExcelAddinItemHandler
    {
        private readonly IExcelDataRetriever _dataRetriever;
        private readonly IDataDictionaryRepository _dataDictionaryRepository;
        private readonly IBoardLocalizer _localizer;
        private readonly ICultureProvider _cultureProvider;
        private readonly INotificationService _notificationService;

        public ExcelAddinItemHandler(IExcelDataRetriever dataRetriever,
                                     IDataDictionaryRepository dataDictionaryRepository, IBoardLocalizer localizer, 
                                     ICultureProvider cultureProvider, INotificationService notificationService)
        {
            _dataRetriever = dataRetriever;
            _dataDictionaryRepository = dataDictionaryRepository;
            _localizer = localizer;
            _cultureProvider = cultureProvider;
            _notificationService = notificationService;
        }

        public ExcelLayoutContext CreateExcelLayoutContext(ExcelAddinItem item, string sheetName, bool isBasedOnPivotTable, bool useExcelFormulas)
        {
            // A layout that is not horizontal is cloned, so the caller's shared layout is left
            // unchanged. The clone is forced to horizontal, and Response is cleared so that
            // DisplayResultAsync queries fresh data for the new orientation.
            if (item.Layout.CoreLayout.Align != AlignDirection.Horizontally)
            {
                item.Layout = Cloner.XamlClone(item.Layout);
                item.Layout.CoreLayout.Align = AlignDirection.Horizontally;
                item.Response = null;
            }
            DataViewLayout dataViewLayout = item.Layout as DataViewLayout;

            ExcelLayout prototypeLayout = new ExcelLayout
            {
                CoreLayout = item.Layout.CoreLayout,
                RowFormatter = ExcelSharedUtilities.GetFormatterFromDataviewLayout(dataViewLayout),
            };

            var metaData = new ExcelSpreadMetaData
            {
                Layout = new GuidLayout(prototypeLayout, 0)
            };

            // Both corners start at (1,1); DisplayResultAsync later grows the range with
            // UpdateSize once the size of the data is known.
            IntPoint startPoint = new IntPoint(1, 1);
            IntPoint endPoint = new IntPoint(1, 1);

            var context = new ExcelLayoutContext(new NamedRange(sheetName, ExcelSharedUtilities.CreateNewRangeName(), startPoint, endPoint), metaData)
            {
                DatabaseName = item.Layout.CoreLayout.DatabaseName,
                PivotTableMode = isBasedOnPivotTable,
                UseExcelFormulas = useExcelFormulas,
                WrapTextColunms = item.WrapTextColumns,
                WrapHeaders = item.WrapHeaders,
                AreTotalsValid = true,
                DrillOptions = DrillDownOptions.Embedded,
                FormatOptions = FormatOptions.Automatic
            };
            return context;
        }

        public async Task DisplayResultAsync(string clientId, IWorkbook workbook, IWorksheet worksheet, ExcelAddinItem item, ExcelLayoutContext context, Screen screen, ClientFilters clientFilters)
        {
            // A screen is required because its Guid is passed to every data query below.
            if (screen == null)
            {
                throw new ArgumentNullException();
            }
            context.AreTotalsValid = true;

            // An existing response is reused through Cloner.Clone instead of querying the data
            // retriever again.
            if (item.Response != null)
            {
                item.Response = Cloner.Clone(item.Response);
            }
            else
            {
                try
                {
                    // GetFiltersToUse is consulted only when the caller passes null filters.
                    clientFilters = clientFilters ?? GetFiltersToUse(workbook, worksheet);

                    // In pivot mode, down totals are turned off, and when more than one column
                    // index is present every block is marked as not allowing changes before the
                    // pivot query runs.
                    if (context.PivotTableMode)
                    {
                        context.SpreadMetaData.Layout.Layout.CoreLayout.DownTotal = false;
                        if (context.SpreadMetaData.Layout.Layout.CoreLayout.ByColIdx.Count > 1)
                        {
                            foreach (var blocks in context.SpreadMetaData.Layout.Layout.CoreLayout.Blocks)
                            {
                                blocks.Value.AllowChanges = false;
                            }
                        }
                        ExcelAddinItem temp = item;
                        temp.Response = await _dataRetriever.ExecuteLayoutToPivotTableAsync(context.SpreadMetaData.Layout.Layout.CoreLayout, context.DatabaseName, clientFilters, screen.Guid);
                    }
                    else
                    {
                        ExcelAddinItem temp = item;
                        temp.Response = await _dataRetriever.ExecuteLayoutToSpreadAsync(context.SpreadMetaData.Layout.Layout.CoreLayout, context.DatabaseName, clientFilters, screen.Guid);
                    }
                }
                catch (Exception e)
                {
                    // On any retrieval error, the sheet range is cleared and the localized error
                    // message is written into the start cell; the method then returns without
                    // rendering, and the caller still autofits and updates the named range.
                    ExcelSharedUtilities.ClearWorkSheetCells(worksheet.GetRange(context), !context.DisableFormatting);
                    worksheet.StartCell(context).Value = _localizer.BoardLocalize(e.Message);
                    return;
                }
            }


            // Changed cells and row drill groups are cleared before ExecuteLayout refills the
            // metadata, and the value and label formatting steps run on its result.
            context.SpreadMetaData.ClearChangedCells();
            context.SpreadMetaData.ClearRowDrillGroups();
            ExecuteLayout(clientId, item, context, worksheet.Name);
            context.SpreadMetaData.ValuesFormatterToExcel(context.PivotTableMode);
            context.SpreadMetaData.FormatLabelCells(context.PivotTableMode);
            context.SpreadMetaData.CreateWorkSheetRowSymbols();

            ExcelSharedUtilities.ClearWorkSheetCells(worksheet.GetRange(context), !context.DisableFormatting);
            // The target range is cleared first; when the overlap check returns false, nothing
            // further is written for this item.
            bool hasSpace = ExcelSharedUtilities.CheckOverlapAndSetErrorIfSpaceNeeded(_localizer, worksheet, context);
            if (!hasSpace)
            {
                return;
            }

            // The size comes from the Values array. For example, with a start at (1,1) and Values
            // of 10 by 5, endPoint is (10,4), and the range below runs from row 1 to 9+1=10 and
            // from column 1 to 4+1+1-2=4.
            var endPoint = new IntPoint(context.SpreadMetaData.Values.GetLength(0), context.SpreadMetaData.Values.GetLength(1) - 1);
            context.NamedRange.UpdateSize(endPoint);

            var range =
                worksheet.Cells.Range[
                    worksheet.GetCell(context.NamedRange.Start.Row, context.NamedRange.Start.Col),
                    worksheet.GetCell(context.SpreadMetaData.Values.GetUpperBound(0) + context.NamedRange.Start.Row,
                        context.SpreadMetaData.Values.GetUpperBound(1) + 1 + context.NamedRange.Start.Col - 2)];

            // This flag is true only when the core layout is aligned vertically, and it is passed
            // to the default-formatting and number-format steps.
            bool isHorizontalAlign = context.SpreadMetaData.Layout.Layout.CoreLayout.Align == AlignDirection.Vertically;

            // The formatter may be null; SetBlockAndRowTemplates receives it as is.
            var formatter = await GetFormatterAsync(context);

            ExcelSharedUtilities.SetDefaultFormatting(range, context, context.WrapTextColunms, context.WrapHeaders, isHorizontalAlign);
            ExcelSharedUtilities.SetBlockAndRowTemplates(range, context, formatter);
            ExcelSharedUtilities.AddConditionalFormattings(range, context);
            ExcelSharedUtilities.AddNumberFormat(_localizer, range, context, isHorizontalAlign, _cultureProvider.CultureInfo);
            ExcelSharedUtilities.ColorWorkSheetTotalCells(range, context, false, context.AreTotalsValid);

            ExcelSharedUtilities.AddValueValidation(range, context);
            // The data is written last, after all formatting, conditional formats and validation
            // have been applied to the same range.
            ExcelSharedUtilities.SetData(range, context);
        }
        /// <summary>
        /// Runs the layout into the context's spread metadata, starting at the named range's start
        /// cell, and falls back to running without Excel formulas when formulas cannot be used.
        /// </summary>
        private void ExecuteLayout(string clientId, ExcelAddinItem item, ExcelLayoutContext context, string worksheetName)
        {
            try
            {
                // A formula layout whose algorithm blocks contain a hidden cube is switched to
                // plain values up front, and the user is told, instead of failing.
                if (context.UseExcelFormulas && context.SpreadMetaData.FormulaBlockContainsHiddenCube(context.SpreadMetaData.Layout.Layout.CoreLayout, item.Response))
                {
                    var message = string.Format(
                        _localizer.BoardLocalize("Cannot export to excel with formula layouts which contain algorithm blocks with hidden cube. This report will be exported without formulas."), worksheetName);

                    _notificationService.ShowMessage(clientId, message);
                    context.UseExcelFormulas = false;
                }

                context.SpreadMetaData.ExecuteLayout(_localizer, item.Response, context.SpreadMetaData.Layout.Layout.CoreLayout, IsFormatRows: true,
                    IsFormatCols: true,
                    calculateLockedCells: true,
                        pivotTableMode: context.PivotTableMode,
                        useExcelFormulas: context.UseExcelFormulas,
                        startRow: context.NamedRange.Start.Row, startCol: context.NamedRange.Start.Col);
            }
            catch (Exception)
            {
                // Without formulas, the exception propagates. With formulas, the user is notified
                // and the method recurses once with UseExcelFormulas false, so a second failure is
                // rethrown and the recursion depth is bounded at one retry.
                if (!context.UseExcelFormulas) throw;
                var message = string.Format(
                    _localizer.BoardLocalize("This report can only be exported without formulas."), worksheetName);

                _notificationService.ShowMessage(clientId, message);
                context.UseExcelFormulas = false;
                ExecuteLayout(clientId, item, context, worksheetName);
            }
        }

        /// <summary>
        /// Loads row formats for the last row-index entry of the layout's database and returns null
        /// when the layout yields no formatter string.
        /// </summary>
        private async Task<GenericSerializableHashtable<int, RowFormat>> GetFormatterAsync(ExcelLayoutContext context)
        {
            string formatter = ExcelSharedUtilities.GetFormatterFromLayout(context.SpreadMetaData.Layout.Layout, dbName => _dataDictionaryRepository.GetDataDictionary(dbName));
            if (string.IsNullOrEmpty(formatter))
            {
                return null;
            }
            try
            {
                return await _dataRetriever.EntityRowsFormatLoadAsync(context.SpreadMetaData.Layout.Layout.CoreLayout.DatabaseName,
                                                                 context.SpreadMetaData.Layout.Layout.CoreLayout.ByRowIdx.Last(), formatter);

            }
            catch (Exception)
            {
                // Any failure, including Last() on an empty ByRowIdx, yields null, so rendering
                // proceeds without row formats.
                return null;
            }
        }

        /// <summary>
        /// The filters are picked in priority order: the worksheet's screen filters, when
        /// initialized and non-empty, then the workbook filters, and finally a new empty
        /// ClientFilters.
        /// </summary>
        private ClientFilters GetFiltersToUse(IWorkbook workbook, IWorksheet worksheet)
        {
            if (worksheet.HasScreen())
            {
                Screen screen = worksheet.GetScreen();
                if (screen != null && (screen.Filters != null && (screen.Filters.IsInitialized && !screen.Filters.IsEmpty)))
                {
                    return screen.Filters;
                }
            }

            if (workbook.HasFilters())
            {
                return workbook.GetFilters();
            }

            return new ClientFilters();
        }
    }
}
