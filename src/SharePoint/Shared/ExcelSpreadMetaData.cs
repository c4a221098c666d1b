/*
 * Extends GenericSpreadMetaData with Excel procedure settings and reshapes the inherited Values
 * grid before it is written to a sheet. ValuesFormatterToExcel first shifts every row up one and
 * drops the last row, then fills or blanks value cells by each block's HideZeros. The order
 * matters because the second step indexes the shifted grid. GetLabelColumn finds label columns
 * from pivot mode, TotalsAlign and block count, and FormatLabelCells prefixes their text and the
 * header row with an apostrophe. CreateWorkSheetRowSymbols writes a marker per row into column 0.
 */
using System.Linq;

namespace BoardSharedStructures
{
	using System;
	using System.Collections.Generic;
	using System.Runtime.Serialization;
	using BoardUtilities;

	/// <summary>
	/// Contains all information needed to created excel spreadsheet from grid
	/// </summary>
	[Serializable]
	public class ExcelSpreadMetaData : GenericSpreadMetaData
	{
		#region Private fields
		private Procedures.Excel.ProcedureExcelProperties m_procedures;
		#endregion

		#region Properties

		/// <summary>
		/// Object containing Excel procedure information (OnDataAvailableProcedue and OnDataAvailableProcedure parameters)
		/// </summary>
		[DataMember]
		public Procedures.Excel.ProcedureExcelProperties Procedures
		{
			get
			{
				// Created on first read, so the getter never returns null unless null was set
				// since the last read.
				if (m_procedures == null)
				{
					m_procedures = new Procedures.Excel.ProcedureExcelProperties();
				}
				return m_procedures;
			}
			set
			{
				m_procedures = value;
			}
		}

		#endregion

