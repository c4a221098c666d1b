/*
 * Extends DataTable so that each cell holds a BoardDataViewValue and can be found by its displayed
 * row and column position rather than by its index. RowPositionToDataRow turns a displayed row
 * into a DataRow index, and within that row cells are found by scanning for a matching
 * ColumnPosition. FindCellBasedOnBlockID builds on both lookups, and per-column minimum and
 * maximum values are kept for later queries.
 */
using System;

using System.Collections.Generic;




using System.Data;


using System.Windows;

using System.Windows.Controls;


using System.Windows.Interop;

using BoardSharedStructures;



namespace BoardUtilities

{
	public class BoardDataTable : DataTable, IBoardDataTable

	{
        public bool CreatedPhantomRow
        {
            get;
            set;
        }

		public int FirstLabelColumnPosition { get; set; }

		/// <summary>
		/// Keys are displayed row positions and values are indexes into Rows; it is not created on
		/// demand, so it must be assigned before any coordinate lookup.
		/// </summary>
		public Dictionary<int, int> RowPositionToDataRow { get; set; }

		private Dictionary<int, double> _columnMinValue;
		public Dictionary<int, double> ColumnMinValue
		{
			// Created on first read, so callers can add entries without assigning a dictionary
			// first.
			get { return _columnMinValue ?? (_columnMinValue = new Dictionary<int, double>()); }
			set { _columnMinValue = value; }
		}

		private Dictionary<int, double> _columnMaxValue;
		public Dictionary<int, double> ColumnMaxValue
		{
			get { return _columnMaxValue ?? (_columnMaxValue = new Dictionary<int, double>()); }
			set { _columnMaxValue = value; }
		}

		public DataRow GetDataRowFromCoordinates(int row)
		{
			return RowPositionToDataRow.ContainsKey(row) ? Rows[RowPositionToDataRow[row]] : null;
		}

		/// <summary>
		/// Scans columns left to right and returns the first cell whose ColumnPosition equals col,
		/// or null; every cell of the row is cast, so each must hold a BoardDataViewValue.
		/// </summary>
		public BoardDataViewValue GetBoardValueFromDataRowAndCol(DataRow dr, int col)
		{
			for (int i = 0; i < Columns.Count; i++)
			{
				if (((BoardDataViewValue) dr[i]).ColumnPosition == col)
				{
					return ((BoardDataViewValue)dr[i]);
				}
			}

			return null;
		}

		public BoardDataViewValue GetBoardValueFromCoordinates(int row, int col)
		{
			// for now don't send anything
			if (!RowPositionToDataRow.ContainsKey(row))
			{
				return null;
			}

			DataRow dr = Rows[RowPositionToDataRow[row]];

			// The mapped DataRow is used only when its label cell confirms it sits at the
			// requested row; otherwise null is returned.
			if (((BoardDataViewValue)dr[FirstLabelColumnPosition]).RowPosition == row)
			{
				for (int i = 0; i < Columns.Count; i++)
				{
					if (((BoardDataViewValue)dr[i]).ColumnPosition == col)
					{
						return ((BoardDataViewValue)dr[i]);
					}
				}
			}

			return null;
		}

        public Block[] GetBlocks(CoreLayout coreLayout)
        {
            Block[] blocks = new Block[Columns.Count];

            for (int i = 0; i < blocks.Length; i++)
            {
                // Only the first row is read, so the table needs at least one row; columns whose
                // cell has no ColumnAttribute stay null in the result.
                BoardDataViewValue value = (BoardDataViewValue)Rows[0][i];

                if (value != null && value.ColumnAttribute  != null )
                {
                   blocks[i] = coreLayout.GetBlockByID(value.ColumnAttribute.BlockID);
                }
            }

            return blocks;
        }

		/// <summary>
		/// I'm recording the blockID and ElementidX of the input cell and then searching the same datarow for a cell with the same blockID or elementIdx to the left and right
		/// untill we find that the blockID (not the ElementIdx) has changed in such a case the search is terminated as we have found all the cells
		/// that belong to the input Cell.
		/// </summary>
		/// <param name="originalCell"></param>
		/// <param name="id"></param>
		/// <returns></returns>
		public BoardDataViewValue FindCellBasedOnBlockID(BoardDataViewValue originalCell, Guid id)
		{
			// A match must carry the target block id and also share the original cell's
			// ElementIdx.
			int originalCellElementIdx = originalCell.ColumnAttribute.ElementIdx;
			Guid originalCellBlockId = originalCell.ColumnAttribute.BlockID;
	
			if (originalCellBlockId == id)
			{
				return originalCell;
			}

			DataRow dr = GetDataRowFromCoordinates(originalCell.RowPosition);

			if (dr == null)
			{
				return null;
			}

			// Walks left from the column before the original; for example, from column 5 in block
			// A, element 2, seeking block B, it passes B element 1 at column 4 and returns B
			// element 2 at column 3.
			int leftColumnIndex = originalCell.ColumnPosition - 1;

			BoardDataViewValue cell;

			while ((cell = GetBoardValueFromDataRowAndCol(dr, leftColumnIndex)) != null)
			{
				if (cell.ColumnAttribute.BlockID == id && cell.ColumnAttribute.ElementIdx == originalCellElementIdx)
				{
					return cell;
				}

				// Reaching the original block again ends the left walk, and the right walk then
				// starts from the column after the original.
				if (cell.ColumnAttribute.BlockID == originalCellBlockId)
				{
					leftColumnIndex = 0;

					break;
				}

				leftColumnIndex -= 1;
			}

			if (cell == null || leftColumnIndex == 0)
			{
				int rightColumnIndex = originalCell.ColumnPosition + 1;

				while ((cell = GetBoardValueFromDataRowAndCol(dr, rightColumnIndex)) != null)
				{
					if (cell.ColumnAttribute.BlockID == id && cell.ColumnAttribute.ElementIdx == originalCellElementIdx)
					{
						return cell;
					}

					// Meeting the original block on the right ends the search with no match.
					if (cell.ColumnAttribute.BlockID == originalCellBlockId)
					{
						return null;
					}

					rightColumnIndex += 1;
				}
			}

			return null;

        }

        #region IDataThing Members

        public int RowsCount
        {
            get { return Rows.Count; }
        }

        public int ColumnsCount
        {
            get { return Columns.Count; }
        }

        /// <summary>
        /// Takes raw row and column indexes, not displayed positions.
        /// </summary>
        public BoardDataViewValue GetCell(int row, int col)
        {
            return (BoardDataViewValue)Rows[row][col];
        }

		public double GetColumnMaxValue(int originalCol)
		{
			if (!ColumnMaxValue.ContainsKey(originalCol))
			{
				// A column with no recorded value reports 0, the same as a stored 0.
				return 0;
			}

			return ColumnMaxValue[originalCol];
		}

		public double GetColumnMinValue(int originalCol)
		{
			if (!ColumnMinValue.ContainsKey(originalCol))
			{
				return 0;
			}

			return ColumnMinValue[originalCol];
		}
        #endregion
    }

}
