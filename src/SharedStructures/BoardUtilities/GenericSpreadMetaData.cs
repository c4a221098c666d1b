/*
 * Turns a LayoutResponse into the grid and metadata used to show or export a layout in a
 * spreadsheet, and later reads user edits back from that sheet. ExecuteLayout fills the inherited
 * Values, Rows and Cols and moves grand-total columns according to TotalsAlign. It can also
 * reshape the grid for pivot mode, set ColumnTypes and LockedCells, and replace algorithm and
 * total cells with Excel formula strings. For write-back, FillBlockChanges must run before
 * CompareDataValues, which records differing cells in ChangedCells; FillGroupChangedCells then
 * groups them by layout. The drill-down methods splice rows into Rows, Values and LockedCells and
 * keep the RowDrillGroups keys aligned with row positions.
 */
namespace BoardUtilities
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Text;
    using System.Text.RegularExpressions;
    using BoardSharedStructures;
    using BoardSilverlightSharedStructures;
    using BoardSharedStructures.BoardBaseClasses;
    using System.Xml.Serialization;


    /// <summary>
    /// The collection properties create their backing object on the first get, so a reader gets an
    /// empty collection rather than null, even after null was assigned through the setter.
    /// LockedCells is the exception: it stays null until ExecuteLayout runs with
    /// calculateLockedCells set or a caller assigns it.
    /// </summary>
    [Serializable]
    public class GenericSpreadMetaData : AbstractSpreadMetaData
    {
        /// <summary>
        /// Backing fields for ColOffset and RowOffset. Those properties are marked Obsolete with
        /// the error flag set, so any compiled code that references them fails to build.
        /// </summary>
        private int m_colOffset;
        private int m_rowOffset;
        /// <summary>
        /// One entry per output column, rebuilt by FillColumnTypes. In pivot mode the leading
        /// entries are Text, one for each row-axis entity.
        /// </summary>
        private List<ColumnTypeEnum> m_columnTypes;
        /// <summary>
        /// Keyed by block ID. FillBlockChanges writes an entry for each block of the layout, and
        /// CompareDataValuesInternal reads the entry of every value or drill column it compares.
        /// </summary>
        private GenericSerializableHashtable<Guid, bool> m_blockAllowChanges;
        /// <summary>
        /// Cells whose sheet value differs from Values, appended by FillChangedCells and
        /// partitioned later by FillGroupChangedCells.
        /// </summary>
        private List<SpreadCellChangedClassExcel> m_changedCells;
        /// <summary>
        /// Changed cells grouped per layout ID: value rows go under this Layout's ID, and drill
        /// rows go under the ID of the drill layout they came from.
        /// </summary>
        private SortedDictionary<int, SpreadGroupChangedCells> m_groupChangedCells;
        /// <summary>
        /// Value blocks of inserted drill-downs, keyed by the row index passed to
        /// InsertSpreadRowDrillDownLayout. The keys are shifted whenever a drill block is inserted
        /// or removed in front of them.
        /// </summary>
        private SortedDictionary<int, object[,]> m_rowDrillGroups;
        /// <summary>
        /// One byte per cell of Values: 1 marks a locked cell and 0 an editable one.
        /// </summary>
        private byte[,] m_lockedCells;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Obsolete("Not used anymore", true)]
        public int ColOffset
        {
            get
            {
                return this.m_colOffset;
            }
            set
            {
                this.m_colOffset = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Obsolete("Not used anymore", true)]
        public int RowOffset
        {
            get
            {
                return this.m_rowOffset;
            }
            set
            {
                this.m_rowOffset = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public List<ColumnTypeEnum> ColumnTypes
        {
            get
            {
                if (this.m_columnTypes == null)
                {
                    this.m_columnTypes = new List<ColumnTypeEnum>();
                }
                return this.m_columnTypes;
            }
            set
            {
                this.m_columnTypes = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public GenericSerializableHashtable<Guid, bool> BlockAllowChanges
        {
            get
            {
                if (this.m_blockAllowChanges == null)
                {
                    this.m_blockAllowChanges = new GenericSerializableHashtable<Guid, bool>();
                }
                return this.m_blockAllowChanges;
            }
            set
            {
                this.m_blockAllowChanges = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public List<SpreadCellChangedClassExcel> ChangedCells
        {
            get
            {
                if (this.m_changedCells == null)
                {
                    this.m_changedCells = new List<SpreadCellChangedClassExcel>();
                }
                return this.m_changedCells;
            }
            set
            {
                this.m_changedCells = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public SortedDictionary<int, SpreadGroupChangedCells> GroupChangedCells
        {
            get
            {
                if (this.m_groupChangedCells == null)
                {
                    this.m_groupChangedCells = new SortedDictionary<int, SpreadGroupChangedCells>();
                }
                return this.m_groupChangedCells;
            }
            set
            {
                this.m_groupChangedCells = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public SortedDictionary<int, object[,]> RowDrillGroups
        {
            get
            {
                if (this.m_rowDrillGroups == null)
                {
                    this.m_rowDrillGroups = new SortedDictionary<int, object[,]>();
                }
                return this.m_rowDrillGroups;
            }
            set
            {
                this.m_rowDrillGroups = value;
            }
        }

        /// <summary>
        /// Unlike the collection properties, this one is not created lazily, so callers must handle
        /// null, as InsertEmptyLockedCells does.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public byte[,] LockedCells
        {
            get { return m_lockedCells; }
            set { m_lockedCells = value; }
        }

        /// <summary>
        /// Rebuilds Rows from the response's row attributes, starting at index 1, so attribute 0
        /// never gets a description. Index 1 is skipped only when the layout is aligned vertically
        /// and SpreadColAttributes[1] is null. FormatDescriptionColumns applies this same test, so
        /// both lists drop their first entry under the same condition.
        /// </summary>
        public void FormatDescriptionRows(IBoardLocalizer localizer, LayoutResponse layoutResponse, CoreLayout coreLayout)
        {
            this.Rows.Clear();

            for (int i = 1; i < layoutResponse.SpreadRowAttributes.Length; i++)
            {
                if (coreLayout.Align != AlignDirection.Vertically || i != 1 || layoutResponse.SpreadColAttributes[i] != null)
                {
                    SpreadRowDescription obj = new SpreadRowDescription();
                    obj = CreateSpreadRowDescription(localizer, layoutResponse, i, obj);
                    Rows.Add(obj);
                }
            }
        }

        /// <summary>
        /// Database name of the bound layout's core layout. It is read through Layout on every
        /// access rather than stored.
        /// </summary>
        public string Database
        {
            get { return Layout.Layout.CoreLayout.DatabaseName; }
        }

        /// <summary>
        /// Rebuilds Cols, one description per column attribute from index 1, applying the same
        /// vertical-alignment skip for index 1 as FormatDescriptionRows. When totals are not
        /// aligned right, it then moves every grand-total description to the front of the list
        /// (Left) or to just after the first column (Center), keeping their relative order.
        /// </summary>
        public void FormatDescriptionColumns(IBoardLocalizer localizer, LayoutResponse layoutResponse, CoreLayout coreLayout)
        {
            this.Cols.Clear();
            // Counts the grand totals moved so far, so each one is inserted after the ones before
            // it.
            int pos = 0;
            for (int i = 1; i < layoutResponse.SpreadColAttributes.Length; i++)
            {
                if (coreLayout.Align != AlignDirection.Vertically || i != 1 || layoutResponse.SpreadColAttributes[i] != null)
                {
                    SpreadColDescription obj = new SpreadColDescription();
                    obj = CreateSpreadColDescription(localizer, layoutResponse, i, obj);
                    Cols.Add(obj);
                }
            }
            // Example with Left and descriptions [V, V, G1, G2]: G1 is removed from index 2 and
            // inserted at 0, then G2 is removed from index 3 and inserted at 1, giving [G1, G2, V,
            // V].
            if (coreLayout.TotalsAlign != HorizontalAlign.Right)
            {
                var reorderCols = (List<SpreadColDescription>)Cloner.Clone(this.Cols);

                foreach (var col in reorderCols)
                {
                    if (col is GrandTotalSpreadColDescription)
                    {
                        // The removal index is looked up in reorderCols, which this loop does not
                        // change, rather than in the list that is being edited.
                        this.Cols.RemoveAt(reorderCols.IndexOf(col));
                        if (coreLayout.TotalsAlign == HorizontalAlign.Left)
                        {
                            this.Cols.Insert(pos, col);
                        }
                        else
                        {
                            // With Center the totals go one place later, so the first column keeps
                            // position 0.
                            this.Cols.Insert(1 + pos, col);
                        }
                        pos++;
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds ColumnTypes from Cols using GetColumnType, so Cols must already be filled. In
        /// pivot mode it first adds one Text entry per row-axis entity and then skips Cols[0]. For
        /// example, 2 row entities and 5 columns give 2 + 4 = 6 entries; outside pivot mode, 5
        /// columns give 5 entries.
        /// </summary>
        public void FillColumnTypes(IBoardLocalizer localizer, bool pivotTableMode)
        {
            this.ColumnTypes.Clear();
            if (pivotTableMode)
            {
                var rows = Layout.Layout.CoreLayout.ByRowIdx.Count;
                for (int i = 0; i < rows; i++)
                    this.ColumnTypes.Add(ColumnTypeEnum.Text);

                for (int i = 1; i < this.Cols.Count; i++)
                {
                    this.ColumnTypes.Add(GetColumnType(localizer, i));
                }
            }
            else
            {
                for (int i = 0; i < this.Cols.Count; i++)
                {
                    this.ColumnTypes.Add(GetColumnType(localizer, i));
                }
            }
        }

        /// <summary>
        /// Returns where the grand-total columns begin. Right gives the last column index of
        /// Values, for example 9 for a 10-column grid. Left gives 0, and any other alignment gives
        /// 1, the same places FormatDescriptionColumns moves grand totals to.
        /// </summary>
        public int GetTotalsColumnStartPositionBasedOnAlignment()
        {
            int totalsColumnStartIndex = this.Values.GetUpperBound(1);
            HorizontalAlign totalsAlign = Layout.Layout.CoreLayout.TotalsAlign;

            var cols = this.Cols;

            if (totalsAlign == HorizontalAlign.Right)
            {
                return totalsColumnStartIndex;
            }
            else if (totalsAlign == HorizontalAlign.Left)
            {
                return 0;
            }
            else
            {
                return 1;
            }
        }

        /// <summary>
        /// Adds one to the start position for each GrandTotalSpreadColDescription in Cols. For
        /// example, Center with two grand-total columns gives 1 + 2 = 3.
        /// </summary>
        public int GetTotalsColumnEndPositionBasedOnAlignment()
        {
            int startDetailColumnIndex = GetTotalsColumnStartPositionBasedOnAlignment();

            HorizontalAlign totalsAlign = Layout.Layout.CoreLayout.TotalsAlign;

            var cols = this.Cols;

            foreach (var col in cols)
            {
                if (col is GrandTotalSpreadColDescription)
                {
                    startDetailColumnIndex++;
                }
            }
            return startDetailColumnIndex;
        }

        /// <summary>
        /// With Right or Center alignment the label column is 0. With Left the grand totals come
        /// first, so the label sits after them, at index 2 when there are two of them.
        /// </summary>
        public int GetLabelColumnPositionBasedOnAlignment()
        {
            int label = 0;
            HorizontalAlign totalsAlign = Layout.Layout.CoreLayout.TotalsAlign;
            var cols = this.Cols;
            if (totalsAlign == HorizontalAlign.Right || totalsAlign == HorizontalAlign.Center)
            {
                return label;
            }
            else
            {
                foreach (var col in cols)
                {
                    if (col is GrandTotalSpreadColDescription)
                    {
                        label++;
                    }
                }
                return label;
            }
        }

        /// <summary>
        /// Produces the value grid with the grand-total columns moved to match the order
        /// FormatDescriptionColumns gives Cols. A local description list is built by the same rules
        /// only to find where the grand totals sit. With Right alignment no column is moved.
        /// CheckForAdditionalFormat runs on the result before it is returned.
        /// </summary>
        public object[,] FormatArrayValues(IBoardLocalizer localizer, LayoutResponse layoutResponse, CoreLayout coreLayout)
        {
            object[,] finalValuesArray = new object[layoutResponse.Values.GetUpperBound(0), layoutResponse.Values.GetUpperBound(1)];
            finalValuesArray = layoutResponse.Values;

            var colList = new List<SpreadColDescription>();
            for (int i = 1; i < layoutResponse.SpreadColAttributes.Length; i++)
            {
                if (coreLayout.Align != AlignDirection.Vertically || i != 1 || layoutResponse.SpreadColAttributes[i] != null)
                {
                    SpreadColDescription obj = new SpreadColDescription();
                    obj = CreateSpreadColDescription(localizer, layoutResponse, i, obj);
                    colList.Add(obj);
                }
            }
            if (coreLayout.TotalsAlign != HorizontalAlign.Right)
            {
                // The loop enumerates reorderCols and finds each grand total's index there, while
                // only finalValuesArray is changed.
                var reorderCols = (List<SpreadColDescription>)Cloner.Clone(colList);

                int pos = 0;
                foreach (var col in reorderCols)
                {
                    if (col is GrandTotalSpreadColDescription)
                    {
                        if (coreLayout.TotalsAlign == HorizontalAlign.Left)
                        {
                            // A grand total at description index 2 lives in array column 3, one
                            // further right because descriptions start at attribute 1. The targets
                            // 1 + pos (Left) and 2 + pos (Center) are therefore one to the right
                            // of the description positions pos and pos + 1 used by
                            // FormatDescriptionColumns.
                            finalValuesArray = ArrayMoveColumn(finalValuesArray, reorderCols.IndexOf(col) + 1, 1 + pos);
                        }
                        else if (coreLayout.TotalsAlign == HorizontalAlign.Center)
                        {
                            finalValuesArray = ArrayMoveColumn(finalValuesArray, reorderCols.IndexOf(col) + 1, 2 + pos);
                        }
                        // pos grows only for grand totals, so consecutive totals land in
                        // consecutive target columns.
                        pos++;
                    }
                }
            }
            CheckForAdditionalFormat(finalValuesArray);
            return finalValuesArray;
        }

        /// <summary>
        /// Maps each block letter used in an algorithm to that block's ID. It returns null for a
        /// null or empty formula. Example: a+b*"xy" is masked to a+b*#boardstring#; the lowercase
        /// runs a, b and boardstring are found, and the result is {a: ID of block a, b: ID of block
        /// b}.
        /// </summary>
        static Dictionary<String, Guid> GetBlocksIDFromFormula(CoreLayout coreLayout, string algo)
        {
            Dictionary<String, Guid> result = new Dictionary<string, Guid>();

            if (String.IsNullOrEmpty(algo))
            {
                return null;
            }

            // Quoted literals are replaced by the placeholder first, so letters inside strings are
            // not taken for block letters.
            var regExStringElements = new Regex("\"[^\"]*\"");
            var stringElements = regExStringElements.Matches(algo);
            string concatAlgo = regExStringElements.Replace(algo, "#boardstring#");

            // Only runs of lowercase ASCII letters count as candidate block letters; uppercase
            // letters and digits split or end a run.
            var regexLetterElements = new Regex("[a-z]+");
            var letterElements = regexLetterElements.Matches(concatAlgo);

            foreach (Match match in letterElements)
            {
                // Skips words that LayoutUtils.IsReserved accepts, letters already added, and the
                // placeholder's own letters "boardstring".
                if (!LayoutUtils.IsReserved(match.Value) &&  !result.Keys.Contains(match.Value) && !"#boardstring#".Equals("#" + match.Value + "#"))
                {
                    // First throws when no block has this letter, so every unreserved lowercase
                    // word of the formula must be a block letter.
                    KeyValuePair<System.Guid, Block> block = coreLayout.Blocks.First(x => x.Value != null && x.Value.Letter == match.Value);
                    Guid id = block.Value.ID;
                    result.Add(match.Value, id);
                }
            }
            return result;
        }

        /// <summary>
        /// Empty hook, called on the reordered grid just before FormatArrayValues returns it. A
        /// subclass can override it to adjust cells in place.
        /// </summary>
        protected virtual void CheckForAdditionalFormat(object[,] values)
        {
        }

        /// <summary>
        /// Both lists are cleared together, because FillGroupChangedCells only appends to the
        /// grouped list.
        /// </summary>
        public void ClearChangedCells()
        {
            ChangedCells.Clear();
            GroupChangedCells.Clear();
        }

        public void ClearRowDrillGroups()
        {
            RowDrillGroups.Clear();
        }

        /// <summary>
        /// Same as the full overload with calculateLockedCells false, so LockedCells keeps whatever
        /// it held before.
        /// </summary>
        public void ExecuteLayout(IBoardLocalizer localizer, LayoutResponse layoutResponse, CoreLayout coreLayout, bool IsFormatRows,
            bool IsFormatCols, bool pivotTableMode, bool useExcelFormulas, int startRow, int startCol)
        {
            ExecuteLayout(localizer, layoutResponse, coreLayout, IsFormatRows, IsFormatCols, false, pivotTableMode, useExcelFormulas, startRow, startCol);
        }

        /// <summary>
        /// Builds the grid and metadata in a fixed order. Values come first and are optionally
        /// reshaped for pivot mode. The descriptions are built from the response, then column types
        /// from Cols and locked flags sized to the final Values. Formulas come last, because they
        /// overwrite cells of the finished grid. When formulas are requested but an algorithm block
        /// reads a hidden block, it throws a localized BoardClientException after the grid and
        /// metadata have been filled.
        /// </summary>
        public void ExecuteLayout(IBoardLocalizer localizer, LayoutResponse layoutResponse, CoreLayout coreLayout, bool IsFormatRows,
            bool IsFormatCols, bool calculateLockedCells, bool pivotTableMode, bool useExcelFormulas, int startRow, int startCol)
        {

            this.Values = FormatArrayValues(localizer, layoutResponse, coreLayout);
            // RemoveArrayNullAndBLOBElements runs on the reordered array, so the formula code
            // later indexes the cleaned grid.
            this.Values = RemoveArrayNullAndBLOBElements(this.Values);
            // TrimStart strips every leading '=' from string cells ("==x" becomes "x"), so the
            // only cells that start with '=' are the formulas written later by
            // ManageAlghoritmBlocks and SetTotalAsExcelFormula.
            for (int i = 0; i < this.Values.GetLength(0); i++)
            {
                for (int j = 0; j < this.Values.GetLength(1); j++)
                {
                    var item = this.Values[i, j];
                    if (item != null && item is string)
                    {
                        var valueString = (string)item;
                        if (valueString.Length > 0 && valueString[0] == '=' )
                        {
                            this.Values[i, j] = valueString.TrimStart('=');
                        }
                    }
                }
            }

            // OriginalValues keeps the response grid as received, separate from the reshaped
            // Values.
            this.OriginalValues = layoutResponse.Values;
            if (pivotTableMode)
            {
                // With Left totals the grand-total columns come first, so the cut point moves past
                // them. For example, 3 visible blocks give 1 + 3 = 4; any other alignment gives 1.
                int axisSizeToRemove = -1;
                if (coreLayout.TotalsAlign == HorizontalAlign.Left)
                {
                    axisSizeToRemove = 1 + coreLayout.Blocks.Where(x => !x.Value.Hidden).ToList().Count;
                }
                else
                {
                    axisSizeToRemove = 1;
                }

                // The same index is passed as both bounds of ArrayRemoveCol.
                this.Values = ArrayRemoveCol(this.Values, axisSizeToRemove, axisSizeToRemove);

                // Moves each column from index SpreadColAttributes.Length - 1 onward back to just
                // after the cut point. For example, with 6 column attributes and a cut point of 1,
                // column 5 goes to 1 and column 6 goes to 2.
                for (int i = (layoutResponse.SpreadColAttributes.Length - 1); i < this.Values.GetLength(1); i++)
                {
                    this.Values = ArrayMoveColumn(this.Values, i, i - (layoutResponse.SpreadColAttributes.Length - 1) + axisSizeToRemove);
                }

                // Removes column 0. The copy below then shifts every column one to the right,
                // leaving column 0 of the new table null.
                this.Values = ArrayRemoveCol(this.Values, 0, 0);

                object[,] tempTable = new object[this.Values.GetLength(0), this.Values.GetLength(1) + 1];
                for (int i = 0; i <= this.Values.GetUpperBound(0); i++)
                {
                    for (int j = 0; j <= this.Values.GetUpperBound(1); j++)
                    {
                        tempTable[i, j + 1] = this.Values[i, j];
                    }
                }

                var indexToRemove = new List<Int32>();
                // Collects the label rows from index 2 up to, but not including, the last row
                // index. removeRows then drops them from tempTable.
                for (int i = 2; i < this.Values.GetUpperBound(0); i++)
                {
                    if (layoutResponse.SpreadRowAttributes[i].LTVGtype == LTVGenum.Label)
                    {
                        indexToRemove.Add(i);
                    }
                }

                tempTable = removeRows(localizer, tempTable, indexToRemove);

                this.Values = tempTable;


            }

            // Descriptions are built from the response rather than from the reshaped Values, so
            // pivot mode adjusts them separately below.
            if (IsFormatCols)
            {
                FormatDescriptionColumns(localizer, layoutResponse, coreLayout);
            }

            if (IsFormatRows)
            {
                FormatDescriptionRows(localizer, layoutResponse, coreLayout);
            }

            if (pivotTableMode)
            {
                // Inserts one label column description per extra grid column. For example, a
                // response grid 10 wide with 6 column attributes gets 10 - 6 - 1 = 3 labels,
                // placed after the visible blocks with Left totals and at 0 otherwise.
                for (int i = 0; i < layoutResponse.Values.GetLength(1) - layoutResponse.SpreadColAttributes.Length - 1; i++)
                {
                    var posPlus = coreLayout.TotalsAlign == HorizontalAlign.Left ? coreLayout.Blocks.Where(x => !x.Value.Hidden).ToList().Count : 0;

                    this.Cols.Insert(posPlus, new LabelSpreadColDescription() { LTVGtype = LTVGenum.Label, OriginalPosition = -1 });
                }

                // Keeps only the label row whose OriginalPosition is 1, to match the label rows
                // removed from the grid above.
                this.Rows.RemoveAll(r => r.LTVGtype == LTVGenum.Label && !(r.OriginalPosition == 1));
            }
            // Must run after FormatDescriptionColumns and the pivot insertions, because it reads
            // Cols.
            FillColumnTypes(localizer, pivotTableMode);

            if (calculateLockedCells)
            {
                // Sized from the final Values. Each locked CellInfo's Row and Column are used
                // directly as indices into it.
                LockedCells = new byte[Values.GetLength(0), Values.GetLength(1)];
                foreach (var cellInfo in layoutResponse.CellsInfo)
                {
                    if (cellInfo.IsLocked)
                    {
                        LockedCells[cellInfo.Row, cellInfo.Column] = 1;
                    }
                }
            }

            if (useExcelFormulas)
            {
                // An algorithm that references a hidden block cannot be written as a formula over
                // visible columns, so this case is rejected with a localized message instead.
                if (!FormulaBlockContainsHiddenCube(coreLayout, layoutResponse))
                {
                    Values = ManageAlghoritmBlocks(layoutResponse, coreLayout, Values, startRow, startCol);
                    Values = SetTotalAsExcelFormula(layoutResponse, coreLayout, Values, startRow, startCol);
                }
                else
                {
                    throw new BoardClientException(localizer.BoardLocalize("Cannot export to excel with formula layouts which contain algorithm blocks with hidden cube.\n\nWill be performed an export without formulas"));
                }
            }
        }
        /// <summary>
        /// Returns true when a value column belongs to an algorithm block whose formula names a
        /// hidden block. Columns with an empty block ID, null attributes and non-value columns are
        /// skipped. Index 0 of SpreadColAttributes is not examined.
        /// </summary>
        public bool FormulaBlockContainsHiddenCube(CoreLayout coreLayout, LayoutResponse layoutResponse)
        {
            for (int i = 1; i < layoutResponse.SpreadColAttributes.Length; i++)
            {
                if (layoutResponse.SpreadColAttributes[i] != null && layoutResponse.SpreadColAttributes[i].BlockID == Guid.Empty)
                {
                    continue;
                }

                if (layoutResponse.SpreadColAttributes[i] == null || layoutResponse.SpreadColAttributes[i].LTVGtype != LTVGenum.Value)
                {
                    continue;
                }
                else
                {
                    if (coreLayout.Blocks[layoutResponse.SpreadColAttributes[i].BlockID].IsAlgorithmBlock)
                    {
                        var algo = ((AlgorithmBlock)coreLayout.Blocks[layoutResponse.SpreadColAttributes[i].BlockID]).Algorithm;

                        // A formula with a letter that matches no block makes
                        // GetBlocksIDFromFormula throw, so the check does not silently pass.
                        Dictionary<string, Guid> blocks = GetBlocksIDFromFormula(coreLayout, algo);
                        var involvedBlocks = coreLayout.Blocks.Where(x => blocks.Values.ToList().Contains(x.Key));

                        if (involvedBlocks.Any(x => x.Value.Hidden))
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// For each algorithm value column, writes a formula string into every non-label row from
        /// index 2 on. Non-algorithm columns and label rows keep their values. Row r becomes sheet
        /// row r + startRow - 1.
        /// </summary>
        private object[,] ManageAlghoritmBlocks(LayoutResponse layoutResponse, CoreLayout coreLayout, object[,] values, int startRow, int startCol)
        {
            for (int i = 1; i < layoutResponse.SpreadColAttributes.Length; i++)
            {
                if (layoutResponse.SpreadColAttributes[i] != null && layoutResponse.SpreadColAttributes[i].BlockID == Guid.Empty)
                {
                    continue;
                }

                if (layoutResponse.SpreadColAttributes[i] == null || layoutResponse.SpreadColAttributes[i].LTVGtype != LTVGenum.Value)
                {
                    continue;
                }
                else
                {
                    if (coreLayout.Blocks[layoutResponse.SpreadColAttributes[i].BlockID].IsAlgorithmBlock)
                    {
                        // The formula is parsed once per column; only the row placeholder changes
                        // from row to row.
                        var parsedFormula = GetParsedFormula(layoutResponse, coreLayout, startCol, i);

                        for (int r = 2; r <= values.GetUpperBound(0); r++)
                        {
                            if (layoutResponse.SpreadRowAttributes[r].LTVGtype != LTVGenum.Label)
                            {
                                // Example: the parsed formula C#boardstring# * D#boardstring# for
                                // r = 2 and startRow = 5 becomes C6*D6, because spaces are removed
                                // and the placeholder is replaced by the row number 6.
                                string resultFormula = parsedFormula.Replace("#boardstring#", (r + (startRow - 1)).ToString()).Replace(" ", "");
                                values[r, i] = @"=" + resultFormula;
                            }
                        }
                    }
                }
            }
            return values;
        }

        /// <summary>
        /// Rewrites an algorithm block's formula into Excel column references. Block letters become
        /// block IDs, and each ID becomes the sheet column of the same-element column of that
        /// block, followed by the row placeholder. Example: a*b with a at position 3 and b at
        /// position 4, startCol 1 and row entities present, gives C#boardstring#*D#boardstring#;
        /// with no row entities, positions shift left to B and C.
        /// </summary>
        private string GetParsedFormula(LayoutResponse layoutResponse, CoreLayout coreLayout, int startCol, int index)
        {
            int entityRowCount = coreLayout.Entities.Where(x => x.Group == EntityGroup.ByRow).Count();
            var elementIdx = layoutResponse.SpreadColAttributes[index].ElementIdx;
            string algo = ((AlgorithmBlock)coreLayout.Blocks[layoutResponse.SpreadColAttributes[index].BlockID]).Algorithm;
            Dictionary<String, Guid> blocks = GetBlocksIDFromFormula(coreLayout, algo);

            // Replacing through IDs instead of letters directly keeps a short letter from matching
            // inside a longer word.
            string resultFormula = ReplaceLettersWithGuid(algo, coreLayout);

            Dictionary<string, Guid>.ValueCollection involvedBlocks = blocks.Values;
            // Only columns of the same element as the target column are used, so each reference
            // points at the sibling value of the same element.
            var col = layoutResponse.SpreadColAttributes.Where(x => x != null && x.ElementIdx == elementIdx && involvedBlocks.Contains(x.BlockID));
            foreach (var spreadCol in col)
            {
                // Without row entities there is no row-label column, so the position is reduced by
                // one.
                int posCalcolata = entityRowCount > 0 ? spreadCol.GetPosition() : spreadCol.GetPosition() - 1;

                var blockCol = GetExcelColumnName(posCalcolata + (startCol - 1));

                // The ID was appended with Guid.ToString in ReplaceLettersWithGuid, so the same
                // default text form matches here. The placeholder is reused as the row slot, to be
                // replaced by a row number later.
                resultFormula = resultFormula.Replace(spreadCol.BlockID.ToString(), blockCol + "#boardstring#");

            }

            return resultFormula;
        }

        /// <summary>
        /// Writes Excel formulas into the total cells. Total rows aggregate the rows above them,
        /// grand-total rows aggregate totals, and total or grand-total columns aggregate same-block
        /// value columns in each non-label row. It returns values unchanged when no value row
        /// exists. A block in "no total" mode gets an empty cell, and a calculated block gets its
        /// algorithm formula evaluated on the total row.
        /// </summary>
        private object[,] SetTotalAsExcelFormula(LayoutResponse layoutResponse, CoreLayout coreLayout, object[,] values, int startRow, int startCol)
        {
            if (layoutResponse.SpreadRowAttributes.Where(x => x != null && x.LTVGtype == LTVGenum.Value).Count() <= 0)
            {
                return values;
            }

            var indexRowTotalInserted = new List<Tuple<SpreadRowAttribute, int>>();
            // With no row entities the values grid has one column fewer than the column
            // attributes, so each write uses column t - i.
            int b = coreLayout.Entities.Where(x => x.Group == EntityGroup.ByRow).Count();
            var i = b > 0 ? 0 : 1;

            // Each total row is handled by one of two branches. The first is taken when the row
            // directly above is also a total or grand total, meaning a higher-level total that
            // aggregates lower totals. The second covers a first-level total over a plain range.
            foreach (var row in layoutResponse.SpreadRowAttributes.Where(x => x != null && (x.LTVGtype == LTVGenum.Total || x.LTVGtype == LTVGenum.GrandTotal)))
            {
                if (layoutResponse.SpreadRowAttributes[row.SpreadRow - 1] != null
                                    && (layoutResponse.SpreadRowAttributes[row.SpreadRow - 1].LTVGtype == LTVGenum.Total || layoutResponse.SpreadRowAttributes[row.SpreadRow - 1].LTVGtype == LTVGenum.GrandTotal))
                {
                    if (row.LTVGtype != LTVGenum.GrandTotal)
                    {
                        // Label rows of the same entity and element mark where this group starts;
                        // without one there is nothing to bound the group, so the row is skipped.
                        var labels = layoutResponse.SpreadRowAttributes.Where(x =>
                                            x != null &&
                                            x.LTVGtype == LTVGenum.Label &&
                                            x.ElementIdx == row.ElementIdx &&
                                            x.EntityIdx == row.EntityIdx);

                        if (labels.Count() <= 0)
                        {
                            continue;
                        }

                        for (int t = 0; t < layoutResponse.SpreadColAttributes.Length; t++)
                        {
                            string TotalFormula;

                            if (layoutResponse.SpreadColAttributes[t] != null && layoutResponse.SpreadColAttributes[t].LTVGtype == LTVGenum.Value)
                            {
                                string columNameForLayout = GetExcelColumnName(t + (startCol - 1));

                                var totalMode = coreLayout.Blocks.FirstOrDefault(x => x.Value.ID == layoutResponse.SpreadColAttributes[t].BlockID).Value.TotalMode;
                                TotalFormula = GetTotalFormula(totalMode);


                                if (string.Equals(TotalFormula, "SKIPTOTAL"))
                                {
                                    TotalFormula = "";
                                }
                                else if (string.Equals(TotalFormula, "CALCULATED"))
                                {
                                    TotalFormula = @"=(" + GetParsedFormula(layoutResponse, coreLayout, startCol, t) + ")";
                                    TotalFormula = TotalFormula.Replace("#boardstring#", (row.SpreadRow + startRow - 1).ToString());
                                }
                                else if (string.Equals(TotalFormula, "=STDEV(") || string.Equals(TotalFormula, "=COUNT("))
                                {
                                    // Count and standard deviation of subtotals do not equal count
                                    // and deviation over the underlying values, so these modes
                                    // list the underlying value rows instead of the totals.
                                    var currentLabel = labels.LastOrDefault(x => x.SpreadRow < row.SpreadRow);

                                    // The range starts after the total recorded for this entity,
                                    // element and column, or at row 1 when there is none, so rows
                                    // covered by an earlier total are not counted again.
                                    int valueStartIndex = indexRowTotalInserted.LastOrDefault(x => x.Item1.EntityIdx == row.EntityIdx && x.Item1.ElementIdx == row.ElementIdx && x.Item2 == t) != null ?
                                        indexRowTotalInserted.LastOrDefault(x => x.Item1.EntityIdx == row.EntityIdx && x.Item1.ElementIdx == row.ElementIdx && x.Item2 == t).Item1.SpreadRow + 1 : 1;

                                    // Takes the entity level of the row two above. Value rows of
                                    // that level and shallower are collected between the group's
                                    // label and this total.
                                    var entityIdx = layoutResponse.SpreadRowAttributes[row.SpreadRow - 2].EntityIdx;

                                    var cellFormulaToAggregate = layoutResponse.SpreadRowAttributes.Where(x => x != null && x.EntityIdx <= entityIdx && x.SpreadRow > currentLabel.SpreadRow && x.SpreadRow < row.SpreadRow && x.SpreadRow >= valueStartIndex && x.LTVGtype == LTVGenum.Value);

                                    foreach (var cell in cellFormulaToAggregate)
                                    {
                                        TotalFormula = TotalFormula + columNameForLayout + (cell.SpreadRow + startRow - 1) + ",";
                                    }
                                    // Drops the trailing comma and closes the call. For example,
                                    // =COUNT(C5,C6, becomes =COUNT(C5,C6).
                                    TotalFormula = TotalFormula.Substring(0, TotalFormula.Length - 1) + ")";
                                }
                                else
                                {
                                    // Sum, average, min and max aggregate the lower-level total
                                    // rows of the row directly above, found between the group's
                                    // label and this total.
                                    var currentLabel = labels.LastOrDefault(x => x.SpreadRow < row.SpreadRow);

                                    int valueStartIndex = indexRowTotalInserted.LastOrDefault(x => x.Item1.EntityIdx == row.EntityIdx && x.Item1.ElementIdx == row.ElementIdx && x.Item2 == t) != null ?
                                        indexRowTotalInserted.LastOrDefault(x => x.Item1.EntityIdx == row.EntityIdx && x.Item1.ElementIdx == row.ElementIdx && x.Item2 == t).Item1.SpreadRow + 1 : 1;

                                    var entityIdx = layoutResponse.SpreadRowAttributes[row.SpreadRow - 1].EntityIdx;

                                    var cellFormulaToAggregate = layoutResponse.SpreadRowAttributes.Where(x => x != null && x.EntityIdx == entityIdx && x.SpreadRow > currentLabel.SpreadRow && x.SpreadRow < row.SpreadRow && x.SpreadRow >= valueStartIndex && x.LTVGtype == LTVGenum.Total);

                                    foreach (var cell in cellFormulaToAggregate)
                                    {
                                        TotalFormula = TotalFormula + columNameForLayout + (cell.SpreadRow + startRow - 1) + ",";
                                    }
                                    TotalFormula = TotalFormula.Substring(0, TotalFormula.Length - 1) + ")";
                                }

                                // Column t of the attributes maps to column t - i of the grid.
                                values[row.SpreadRow, t - i] = TotalFormula;

                                // Only the first total of each entity, element and column is
                                // recorded, and valueStartIndex is taken from it.
                                if (!indexRowTotalInserted.Any(x => x.Item1.EntityIdx == row.EntityIdx && x.Item1.ElementIdx == row.ElementIdx && x.Item2 == t))
                                {
                                    indexRowTotalInserted.Add(new Tuple<SpreadRowAttribute, int>(row, t));
                                }
                            }
                        }
                    }
                    else
                    {
                        // A grand-total row aggregates every total row at the entity level of the
                        // row directly above it. Count and deviation use every value row of the
                        // sheet instead.
                        var entityIdx = layoutResponse.SpreadRowAttributes[row.SpreadRow - 1].EntityIdx;

                        var cellFormulaToAggregate = layoutResponse.SpreadRowAttributes.Where(x => x != null && x.EntityIdx == entityIdx && x.LTVGtype == LTVGenum.Total);

                        for (int t = 0; t < layoutResponse.SpreadColAttributes.Length; t++)
                        {
                            string TotalFormula;
                            if (layoutResponse.SpreadColAttributes[t] != null && layoutResponse.SpreadColAttributes[t].LTVGtype == LTVGenum.Value)
                            {
                                string columNameForLayout = GetExcelColumnName(t + (startCol - 1));

                                var totalMode = coreLayout.Blocks.FirstOrDefault(x => x.Value.ID == layoutResponse.SpreadColAttributes[t].BlockID).Value.TotalMode;
                                TotalFormula = GetTotalFormula(totalMode);

                                var cellsWithValueLTVG = layoutResponse.SpreadRowAttributes.Where(x => x != null && x.LTVGtype == LTVGenum.Value);

                                if (string.Equals(TotalFormula, "SKIPTOTAL"))
                                {
                                    TotalFormula = "";
                                }
                                else if (string.Equals(TotalFormula, "CALCULATED"))
                                {
                                    TotalFormula = @"=(" + GetParsedFormula(layoutResponse, coreLayout, startCol, t);
                                    TotalFormula = TotalFormula.Replace("#boardstring#", (row.SpreadRow + startRow - 1).ToString());
                                    TotalFormula = TotalFormula + ")";
                                }
                                else
                                {
                                    if (string.Equals(TotalFormula, "=STDEV(") || string.Equals(TotalFormula, "=COUNT("))
                                    {
                                        foreach (var cell in cellsWithValueLTVG)
                                        {
                                            TotalFormula = TotalFormula + columNameForLayout + (cell.SpreadRow + startRow - 1) + ",";
                                        }
                                    }
                                    else
                                    {
                                        foreach (var cell in cellFormulaToAggregate)
                                        {
                                            TotalFormula = TotalFormula + columNameForLayout + (cell.SpreadRow + startRow - 1) + ",";
                                        }
                                    }
                                }

                                if (!String.IsNullOrEmpty(TotalFormula))
                                {
                                    // The guard keeps an empty "no total" cell from being cut.
                                    // Otherwise the trailing comma, or the ")" already added by
                                    // the calculated case, is replaced by a closing ")".
                                    TotalFormula = TotalFormula.Substring(0, TotalFormula.Length - 1) + ")";
                                }

                                values[row.SpreadRow, t - i] = TotalFormula;
                            }
                        }
                    }
                }
                else
                {
                    // A first-level total covers a single block of value rows: from the row above
                    // the total up to the row below the last matching label before it. When no
                    // such label exists, the row is left alone.
                    var blocksRow = layoutResponse.SpreadRowAttributes.Where(x => x != null && x.LTVGtype == LTVGenum.Label && x.ElementIdx == row.ElementIdx && x.EntityIdx == row.EntityIdx);
                    var rowValue = blocksRow.Reverse().FirstOrDefault(x => x.SpreadRow < row.SpreadRow);
                    if (rowValue != null)
                    {
                        // A label at SpreadRow 0 is treated as row 1.
                        var indexRow = rowValue.SpreadRow == 0 ? 1 : rowValue.SpreadRow;
                        for (int t = 0; t < layoutResponse.SpreadColAttributes.Length; t++)
                        {
                            string TotalFormula;

                            if (layoutResponse.SpreadColAttributes[t] != null && layoutResponse.SpreadColAttributes[t].LTVGtype == LTVGenum.Value)
                            {
                                var totalMode = coreLayout.Blocks.FirstOrDefault(x => x.Value.ID == layoutResponse.SpreadColAttributes[t].BlockID).Value.TotalMode;
                                TotalFormula = GetTotalFormula(totalMode);

                                if (string.Equals(TotalFormula, "SKIPTOTAL"))
                                {
                                    TotalFormula = "";
                                }
                                else if (string.Equals(TotalFormula, "CALCULATED"))
                                {
                                    TotalFormula = @"=(" + GetParsedFormula(layoutResponse, coreLayout, startCol, t);
                                    TotalFormula = TotalFormula.Replace("#boardstring#", (row.SpreadRow + startRow - 1).ToString());
                                    TotalFormula = TotalFormula + ")";
                                }
                                else
                                {
                                    var columNameForLayout = GetExcelColumnName(t + (startCol - 1));
                                    // Example: SpreadRow 10, startRow 1, label at row 4 and column
                                    // C in SUM mode give =SUM(C9:C5): 10 + 1 - 2 = 9 and 4 + 1 =
                                    // 5.
                                    TotalFormula = TotalFormula + columNameForLayout + ((row.SpreadRow + startRow) - 2) + ':' + columNameForLayout + ((indexRow + startRow)) + ')';
                                }
                                values[row.SpreadRow, t - i] = TotalFormula;
                            }
                        }
                    }
                }
            }

            // Grand-total columns are only written when row totals are enabled. Each one
            // aggregates, row by row, every value column of its block.
            var blockCol = layoutResponse.SpreadColAttributes.Where(x => x != null && x.LTVGtype == LTVGenum.GrandTotal);
            if (coreLayout.RowTotals)
            {
                if (blockCol.Count() > 0)
                {
                    foreach (var rowTotal in blockCol)
                    {
                        var totalMode = coreLayout.Blocks.FirstOrDefault(x => x.Value.ID == rowTotal.BlockID).Value.TotalMode;
                        var TotalFormula = GetTotalFormula(totalMode);

                        if (string.Equals(TotalFormula, "SKIPTOTAL"))
                        {
                            TotalFormula = "";
                        }
                        else if (string.Equals(TotalFormula, "CALCULATED"))
                        {
                            // The closing parenthesis is added later, when the row number is
                            // filled in.
                            TotalFormula = @"=(" + GetParsedFormula(layoutResponse, coreLayout, startCol, rowTotal.SpreadCol);
                        }
                        else
                        {
                            for (int j = 0; j < layoutResponse.SpreadColAttributes.Length; j++)
                            {
                                if (layoutResponse.SpreadColAttributes[j] != null && layoutResponse.SpreadColAttributes[j].LTVGtype == LTVGenum.Value
                                                                                  && layoutResponse.SpreadColAttributes[j].BlockID == rowTotal.BlockID)
                                {
                                    string columNameForLayout = GetExcelColumnName(j + (startCol - 1));
                                    // Example: a block in columns C and F on sheet row 4 gives
                                    // =SUM(C#boardstring# ,F#boardstring# once the last comma is
                                    // cut. The row pass then turns it into =SUM(C4 ,F4 ).
                                    TotalFormula = TotalFormula + columNameForLayout + "#boardstring# ,";
                                }
                            }

                            TotalFormula = TotalFormula.Substring(0, TotalFormula.Length - 1);
                        }

                        foreach (var row in layoutResponse.SpreadRowAttributes)
                        {
                            if (row != null && row.LTVGtype != LTVGenum.Label)
                            {
                                if (!String.IsNullOrEmpty(TotalFormula))
                                {
                                    // The placeholder takes each row's sheet number, and the call
                                    // is closed here because the template above was left open.
                                    string result = TotalFormula.Replace("#boardstring#", (row.SpreadRow + (startRow - 1)).ToString()) + ")";
                                    values[row.SpreadRow, rowTotal.SpreadCol - i] = result;
                                }
                                else
                                {
                                    values[row.SpreadRow, rowTotal.SpreadCol - i] = TotalFormula;
                                }
                            }
                        }
                    }
                }
            }

            //Iniziamo cn le col Total.
            blockCol = layoutResponse.SpreadColAttributes.Where(x => x != null && x.LTVGtype == LTVGenum.Total);
            // Total columns aggregate the value columns of their block that lie to their left.
            // indexColTotal records the first total column seen per block, and later total columns
            // of that block start after it.
            var indexColTotal = new List<SpreadColAttribute>();

            if (coreLayout.RowTotals)
            {
                if (blockCol.Count() > 0)
                {
                    foreach (var rowTotal in blockCol)
                    {
                        var totalMode = coreLayout.Blocks.FirstOrDefault(x => x.Value.ID == rowTotal.BlockID).Value.TotalMode;
                        var TotalFormula = GetTotalFormula(totalMode);

                        if (string.Equals(TotalFormula, "SKIPTOTAL"))
                        {
                            TotalFormula = "";
                        }
                        else if (string.Equals(TotalFormula, "CALCULATED"))
                        {
                            TotalFormula = @"=(" + GetParsedFormula(layoutResponse, coreLayout, startCol, rowTotal.SpreadCol) + ")";
                        }
                        else
                        {
                            var firstColWithValue = indexColTotal.FirstOrDefault(x => x.BlockID == rowTotal.BlockID);
                            // With no earlier total for the block, the scan starts at column 1.
                            var posizioneIniziale = firstColWithValue != null ? firstColWithValue.SpreadCol + 1 : 1;

                            for (int j = posizioneIniziale; j < layoutResponse.SpreadColAttributes.Length; j++)
                            {
                                if (layoutResponse.SpreadColAttributes[j] != null && layoutResponse.SpreadColAttributes[j].LTVGtype == LTVGenum.Value
                                                        && layoutResponse.SpreadColAttributes[j].BlockID == rowTotal.BlockID && layoutResponse.SpreadColAttributes[j].SpreadCol < rowTotal.SpreadCol)
                                {
                                    string columNameForLayout = GetExcelColumnName(j + (startCol - 1));
                                    TotalFormula = TotalFormula + columNameForLayout + "#boardstring# ,";
                                }
                            }

                            if (!indexColTotal.Exists(x => x.BlockID == rowTotal.BlockID))
                            {
                                indexColTotal.Add(rowTotal);
                            }

                            // Unlike grand-total columns, the template is closed here, so the row
                            // pass below only substitutes the row number.
                            TotalFormula = TotalFormula.Substring(0, TotalFormula.Length - 1) + ")";
                        }

                        foreach (var row in layoutResponse.SpreadRowAttributes)
                        {
                            if (row != null && row.LTVGtype != LTVGenum.Label)
                            {
                                if (!String.IsNullOrEmpty(TotalFormula))
                                {
                                    string result = TotalFormula.Replace("#boardstring#", (row.SpreadRow + (startRow - 1)).ToString());
                                    values[row.SpreadRow, rowTotal.SpreadCol - i] = result;
                                }
                                else
                                {
                                    values[row.SpreadRow, rowTotal.SpreadCol - i] = TotalFormula;
                                }
                            }
                        }
                    }
                }
            }
            return values;
        }

        /// <summary>
        /// Maps a total mode to the opening of an Excel function. "CALCULATED" and "SKIPTOTAL" are
        /// markers the callers test for, not Excel text. Any other mode returns an empty string.
        /// </summary>
        private string GetTotalFormula(TotalModeEnum totalMode)
        {
            switch (totalMode)
            {
                case TotalModeEnum.Calculated:
                    return "CALCULATED";
                case TotalModeEnum.AVG:
                    return "=AVERAGE(";
                case TotalModeEnum.COUNT:
                    return "=COUNT(";
                case TotalModeEnum.MIN:
                    return "=MIN(";
                case TotalModeEnum.MAX:
                    return "=MAX(";
                case TotalModeEnum.NoTotal:
                    return "SKIPTOTAL";
                case TotalModeEnum.STDDEV:
                    return "=STDEV(";
                case TotalModeEnum.Total:
                case TotalModeEnum.TOT:
                    return "=SUM(";
                default:
                    return "";
            }
        }

        /// <summary>
        /// Converts a 1-based column number to Excel letters using bijective base 26. Example: 28
        /// gives modulo 1, so B, then dividend 1 gives A, for AB; 26 gives Z. Zero or a negative
        /// number gives an empty string.
        /// </summary>
        private string GetExcelColumnName(int columnNumber)
        {
            int dividend = columnNumber;
            string columnName = String.Empty;
            int modulo;

            while (dividend > 0)
            {
                modulo = (dividend - 1) % 26;
                columnName = Convert.ToChar(65 + modulo).ToString() + columnName;
                dividend = (int)((dividend - modulo) / 26);
            }

            return columnName;
        }

        /// <summary>
        /// Replaces each block letter of an algorithm with its block ID and leaves reserved words,
        /// unknown words, operators and quoted literals as written. Example: a*"q"+c becomes
        /// ID-of-a*"q"+ID-of-c. It returns null for a null or empty formula.
        /// </summary>
        static private string ReplaceLettersWithGuid(string algo, CoreLayout coreLayout)
        {
            if (String.IsNullOrEmpty(algo))
            {
                return null;
            }

            var regExStringElements = new Regex("\"[^\"]*\"");
            var stringElements = regExStringElements.Matches(algo);
            string concatAlgo = regExStringElements.Replace(algo, "#boardstring#");

            var regexLetterElements = new Regex("[a-z]+");
            var letterElements = regexLetterElements.Matches(concatAlgo);
            // Split gives the text between the letter runs, one piece more than there are matches.
            // Pieces and matches are interleaved below, ending with the last piece.
            string[] wordsNotMatch = regexLetterElements.Split(concatAlgo);

            StringBuilder result = new StringBuilder();
            int pos = 0;

            // ToDictionary throws when two blocks share a letter, so block letters must be unique.
            var blocks = coreLayout.Blocks.ToDictionary(t => t.Value.Letter, t => t.Value);

            foreach (Match match in letterElements)
            {
                result.Append(wordsNotMatch[pos++]);
                // The placeholder's letters are matched as well. They are written back unchanged
                // unless a block uses that word as its letter.
                if (!LayoutUtils.IsReserved(match.Value) && blocks.ContainsKey(match.Value))
                {
                    result.Append(blocks[match.Value].ID);
                }
                else
                {
                    result.Append(match.Value);
                }
            }

            result.Append(wordsNotMatch[pos]);

            string finalFormula = result.ToString();
            Regex regex = new Regex("#boardstring#");
            foreach (Match match in stringElements)
            {
                // Each quoted literal replaces only the first remaining placeholder, so literals
                // return to their places in their original order.
                finalFormula = regex.Replace(finalFormula, match.Value, 1);
            }

            return finalFormula;
        }

        /// <summary>
        /// Returns a copy of table without the given row indices. The output height subtracts
        /// row2delete.Count, so the list must hold distinct indices.
        /// </summary>
        private object[,] removeRows(IBoardLocalizer localizer, object[,] table, List<Int32> row2delete)
        {
            HashSet<Int32> rows2delete = new HashSet<Int32>(row2delete);
            object[,] newTable = new object[table.GetUpperBound(0) + 1 - row2delete.Count, table.GetUpperBound(1) + 1];
            int outRow = 0;
            for (int row = table.GetLowerBound(0); row < table.GetUpperBound(0) + 1; row++)
            {
                if (!rows2delete.Contains(row))
                {
                    for (int col = 0; col < table.GetUpperBound(1) + 1; col++)
                    {
                        newTable[outRow, col] = table[row, col];
                    }
                    ++outRow;
                }
                else
                {
                    // Each index is removed from the set once it is met. Anything left afterwards
                    // was outside the table, and that raises the localized error.
                    rows2delete.Remove(row);    
                }
            }
            if (rows2delete.Count > 0)
            {
                throw new Exception(localizer.BoardLocalize("Error occuring during row deletion."));
            }
            return newTable;
        }

        /// <summary>
        /// Rebuilds BlockAllowChanges for every block of the layout. A block is marked false when
        /// it disallows changes, has a null analysis entry, or is a logic block while the layout
        /// forbids logic changes. The analysis indexer throws if a block's ID is missing, so the
        /// dictionary must cover every block.
        /// </summary>
        public void FillBlockChanges(Dictionary<Guid, LayoutBlockParams> analysis)
        {
            BlockAllowChanges.Clear();
            foreach (var item in this.Layout.Layout.CoreLayout.Blocks)
            {
                if (item.Value.AllowChanges == false || analysis[item.Key] == null
                        || (analysis[item.Key].Logic && !Layout.Layout.CoreLayout.AllowLogicChanges))
                {
                    BlockAllowChanges[item.Key] = false;
                }
                else
                {
                    BlockAllowChanges[item.Key] = true;
                }
            }
        }
        /// <summary>
        /// Call FillBlockChanges first, because every compared column reads its block's entry in
        /// BlockAllowChanges.
        /// </summary>
        public void CompareDataValues(IBoardLocalizer localizer, object[,] excelValues, bool IsDataEntryOnline)
        {
            CompareDataValuesInternal(localizer, excelValues, IsDataEntryOnline);
        }
        /// <summary>
        /// Sheet row r and column c compare against Values[r - 1, c], Rows[r - 1] and Cols[c - 1].
        /// Only value or drill rows and value or drill columns of changeable blocks are checked.
        /// </summary>
        private void CompareDataValuesInternal(IBoardLocalizer localizer, object[,] excelValues, bool IsDataEntryOnline)
        {
            for (int row = 1; row <= excelValues.GetUpperBound(0); row++)
            {
                if (this.Rows[row - 1] is ValueSpreadRowDescription || this.Rows[row - 1] is DrillSpreadRowDescription)
                {
                    for (int col = 1; col <= excelValues.GetUpperBound(1); col++)
                    {
                        if (this.Cols[col - 1] is ValueSpreadColDescription || this.Cols[col - 1] is DrillSpreadColDescription)
                        {
                            if (this.BlockAllowChanges[this.Cols[col - 1].BlockID])
                            {
                                // An empty board cell with an empty sheet cell is passed on as
                                // well; FillChangedCells compares again and records nothing when
                                // both are empty.
                                if (Values[row - 1, col] == null && String.IsNullOrEmpty(Convert.ToString(excelValues[row, col])))
                                {
                                    // FillChangedCells takes the column one higher (col + 1),
                                    // because it reads Values[Row - 1, Col - 1] and Cols[Col - 2].
                                    FillChangedCells(localizer, row, col + 1, excelValues[row, col], IsDataEntryOnline);
                                }
                                else
                                {
                                    var excelValue = excelValues[row, col] == null ? string.Empty : excelValues[row, col].ToString();
                                    var boardValue = Values[row - 1, col] == null ? string.Empty : Values[row - 1, col].ToString();
                                    // A drill row is not recorded when the same column of its
                                    // parent value row has already been recorded as changed.
                                    if (excelValue != boardValue && !CheckIfParentCellsIsModified(row, col))
                                    {
                                        FillChangedCells(localizer, row, col + 1, excelValues[row, col], IsDataEntryOnline);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Finds the parent value row of a drill row and reports whether ChangedCells already holds
        /// an entry with that RowWS and the same Col. Non-drill rows return false.
        /// </summary>
        private bool CheckIfParentCellsIsModified(int row, int col)
        {
            int rowIdxParent = GetParentRowForDrillRow(row);
            if (rowIdxParent == -1)
            {
                return false;
            }
            foreach (var item in ChangedCells)
            {
                if (item.Col == col && item.RowWS == rowIdxParent)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Records a changed cell when the sheet value's string differs from the board value's
        /// string. Nothing is recorded unless isDataEntry is set, the row is a value or drill row
        /// and the column is a value column. Each entry stores the original row and column
        /// positions, the new and old values, and the zero-based grid row and column.
        /// </summary>
        public void FillChangedCells(IBoardLocalizer localizer, int Row, int Col, object excelValue, bool isDataEntry)
        {
            string cellSPValue;
            // A null board cell and one whose text is empty both count as an empty string.
            if (Values[Row - 1, Col - 1] == null || String.IsNullOrEmpty(Values[Row - 1, Col - 1].ToString()))
            {
                cellSPValue = String.Empty;
            }
            else
            {
                cellSPValue = Values[Row - 1, Col - 1].ToString();
            }
            if (Convert.ToString(excelValue) != cellSPValue)
            {
                if (isDataEntry)
                {
                    if (Rows[Row - 1] is ValueSpreadRowDescription || Rows[Row - 1] is DrillSpreadRowDescription)
                    {
                        if (Cols[Col - 2] is ValueSpreadColDescription)
                        {
                            var block = Layout.Layout.CoreLayout.GetBlockByID(((ValueSpreadColDescription)Cols[Col - 2]).BlockID);
                            double db1;
                            double db2;
                            DateTime dateExcelValue = DateTime.MinValue;
                            DateTime dateSpreadValue;
                            ColumnTypeEnum colType;
                            try
                            {
                                colType = GetColumnType(localizer, Col - 2);
                            }
                            catch (Exception e)
                            {
                                // Errors from GetColumnType, such as a cube that cannot be found,
                                // are rethrown as BoardClientException carrying the original
                                // message.
                                throw new BoardClientException(string.Format(localizer.BoardLocalize("Error: {0}"), e.Message));
                            }
                            if (colType == ColumnTypeEnum.Date)
                            {
                                try
                                {
                                    // The unboxing cast only works on a boxed double, and
                                    // FromOADate rejects out-of-range numbers. Either failure
                                    // leaves MinValue, which makes the date branch below not
                                    // apply.
                                    dateExcelValue = DateTime.FromOADate((double)excelValue);
                                }
                                catch (Exception)
                                {
                                    //dateExcelValue is not a good date
                                }
                            }
                            // A date pair is recorded only when the sheet gave a usable OLE date
                            // and the board text parses as a date. Otherwise the cell falls to the
                            // later branches.
                            if (colType == ColumnTypeEnum.Date && DateTime.TryParse(cellSPValue, out dateSpreadValue) && dateExcelValue != DateTime.MinValue)
                            {
                                this.ChangedCells.Add(new SpreadCellChangedClassExcel(this.Rows[Row - 1].OriginalPosition,
                                        this.Cols[Col - 2].OriginalPosition, dateExcelValue, dateSpreadValue, Row - 1, Col - 2));
                            }
                            else if (colType == ColumnTypeEnum.Number && Double.TryParse(cellSPValue, out db2) && Double.TryParse(Convert.ToString(excelValue), out db1))
                            {
                                // A number column whose texts do not both parse as doubles is not
                                // treated as text; it falls through to the raw-value entry at the
                                // end.
                                this.ChangedCells.Add(new SpreadCellChangedClassExcel(this.Rows[Row - 1].OriginalPosition,
                                        this.Cols[Col - 2].OriginalPosition, db1, db2, Row - 1, Col - 2));
                            }
                            else if (colType == ColumnTypeEnum.Text)
                            {
                                this.ChangedCells.Add(new SpreadCellChangedClassExcel(this.Rows[Row - 1].OriginalPosition,
                                                this.Cols[Col - 2].OriginalPosition, Convert.ToString(excelValue), cellSPValue, Row - 1, Col - 2));
                            }
                            else
                            {
                                this.ChangedCells.Add(new SpreadCellChangedClassExcel(this.Rows[Row - 1].OriginalPosition,
                                        this.Cols[Col - 2].OriginalPosition, excelValue, cellSPValue, Row - 1, Col - 2));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Decides a column's type from its block. It returns Text when no block has the ID and
        /// Number by default. Info-cube blocks of type Text224 or Text64 give Text, Date gives
        /// Date, and a null cube throws. Element blocks give Text, and algorithm blocks give Text
        /// only for text algorithms.
        /// </summary>
        public ColumnTypeEnum GetColumnType(IBoardLocalizer localizer, int colIndex)
        {
            var block = Layout.Layout.CoreLayout.GetBlockByID(Cols[colIndex].BlockID);
            if (block == null)
            {
                return ColumnTypeEnum.Text;
            }
            ColumnTypeEnum colType = ColumnTypeEnum.Number;
            switch (block.BlockType)
            {
                case BlockEnum.InfocubeBlock:
                    InfocubeBlock ib = (InfocubeBlock)block;
                    if (ib.Cube == null)
                    {
                        throw new Exception(string.Format(localizer.BoardLocalize("Layout block '{0}' is invalid (cube not found)"), block.Letter));
                    }
                    if (ib.Cube.DataType == DataTypeEnum.Text224 || ib.Cube.DataType == DataTypeEnum.Text64)
                    {
                        colType = ColumnTypeEnum.Text;
                    }
                    else if (ib.Cube.DataType == DataTypeEnum.Date)
                    {
                        colType = ColumnTypeEnum.Date;
                    }
                    break;
                case BlockEnum.ElementBlock:
                    colType = ColumnTypeEnum.Text;
                    break;
                case BlockEnum.AlgorithmBlock:
                    AlgorithmBlock ab = (AlgorithmBlock)block;
                    if (ab.AlgoType == AlgoTypeEnum.Text)
                    {
                        colType = ColumnTypeEnum.Text;
                    }
                    break;
            }
            return colType;
        }

        /// <summary>
        /// Appends each changed cell to the group of the layout it came from, creating the group on
        /// first use with the row of that first cell. It does not clear GroupChangedCells first, so
        /// running it twice without ClearChangedCells adds the cells twice.
        /// </summary>
        public void FillGroupChangedCells()
        {
            foreach (var item in this.ChangedCells)
            {
                if (this.Rows[item.RowWS] is DrillSpreadRowDescription)
                {
                    if (!GroupChangedCells.ContainsKey(((DrillSpreadRowDescription)Rows[item.RowWS]).GuidLayout.ID))
                    {
                        GroupChangedCells.Add(((DrillSpreadRowDescription)Rows[item.RowWS]).GuidLayout.ID,
                            new SpreadGroupChangedCells(((DrillSpreadRowDescription)Rows[item.RowWS]).GuidLayout.Layout.CoreLayout, new List<SpreadCellChangedClassExcel>(), item.RowWS));
                    }
                    GroupChangedCells[((DrillSpreadRowDescription)Rows[item.RowWS]).GuidLayout.ID].ChangedCells.Add(item);
                }
                else if (this.Rows[item.RowWS] is ValueSpreadRowDescription)
                {
                    if (!GroupChangedCells.ContainsKey(this.Layout.ID))
                    {
                        GroupChangedCells.Add(this.Layout.ID,
                             new SpreadGroupChangedCells(this.Layout.Layout.CoreLayout, new List<SpreadCellChangedClassExcel>(), item.RowWS));
                    }
                    GroupChangedCells[this.Layout.ID].ChangedCells.Add(item);
                }
            }
        }
        /// <summary>
        /// Builds the by-page filters for drilling from a 1-based row. The first filter is the
        /// row's own element, followed by the ancestor rows above it. Example: for a row at ordinal
        /// position 2, the nearest non-drill, non-total row above with a position below 2 is added
        /// and the level drops to 1. The next one below 1 is added, the level reaches 0 and the
        /// search stops.
        /// </summary>
        public List<LayoutEntityByPage> CreateListDrillDownFrom(int row)
        {
            List<LayoutEntityByPage> ListDrillDown = new List<LayoutEntityByPage>();
            LayoutEntityByPage selfBlockForDrill = new LayoutEntityByPage();
            selfBlockForDrill.CurrentElementIdx = this.Rows[row - 1].ElementIdx;
            selfBlockForDrill.CurrentElementDescription = this.Rows[row - 1].ElementDescription;
            selfBlockForDrill.EntityIdx = this.Rows[row - 1].EntityIdx;
            selfBlockForDrill.Group = EntityGroup.ByPage;
            selfBlockForDrill.IsDrillBy = true;
            ListDrillDown.Add(selfBlockForDrill);

            short oldEntityOrdinalPosition = this.Rows[row - 1].EntityOrdinalPosition;
            short newEntityOrdinalPosition = oldEntityOrdinalPosition;
            // The loop stops at index 1, so Rows[0] is never taken as an ancestor.
            for (int i = row - 2; i > 0; i--)
            {
                if (!(this.Rows[i] is DrillSpreadRowDescription) && !(this.Rows[i] is TotalSpreadRowDescription)
                        && this.Rows[i].EntityOrdinalPosition < newEntityOrdinalPosition)
                {
                    LayoutEntityByPage blockForDrill = new LayoutEntityByPage();
                    blockForDrill.CurrentElementIdx = this.Rows[i].ElementIdx;
                    blockForDrill.CurrentElementDescription = this.Rows[i].ElementDescription;
                    blockForDrill.EntityIdx = this.Rows[i].EntityIdx;
                    blockForDrill.Group = EntityGroup.ByPage;
                    blockForDrill.IsDrillBy = true;
                    newEntityOrdinalPosition--;
                    ListDrillDown.Add(blockForDrill);
                }
                if (newEntityOrdinalPosition == 0)
                {
                    break;
                }
            }

            return ListDrillDown;
        }

        /// <summary>
        /// Counts the drill rows under a 1-based row. For a value row it counts drill rows up to
        /// the next value row. For a drill row it counts deeper drill rows and stops at the first
        /// drill row at the same or a shallower level. Example: [Value, Drill L1, Drill L2, Drill
        /// L1, Value] gives 3 for row 1 and 1 for row 2.
        /// </summary>
        private int GetGroupDrillLenght(int Row)
        {
            int lenght = 0;
            if (this.Rows[Row - 1] is ValueSpreadRowDescription)
            {
                for (int i = Row; i < this.Rows.Count; i++)
                {
                    if (this.Rows[i] is DrillSpreadRowDescription)
                    {
                        lenght += 1;
                    }
                    else if (this.Rows[i] is ValueSpreadRowDescription)
                    {
                        break;
                    }
                }
            }
            else if (this.Rows[Row - 1] is DrillSpreadRowDescription)
            {
                for (int i = Row; i < this.Rows.Count; i++)
                {
                    if (this.Rows[i] is DrillSpreadRowDescription)
                    {
                        if (((DrillSpreadRowDescription)this.Rows[i]).DrillLevel <= ((DrillSpreadRowDescription)this.Rows[Row - 1]).DrillLevel)
                        {
                            break;
                        }
                        lenght += 1;
                    }
                }
            }
            return lenght;
        }

        /// <summary>
        /// Same as the full overload with the row axis cleared and the drill entity injected.
        /// </summary>
        public static Layout ModifyLayoutForDrilldown(List<LayoutEntityByPage> ListDrillDown, Layout layout, int entityDrillBy)
        {
            return ModifyLayoutForDrilldown(ListDrillDown, layout, entityDrillBy, true);
        }

        /// <summary>
        /// Returns a data-view copy of the layout for a drill-down and leaves the given layout
        /// unchanged. When requested, the row axis is replaced by entityDrillBy alone. Each drill
        /// filter is added to the page entities unless an equal one is already there.
        /// </summary>
        public static Layout ModifyLayoutForDrilldown(List<LayoutEntityByPage> ListDrillDown, Layout layout, int entityDrillBy, bool clearRowAxisAndInjectDrillEntity)
        {
            Layout dataViewLayoutForDrilldown = layout is DataViewLayout ? Cloner.Clone(layout) : new DataViewLayout() { CoreLayout = (CoreLayout)Cloner.Clone(layout.CoreLayout) }.FillFromLayoutForDrill(layout);

            if (clearRowAxisAndInjectDrillEntity )
            {
                dataViewLayoutForDrilldown.CoreLayout.ByRowIdx.Clear();
                dataViewLayoutForDrilldown.CoreLayout.AddEntityByRow(entityDrillBy);
            }

            foreach (LayoutEntityByPage item in ListDrillDown)
            {
                if (!dataViewLayoutForDrilldown.CoreLayout.EntitiesByPage.Contains(item))
                {
                    dataViewLayoutForDrilldown.CoreLayout.EntitiesByPage.Add(item);
                }
            }

           

            return dataViewLayoutForDrilldown;
        }

        /// <summary>
        /// Core-layout version of the drill setup. It also turns DownTotal on, which
        /// InsertSpreadRowDrillDownLayout later uses to drop the drill grid's last row.
        /// </summary>
        public static CoreLayout ModifyCoreLayoutForDrilldown(List<LayoutEntityByPage> ListDrillDown, CoreLayout coreLayout, int entityDrillBy)
        {
            CoreLayout coreLayoutDrillDown = (CoreLayout)Cloner.Clone(coreLayout);
            coreLayoutDrillDown.DownTotal = true;

            coreLayoutDrillDown.ByRowIdx.Clear();
            coreLayoutDrillDown.AddEntityByRow(entityDrillBy);

            foreach (LayoutEntityByPage item in ListDrillDown)
            {
                if (!coreLayoutDrillDown.EntitiesByPage.Contains(item))
                {
                    coreLayoutDrillDown.EntitiesByPage.Add(item);
                }
            }
            return coreLayoutDrillDown;
        }

        /// <summary>
        /// Call this before RemoveSpreadRowDrillDown for the same row: the length is counted from
        /// Rows, and once the drill rows are gone it would be zero.
        /// </summary>
        public void RemoveLockedCells(int row)
        {
            int drillLength = GetGroupDrillLenght(row);
            this.LockedCells = AbstractSpreadMetaData.ArrayRemoveRowBlock(this.LockedCells, row, drillLength);
        }
        /// <summary>
        /// Strips the drill response's header rows and its last row before splicing the flags in at
        /// index, mirroring how the drill values are trimmed.
        /// </summary>
        public void InsertLockedCells(int index, byte[,] drillDownLockedCells)
        {
            byte[,] lockedCells = new byte[drillDownLockedCells.GetUpperBound(0) - 1, drillDownLockedCells.GetUpperBound(1) + 1];
            lockedCells = AbstractSpreadMetaData.ArrayRemoveRow(drillDownLockedCells, 0, 1);
            lockedCells = AbstractSpreadMetaData.ArrayRemoveLastRow(lockedCells);
            this.LockedCells = AbstractSpreadMetaData.ArrayInsertRow(this.LockedCells, lockedCells, index);
        }

        /// <summary>
        /// Adds a block of zero flags (rows - 2 high, cols + 1 wide) when locked flags are in use.
        /// Fewer than 2 rows makes the array size negative and throws.
        /// </summary>
        public void InsertEmptyLockedCells(int index, int rows, int cols)
        {
            if (this.LockedCells == null)
                return;
            byte[,] lockedCells = new byte[rows - 2, cols + 1];
            for (int i = 0; i < lockedCells.GetUpperBound(0); i++)
                for (int j = 0; j < lockedCells.GetUpperBound(1); j++)
                    lockedCells[i, j] = 0;
            this.LockedCells = AbstractSpreadMetaData.ArrayInsertRow(this.LockedCells, lockedCells, index);
        }

        /// <summary>
        /// Splices a drill-down result under the 1-based parent row index. Its trimmed and indented
        /// value rows go into Values, its descriptions into Rows, and the block is stored in
        /// RowDrillGroups. Later group keys are shifted, and the parent's label gets a " [Drill by:
        /// entity]" tag.
        /// </summary>
        public void InsertSpreadRowDrillDownLayout(int index, LayoutResponse drillDownResponse, Layout drillLayout, string entityName)
        {
            object[,] values = new object[drillDownResponse.Values.GetUpperBound(0) - 1, drillDownResponse.Values.GetUpperBound(1) + 1];
            values = AbstractSpreadMetaData.ArrayRemoveRow(drillDownResponse.Values, 0, 1);
            if (drillLayout.CoreLayout.DownTotal)
            {
                values = AbstractSpreadMetaData.ArrayRemoveLastRow(values);
            }

            values = AbstractSpreadMetaData.RemoveArrayNullAndBLOBElements(values);

            values = ArrayLabelInsertIndentation(values, 1, index - 1);

            List<SpreadRowDescription> spreadRows = new List<SpreadRowDescription>();

            Layout drillRow2 = new DataViewLayout();
            drillRow2 = drillLayout;
            var drillRowGuidLayout = new GuidLayout(drillRow2, index);

            // Row attributes start at 2 and, with DownTotal, stop before the last one, matching
            // the rows removed from the values above.
            for (int i = 2; i < (drillLayout.CoreLayout.DownTotal ? drillDownResponse.SpreadRowAttributes.Length - 1 : drillDownResponse.SpreadRowAttributes.Length); i++)
            {
                DrillSpreadRowDescription obj = new DrillSpreadRowDescription();
                obj = CreateDrillSpreadRowDescription(drillDownResponse, drillRowGuidLayout, i, obj);
                spreadRows.Add(obj);
            }

            this.Rows.InsertRange(index, spreadRows);

            // The same number of last-column moves is made as there are grand-total columns in
            // this grid, taking the drill grid's totals to the front (Left) or after the first
            // column (Center).
            if (drillLayout.CoreLayout.TotalsAlign != HorizontalAlign.Right)
            {
                var reorderSpreadCols = (List<SpreadColDescription>)Cloner.Clone(this.Cols);
                foreach (var col in reorderSpreadCols)
                {
                    if (col is GrandTotalSpreadColDescription)
                    {
                        if (drillLayout.CoreLayout.TotalsAlign == HorizontalAlign.Left)
                        {
                            values = AbstractSpreadMetaData.ArrayMoveLastColumn(values, 1);
                        }
                        else if (drillLayout.CoreLayout.TotalsAlign == HorizontalAlign.Center)
                        {
                            values = AbstractSpreadMetaData.ArrayMoveLastColumn(values, 2);
                        }
                    }
                }
            }

            // A block already stored at this index is replaced rather than added twice.
            if (RowDrillGroups.ContainsKey(index))
            {
                RowDrillGroups.Remove(index);
            }
            
            RowDrillGroups.Add(index, values);

            // Keys after index are shifted in two passes, all removed first and then re-added, so
            // a shifted key cannot collide with one not yet moved. Example: groups at 5 and 12
            // with 3 rows inserted at 5 leave 12 as 15.
            SortedDictionary<int, object[,]> RowDrillGroupsCloned = (SortedDictionary<int, object[,]>)Cloner.Clone(RowDrillGroups);

            foreach (var item in RowDrillGroupsCloned)
            {
                if (item.Key > index)
                {
                    RowDrillGroups.Remove(item.Key);
                }
            }

            foreach (var item in RowDrillGroupsCloned)
            {
                if (item.Key > index)
                {
                    RowDrillGroups.Add((item.Key + RowDrillGroups[index].GetLength(0)), item.Value);
                }
            }

            this.Values = AbstractSpreadMetaData.ArrayInsertRow(this.Values, values, index - 1);

            // With Left totals the label column sits after one column per block of the drill
            // layout.
            var totalsPositionPlus = 0;
            if (Layout.Layout.CoreLayout.TotalsAlign == HorizontalAlign.Left)
            {
                totalsPositionPlus = drillLayout.CoreLayout.Blocks.Count;
            }

            // An existing tag is cut first, together with the space before it, so "North [Drill
            // by: City]" becomes "North" and then "North [Drill by: Store]".
            if (Values[index - 1, 1 + totalsPositionPlus].ToString().Contains("[Drill by:"))
            {
                Values[index - 1, 1 + totalsPositionPlus] = Values[index - 1, 1 + totalsPositionPlus].ToString().Substring(0, Values[index - 1, 1 + totalsPositionPlus].ToString().IndexOf("[Drill by:") - 1);
            }

            Values[index - 1, 1 + totalsPositionPlus] = Values[index - 1, 1 + totalsPositionPlus] + " [Drill by: " + entityName + "]";


        }

        /// <summary>
        /// Removes the drill rows under a 1-based row from Rows and Values and strips the tag from
        /// the parent's label. It also drops the stored groups inside the removed range and moves
        /// later group keys up. Example: Row 5 with 3 drill rows drops keys 5 to 8 and turns key 12
        /// into 9.
        /// </summary>
        public void RemoveSpreadRowDrillDown(int Row)
        {
            int drillLength = GetGroupDrillLenght(Row);

            // Row is 1-based, so index Row is the first row after the parent.
            this.Rows.RemoveRange(Row, drillLength);

            this.Values = ArrayRemoveRowBlock(this.Values, Row, drillLength);

            var totalsPositionPlus = 0;
            if (Layout.Layout.CoreLayout.TotalsAlign == HorizontalAlign.Left)
            {
                totalsPositionPlus = Layout.Layout.CoreLayout.Blocks.Count;
            }

            // Everything from the space before the first '[' is removed, so "North [Drill by:
            // City]" becomes "North".
            if (Values[Row - 1, 1 + totalsPositionPlus].ToString().IndexOf("[") != -1)
            {
                Values[Row - 1, 1 + totalsPositionPlus] = Values[Row - 1, 1 + totalsPositionPlus].ToString().Remove(Values[Row - 1, 1 + totalsPositionPlus].ToString().IndexOf("[") - 1);
            }

            SortedDictionary<int, object[,]> RowDrillGroupsCloned = (SortedDictionary<int, object[,]>)Cloner.Clone(RowDrillGroups);
            foreach (var item in RowDrillGroupsCloned)
            {
                if (item.Key >= Row && item.Key <= (Row + drillLength))
                {
                    RowDrillGroups.Remove(item.Key);
                }
                else if (item.Key > (Row + drillLength))
                {
                    RowDrillGroups.Remove(item.Key);
                    RowDrillGroups.Add((item.Key - drillLength), item.Value);
                }
            }

            RowDrillGroups.Remove(Row);
        }

        /// <summary>
        /// Copies the response's row attribute i into the given description and returns the same
        /// object. OriginalPosition is set to i, all rows share one GuidLayout, and the drill level
        /// is taken from this metadata.
        /// </summary>
        private DrillSpreadRowDescription CreateDrillSpreadRowDescription(LayoutResponse drillDownResponse, GuidLayout drillRowGuidLayout, int i, DrillSpreadRowDescription speadRowDescription)
        {
            speadRowDescription.BreakRowCounter = drillDownResponse.SpreadRowAttributes[i].BreakRowCounter;
            speadRowDescription.ElementDescription = drillDownResponse.SpreadRowAttributes[i].ElementDescription;
            speadRowDescription.ElementIdx = drillDownResponse.SpreadRowAttributes[i].ElementIdx;
            speadRowDescription.EntityDDe = drillDownResponse.SpreadRowAttributes[i].EntityDDe;
            speadRowDescription.EntityIdx = drillDownResponse.SpreadRowAttributes[i].EntityIdx;
            speadRowDescription.EntityOrdinalPosition = drillDownResponse.SpreadRowAttributes[i].EntityOrdinalPosition;
            speadRowDescription.EntityOrdinalPositionReverse = drillDownResponse.SpreadRowAttributes[i].EntityOrdinalPositionReverse;
            speadRowDescription.LTVGtype = drillDownResponse.SpreadRowAttributes[i].LTVGtype;
            speadRowDescription.OriginalPosition = i;
            speadRowDescription.RowInValues = drillDownResponse.SpreadRowAttributes[i].RowInValues;
            speadRowDescription.RowInValuesROW = drillDownResponse.SpreadRowAttributes[i].RowInValuesROW;
            speadRowDescription.RowOk = drillDownResponse.SpreadRowAttributes[i].RowOk;
            speadRowDescription.RowReference = drillDownResponse.SpreadRowAttributes[i].RowReference;
            speadRowDescription.SpreadRow = drillDownResponse.SpreadRowAttributes[i].SpreadRow;
            speadRowDescription.GuidLayout = drillRowGuidLayout;
            speadRowDescription.DrillLevel = this.DrillLevel;
            return speadRowDescription;
        }

        /// <summary>
        /// Takes a 1-based row and returns the zero-based index of the nearest value row at or
        /// above it. It returns -1 when the row is not a drill row or no value row precedes it.
        /// Example: for [Value, Drill, Drill] and drillRow 3 it returns 0.
        /// </summary>
        public int GetParentRowForDrillRow(int drillRow)
        {
            if (!(this.Rows[drillRow - 1] is DrillSpreadRowDescription))
            {
                return -1;
            }
            for (int i = drillRow - 1; i >= 0; i--)
            {
                if (this.Rows[i] is ValueSpreadRowDescription)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Takes a zero-based row. It is a drill parent when the next row is a drill row and this
        /// row is a value row or a shallower drill row. Rows without a successor return false.
        /// </summary>
        public bool IsRowParentOfDrillRegion(int row)
        {
            if (row > this.Rows.Count - 1 || row + 1 > this.Rows.Count - 1)
                return false;

            if ((this.Rows[row] is ValueSpreadRowDescription && this.Rows[row + 1] is DrillSpreadRowDescription) ||
                (this.Rows[row] is DrillSpreadRowDescription && this.Rows[row + 1] is DrillSpreadRowDescription
                                                              && ((DrillSpreadRowDescription)this.Rows[row]).DrillLevel < ((DrillSpreadRowDescription)this.Rows[row + 1]).DrillLevel))
            {
                return true;
            }

            return false;

        }

        /// <summary>
        /// Takes a zero-based row and names the entity its drill region is broken down by. The
        /// drill action for the child level minus one is read as a ContinueDrillDownAction, and the
        /// entity is looked up through getEntity. A different action type under that key makes the
        /// cast throw. It returns an empty string when there is no child drill row or no action.
        /// </summary>
        public string GetDrillByEntityNameFromParentRow(int row, Func<string, int, Entity> getEntity)
        {
            if (row + 1 > this.Rows.Count - 1)
            {
                return string.Empty;
            }
            if (this.Rows[row + 1] is DrillSpreadRowDescription && this.Layout.Layout.DrillDownActions.ContainsKey(((DrillSpreadRowDescription)this.Rows[row + 1]).DrillLevel - 1))
            {
                int entityCode = ((ContinueDrillDownAction)this.Layout.Layout.DrillDownActions[((DrillSpreadRowDescription)this.Rows[row + 1]).DrillLevel - 1]).Entity;
                string entityDescription = getEntity(this.Layout.Layout.CoreLayout.DatabaseName, entityCode).Description;
                return entityDescription;
            }
            return string.Empty;
        }
    }//fine classe
}