		public void ValuesFormatterToExcel(bool isPivotTableMode)
		{
			ArrangeValues(isPivotTableMode);
			ArrangeValuesForHideZeros(isPivotTableMode);
		}
		private void ArrangeValues(bool isPivotTableMode)
		{
			if (Values == null) return;
			var plus = 1;
			// Each row i from 1 is copied into row i - 1, overwriting row 0, and the last row is
			// then removed: rows 1..3 of a 4-row grid become rows 0..2 and 3 rows remain. plus = 1
			// makes j cover every column.
			for (int i = 1; i < Values.GetUpperBound(0) + 1; i++)
			{
				for (int j = 0; j < Values.GetUpperBound(1) + plus; j++)
				{
					if (Values[i, j] != null && Values[i, j] is DateTime)
					{
						// Dates become short date strings in the current culture.
						Values[i - 1, j] = ((DateTime)Values[i, j]).ToShortDateString();
					}
					else
					{
						Values[i - 1, j] = Values[i, j] == null || string.IsNullOrEmpty(Values[i, j].ToString()) ? "" : Values[i, j];
					}
				}
			}
			Values = ArrayRemoveLastRow(Values);
		}
		private void ArrangeValuesForHideZeros(bool isPivotTableMode)
		{
            if ((Values == null) || (Layout == null) || (Layout.Layout == null) || (Layout.Layout.CoreLayout == null)) return;
			var plus = 1;
			// In pivot mode the offset is the number of row dimensions, so with two of them column
			// description 0 maps to grid column 2; otherwise the offset is 1.
			if (isPivotTableMode) plus = Layout.Layout.CoreLayout.ByRowIdx.Count;
			foreach (var spreadColDescription in Cols)
			{
				if (spreadColDescription is LabelSpreadColDescription)
					continue;
				// Starts at row 1, so row 0 is left as it is.
				for (var i = 1; i < Values.GetUpperBound(0) + 1; i++)
				{
					var cIdx = Cols.IndexOf(spreadColDescription) + plus;
					// Columns past the grid's width are skipped.
					if (cIdx > Values.GetUpperBound(1))
						continue;
					if (Layout.Layout.CoreLayout.Blocks[spreadColDescription.BlockID].HideZeros)
					{
						// Only null, empty, "0" and "0.0" texts are blanked; with HideZeros off,
						// null or empty cells get "0" instead.
						Values[i, cIdx] = Values[i, cIdx] == null || Values[i, cIdx].ToString() == "0" || Values[i, cIdx].ToString() == "0.0" || string.IsNullOrEmpty(Values[i, cIdx].ToString()) ? "" : Values[i, cIdx];
					}
					else
					{
						Values[i, cIdx] = Values[i, cIdx] == null || string.IsNullOrEmpty(Values[i, cIdx].ToString()) ? "0" : Values[i, cIdx];
					}
				}
			}
		}
		public void FormatLabelCells(bool isPivotTableMode)
		{
			// With neither row nor column dimensions no cell is prefixed.
			if (Layout.Layout.CoreLayout.ByRowIdx.Count == 0 && Layout.Layout.CoreLayout.ByColIdx.Count == 0)
				return;
            for (var row = 1; row < Values.GetUpperBound(0) + 1; row++)
			{
				// Computed per row but gives the same list each time.
				var labelColumns = GetLabelColumn(isPivotTableMode);
				foreach (var col in labelColumns)
				{
                    if (string.IsNullOrEmpty(Values[row, col].ToString()))
						continue;
					// ' before 0, because very annoying validation error. Example: A0010
					Values[row, col] = "'" + Values[row, col];
				}
			}
            // With left totals, header prefixing starts after the visible blocks: 2 visible blocks
            // start it at column 3; otherwise at column 1.
            var start = Layout.Layout.CoreLayout.TotalsAlign == HorizontalAlign.Left ? 1 + Layout.Layout.CoreLayout.Blocks.Where(x =>!x.Value.Hidden).ToList().Count : 1;
            for (var col = start ; col < Values.GetUpperBound(1) + 1; col++)
			{
				if (Values[0, col] == null) continue;
				if (string.IsNullOrEmpty(Values[0, col].ToString())) continue;
				// ' before 0, because very annoying validation error. Example: A0010
				Values[0, col] = "'" + Values[0, col];
			}
		}
		/// <summary>
		/// Creates Values[][] object for WorkSheet row symbols
		/// </summary>
		public void CreateWorkSheetRowSymbols()
		{
			for (var i = 0; i < Rows.Count; i++)
			{
				// Any exception for a row is swallowed, so e.g. an index beyond Values leaves that
				// row unmarked and the loop continues; only value and drill rows get non-empty
				// markers.
				try
				{
					if (Rows[i] is LabelSpreadRowDescription)
					{
						Values[i, 0] = "";
					}
					else if (Rows[i] is ValueSpreadRowDescription)
					{
						Values[i, 0] = "u";
					}
					else if (Rows[i] is TotalSpreadRowDescription)
					{
						Values[i, 0] = "";
					}
					else if (Rows[i] is GrandTotalSpreadRowDescription)
					{
						Values[i, 0] = "";
					}
					else if (Rows[i] is DrillSpreadRowDescription)
					{
						Values[i, 0] = "q";
					}
					else
					{
						Values[i, 0] = "";
					}
				}
				catch
				{
				}
			}
		}
		public List<int> GetLabelColumn(bool isPivotTableMode)
		{
            if ((Layout == null) || (Layout.Layout == null) || (Layout.Layout.CoreLayout == null)) return new List<int>();
			var columnIndex = 1;
			// Outside pivot mode one column is returned: 0 with no row dimensions, 1 with no
			// column dimensions, else 1, plus the count of all blocks when totals are on the left.
			if (!isPivotTableMode)
			{
				if (Layout.Layout.CoreLayout.ByRowIdx.Count == 0)
					return new List<int> { 0 };
				if (Layout.Layout.CoreLayout.ByColIdx.Count == 0)
					return new List<int> { 1 };
				if (Layout.Layout.CoreLayout.TotalsAlign == HorizontalAlign.Left)
				{
					columnIndex += Layout.Layout.CoreLayout.Blocks.Count;
				}
				return new List<int> { columnIndex };
			}
            var result = new List<int>();
			// In pivot mode there is one column per row dimension, shifted past visible blocks
			// when totals are on the left: 2 row dimensions and 3 visible blocks give [4, 5].
			for (var j = 1; j <= Layout.Layout.CoreLayout.ByRowIdx.Count; j++)
			{
                var index = Layout.Layout.CoreLayout.TotalsAlign == HorizontalAlign.Left ? j + Layout.Layout.CoreLayout.Blocks.Where(x => !x.Value.Hidden).ToList().Count : j  ;
				result.Add(index);
			}
			return result;
		}
	}
}
