/*
 * Builds an Excel workbook from a list of add-in items, placing each item on its own worksheet,
 * and returns the saved workbook as a stream. Items without a layout are dropped, and the rest are
 * numbered in order. Each one gets a filter screen, a layout context from ExcelAddinItemHandler
 * and its rendered data. The contexts are collected per sheet and attached to the sheets only
 * after every item has been rendered. The workbook is then flagged for sync and saved.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Board.Reporting.Excel;

namespace BoardSharedStructures
{
    public class ExcelAddinDocumentGenerationService
    {
        private readonly IWorkbook _workbook;
        private readonly ExcelAddinItemHandler _itemHandler;
        public ExcelAddinDocumentGenerationService(IWorkbook workbook, ExcelAddinItemHandler itemHandler)
        {
            _workbook = workbook;
            _itemHandler = itemHandler;
        }

        public async Task<Stream> CreateAsync(string clientId, string screenName, ClientFilters clientFilters, List<ExcelAddinItem> items, bool useExcelFormulas, bool isBasedOnPivotTable)
        {
            _workbook.Application.ScreenUpdating = false;
            // The indexes are assigned after the null-layout filter, so they run from 0 to n-1
            // with no gaps, and sheet index + 1 is used below; for example, the third kept item
            // goes to worksheet 3.
            var itemsList = items.Where(i => i.Layout != null).Select((item, index) => new KeyValuePair<int, ExcelAddinItem>(index, item)).ToList();

            _workbook.PrepareForItems(itemsList);

            var layoutContextForWorksheets = new Dictionary<int, List<ExcelLayoutContext>>();
            foreach (var item in itemsList)
            {
                var layoutIdx = item.Key + 1;
                IWorksheet worksheet = _workbook.Worksheets[layoutIdx];
                worksheet.Range.Locked = false;


                var screen = new Screen
                {
                    ScreenName = screenName
                };

                var currentdatabaseName = item.Value.Layout.CoreLayout.DatabaseName;
                // The screen carries only the selection for this item's database, while
                // clientFilters is still passed whole to DisplayResultAsync.
                screen.Filters.Selections.Add(currentdatabaseName, clientFilters.Selections[currentdatabaseName]);

                worksheet.SetScreen(screen);
                worksheet.Cells.Locked = false;
                var context = _itemHandler.CreateExcelLayoutContext(item.Value, worksheet.Name, isBasedOnPivotTable, useExcelFormulas);

                // Contexts are grouped by sheet index so that each sheet receives its full list in
                // one SetLayoutContexts call after the loop.
                if (!layoutContextForWorksheets.ContainsKey(layoutIdx) || layoutContextForWorksheets[layoutIdx] == null)
                {
                    layoutContextForWorksheets[layoutIdx] = new List<ExcelLayoutContext>();
                }

                layoutContextForWorksheets[layoutIdx].Add(context);

                await _itemHandler.DisplayResultAsync(clientId, _workbook, worksheet, item.Value, context, screen, clientFilters);
                // Autofit and the named-range update come after DisplayResultAsync, which resizes
                // the context's named range once data has been written.
                var range = worksheet.GetRange(context);
                range.Autofit(true, true);
                _workbook.UpdateNamedRange(context);
            }

            foreach (var worksheet in layoutContextForWorksheets)
            {
                IWorksheet currentWorksheet = _workbook.Worksheets[worksheet.Key];
                currentWorksheet.SetLayoutContexts(worksheet.Value);
            }


            // Screen updating was switched off at the start to cover all the per-sheet writes and
            // is switched back on just before saving.
            _workbook.SetNeedsSync(true);
            _workbook.Application.ScreenUpdating = true;
            return _workbook.Save();
        }
    }
}
