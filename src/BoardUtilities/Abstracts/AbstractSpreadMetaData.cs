/*
 * Holds the serializable state of a spreadsheet-like grid (a layout, row and column descriptions,
 * cell values and a drill level) and supplies static helpers that build those descriptions and
 * reshape two-dimensional arrays. The two description factories turn one entry of a LayoutResponse
 * into the label, value, total or grand-total subclass its LTVG type calls for. The array helpers
 * never resize in place: each allocates a new array with the needed bounds and copies cells
 * across, so callers must keep the returned array. The indentation methods and
 * RemoveArrayNullAndBLOBElements instead rewrite cells in place. The instance methods index Rows
 * and Cols by the same positions as the rows and columns of the values array.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using BoardSharedStructures;
using BoardSharedStructures.BoardBaseClasses;

namespace BoardUtilities
{
    /// <summary>
    /// Base for grid metadata that is exposed to both XML and data-contract serialization under the
    /// same namespace, so the members marked DataMember form its serialized shape.
    /// </summary>
    [XmlRoot(Namespace = "http://schemas.example/Schemas/")]
    [DataContract(Namespace = "http://schemas.example/Schemas/")]
    [Serializable]
    public abstract class AbstractSpreadMetaData
    {
        [DataMember]
        public GuidLayout Layout
        {
            get { return m_layout; }
            set { m_layout = value; }
        }

        /// <summary>
        /// The getter creates an empty list on first read, so callers never get null from it; if
        /// null is assigned through the setter, the next read replaces it with a new empty list.
        /// </summary>
        [DataMember]
        public List<SpreadRowDescription> Rows
        {
            get
            {
                if (m_rows == null)
                {
                    m_rows = new List<SpreadRowDescription>();
                }
                return m_rows;
            }
            set { m_rows = value; }
        }

        /// <summary>
        /// Created on first read in the same way as Rows, so a null assignment becomes an empty
        /// list on the next read.
        /// </summary>
        [DataMember]
        public List<SpreadColDescription> Cols
        {
            get
            {
                if (m_cols == null)
                {
                    m_cols = new List<SpreadColDescription>();
                }
                return m_cols;
            }
            set { m_cols = value; }
        }

        /// <summary>
        /// Cells are addressed as [row, column], and ArrayLabelInsertIndentation pairs Values[r, c]
        /// with Rows[r] and Cols[c].
        /// </summary>
        [DataMember]
        public object[,] Values
        {
            get { return m_values; }
            set { m_values = value; }
        }

        [DataMember]
        public object[,] OriginalValues
        {
            get { return m_originalValues; }
            set { m_originalValues = value; }
        }

        /// <summary>
        /// Written by the three-argument ArrayLabelInsertIndentation, which stores the level it
        /// indents to.
        /// </summary>
        [DataMember]
        public int DrillLevel
        {
            get { return m_drillLevel; }
            set { m_drillLevel = value; }
        }

        /// <summary>
        /// The incoming spreadColDescription value is discarded: the switch always assigns a new
        /// subclass chosen by the LTVG type of SpreadColAttributes[colIndex], or throws a plain
        /// Exception with a localized message for any other type. The remaining lines copy that
        /// attribute entry's fields onto the new object.
        /// </summary>
        protected static SpreadColDescription CreateSpreadColDescription(IBoardLocalizer localizer, LayoutResponse layoutResponse, int colIndex, SpreadColDescription spreadColDescription)
        {
            switch (layoutResponse.SpreadColAttributes[colIndex].LTVGtype)
            {
                case LTVGenum.Label:
                    spreadColDescription = new LabelSpreadColDescription();
                    break;
                case LTVGenum.Value:
                    spreadColDescription = new ValueSpreadColDescription();
                    break;
                case LTVGenum.Total:
                    spreadColDescription = new TotalSpreadColDescription();
                    break;
                case LTVGenum.GrandTotal:
                    spreadColDescription = new GrandTotalSpreadColDescription();
                    break;
                default:
                    throw new Exception(localizer.BoardLocalize("Please specify the LTVG type!!"));
            }
            spreadColDescription.BlockDDv = layoutResponse.SpreadColAttributes[colIndex].BlockDDv;
            spreadColDescription.BlockID = layoutResponse.SpreadColAttributes[colIndex].BlockID;
            spreadColDescription.ColHeading = layoutResponse.SpreadColAttributes[colIndex].ColHeading;
            spreadColDescription.ColInValues = layoutResponse.SpreadColAttributes[colIndex].ColInValues;
            spreadColDescription.ElementDescription = layoutResponse.SpreadColAttributes[colIndex].ElementDescription;
            spreadColDescription.ElementIdx = layoutResponse.SpreadColAttributes[colIndex].ElementIdx;
            spreadColDescription.EntityDDe = layoutResponse.SpreadColAttributes[colIndex].EntityDDe;
            spreadColDescription.EntityIdx = layoutResponse.SpreadColAttributes[colIndex].EntityIdx;
            spreadColDescription.EntityOrdinalPosition = layoutResponse.SpreadColAttributes[colIndex].EntityOrdinalPosition;
            spreadColDescription.LTVGtype = layoutResponse.SpreadColAttributes[colIndex].LTVGtype;
            // OriginalPosition is not copied from the attribute; it records colIndex, the position
            // in SpreadColAttributes this description was built from.
            spreadColDescription.OriginalPosition = colIndex;
            spreadColDescription.SpreadCol = layoutResponse.SpreadColAttributes[colIndex].SpreadCol;
            return spreadColDescription;
        }

        /// <summary>
        /// Mirrors CreateSpreadColDescription for rows: the passed-in speadRowDescription is
        /// replaced by a new subclass picked from SpreadRowAttributes[rowIndex].LTVGtype, an
        /// unmatched type throws, and the row-specific fields are then copied across.
        /// </summary>
        protected static SpreadRowDescription CreateSpreadRowDescription(IBoardLocalizer localizer, LayoutResponse layoutResponse, int rowIndex, SpreadRowDescription speadRowDescription)
        {
            switch (layoutResponse.SpreadRowAttributes[rowIndex].LTVGtype)
            {
                case LTVGenum.Label:
                    speadRowDescription = new LabelSpreadRowDescription();
                    break;
                case LTVGenum.Value:
                    speadRowDescription = new ValueSpreadRowDescription();
                    break;
                case LTVGenum.Total:
                    speadRowDescription = new TotalSpreadRowDescription();
                    break;
                case LTVGenum.GrandTotal:
                    speadRowDescription = new GrandTotalSpreadRowDescription();
                    break;
                default:
                    throw new Exception(localizer.BoardLocalize("Please specify the LTVG type!!"));
            }
            speadRowDescription.BreakRowCounter = layoutResponse.SpreadRowAttributes[rowIndex].BreakRowCounter;
            speadRowDescription.ElementDescription = layoutResponse.SpreadRowAttributes[rowIndex].ElementDescription;
            speadRowDescription.ElementIdx = layoutResponse.SpreadRowAttributes[rowIndex].ElementIdx;
            speadRowDescription.EntityDDe = layoutResponse.SpreadRowAttributes[rowIndex].EntityDDe;
            speadRowDescription.EntityIdx = layoutResponse.SpreadRowAttributes[rowIndex].EntityIdx;
            speadRowDescription.EntityOrdinalPosition = layoutResponse.SpreadRowAttributes[rowIndex].EntityOrdinalPosition;
            speadRowDescription.EntityOrdinalPositionReverse = layoutResponse.SpreadRowAttributes[rowIndex].EntityOrdinalPositionReverse;
            speadRowDescription.LTVGtype = layoutResponse.SpreadRowAttributes[rowIndex].LTVGtype;
            // Records rowIndex itself rather than a value from the attribute, so the description
            // remembers which SpreadRowAttributes entry produced it.
            speadRowDescription.OriginalPosition = rowIndex;
            speadRowDescription.RowInValues = layoutResponse.SpreadRowAttributes[rowIndex].RowInValues;
            speadRowDescription.RowInValuesROW = layoutResponse.SpreadRowAttributes[rowIndex].RowInValuesROW;
            speadRowDescription.RowOk = layoutResponse.SpreadRowAttributes[rowIndex].RowOk;
            speadRowDescription.RowReference = layoutResponse.SpreadRowAttributes[rowIndex].RowReference;
            speadRowDescription.SpreadRow = layoutResponse.SpreadRowAttributes[rowIndex].SpreadRow;
            return speadRowDescription;
        }

        /// <summary>
        /// Existe alguma linha com nivel de drill ?
        /// </summary>
        public bool ExistDrillRegion()
        {
            // Stops at the first drill row; an empty Rows gives false, and reading Rows here
            // creates the list if it was null.
            foreach (SpreadRowDescription sRow in this.Rows)
            {
                if (sRow is DrillSpreadRowDescription)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Move a coluna do indice colFrom para o indice colTo
        /// </summary>
        public static object[,] ArrayMoveColumn(object[,] values, int colFrom, int colTo)
        {
            // The result has the same bounds as the input; only column order changes. The loops
            // shift the span between colTo and colFrom one place right, so the move takes effect
            // only when colTo is at most colFrom; otherwise every column lands back at its own
            // index. Example: columns A B C D E with colFrom 3 and colTo 1 give A D B C E.
            object[,] newValues = new object[values.GetUpperBound(0) + 1, values.GetUpperBound(1) + 1];

            for (int aCol = 0; aCol < colTo; aCol++)
            {
                for (int aRow = 0; aRow < values.GetUpperBound(0) + 1; aRow++)
                {
                    newValues[aRow, aCol] = values[aRow, aCol];
                }
            }
            // Column colTo receives the moved column before the columns after it are shifted.
            for (int aRow = 0; aRow < values.GetUpperBound(0) + 1; aRow++)
            {
                newValues[aRow, colTo] = values[aRow, colFrom];
            }
            // Columns colTo+1 through colFrom take their left neighbour, filling the gap left by
            // the moved column.
            for (int aCol = colTo + 1; aCol < colFrom + 1; aCol++)
            {
                for (int aRow = 0; aRow < values.GetUpperBound(0) + 1; aRow++)
                {
                    newValues[aRow, aCol] = values[aRow, aCol - 1];
                }
            }
            // aCol runs one past the index it writes, so this copies columns colFrom+1 through the
            // last column unchanged.
            for (int aCol = colFrom + 2; aCol <= values.GetUpperBound(1) + 1; aCol++)
            {
                for (int aRow = 0; aRow < values.GetUpperBound(0) + 1; aRow++)
                {
                    newValues[aRow, aCol - 1] = values[aRow, aCol - 1];
                }
            }
            return newValues;
        }

        public static object[,] ArrayMoveLastColumn(object[,] values, int colTo)
        {
            object[,] newValues = new object[values.GetUpperBound(0) + 1, values.GetUpperBound(1) + 1];
            // Passes the last column index as colFrom, so the last column moves to colTo and the
            // columns from colTo onward shift right by one.
            newValues = ArrayMoveColumn(values, values.GetUpperBound(1), colTo);
            return newValues;
        }

        /// <summary>
        /// Remove colunas do array values
        /// </summary>
        public static object[,] ArrayRemoveCol(object[,] values, int colStart, int colEnd)
        {
            // A reversed range yields null instead of an array, so callers must check the result.
            if (colEnd < colStart) return null;
            int thRow = values.GetUpperBound(0) + 1;
            // The new width is the old width minus the inclusive count colEnd-colStart+1; for 6
            // columns with colStart 2 and colEnd 3 this gives 4.
            int thCol = (values.GetUpperBound(1) - (colEnd - colStart + 1)) + 1;
            object[,] newValue = new object[thRow, thCol];

            int counter = 0;
            for (int aRow = 0; aRow < thRow; aRow++)
            {
                for (int aCol = 0; aCol < thCol; aCol++)
                {
                    // counter tracks the source column; when the destination reaches colStart it
                    // jumps past the removed range, so in the example destination columns 0,1,2,3
                    // read source columns 0,1,4,5.
                    if (aCol == colStart)
                    {
                        counter = (colEnd + 1);
                    }
                    // Any exception while reading the source cell is swallowed, leaving that
                    // destination cell null.
                    try
                    {
                        newValue[aRow, aCol] = values[aRow, counter];
                    }
                    catch (Exception)
                    {
                    }
                    counter++;
                }
                // Each row starts reading from source column 0 again.
                counter = 0;
            }
            return newValue;
        }

        /// <summary>
        /// Inserts the rows of insertingValues after row rowIndex, keeping the width of values.
        /// Example: 4 rows with 2 inserted at rowIndex 1 give rows 0 and 1 unchanged, the two new
        /// rows at 2 and 3, and old rows 2 and 3 at 4 and 5. A rowIndex of -1 puts the new rows
        /// first.
        /// </summary>
        public static object[,] ArrayInsertRow(object[,] values, object[,] insertingValues, int rowIndex)
        {
            object[,] newValues = new object[values.GetUpperBound(0) + 1 + insertingValues.GetUpperBound(0) + 1, values.GetUpperBound(1) + 1];
            int aRow = values.GetLowerBound(0);
            // The comparison is inclusive, so row rowIndex itself stays above the inserted block.
            for (; aRow <= rowIndex; aRow++)
            {
                for (int aCol = values.GetLowerBound(1); aCol < values.GetUpperBound(1) + 1; aCol++)
                {
                    newValues[aRow, aCol] = values[aRow, aCol];
                }
            }
            for (; aRow <= insertingValues.GetUpperBound(0) + 1 + rowIndex; aRow++)
            {
                for (int aCol = values.GetLowerBound(1); aCol < values.GetUpperBound(1) + 1; aCol++)
                {
                    // Inserted rows narrower than values are padded with string.Empty in the
                    // missing columns rather than left null.
                    if (aCol <= insertingValues.GetUpperBound(1))
                    {
                        newValues[aRow, aCol] = insertingValues[aRow - rowIndex - 1, aCol];
                    }
                    else
                    {
                        newValues[aRow, aCol] = string.Empty;
                    }
                }
            }
            // Rows after the block are the remaining original rows, read back by subtracting the
            // inserted row count.
            for (; aRow < newValues.GetUpperBound(0) + 1; aRow++)
            {
                for (int aCol = values.GetLowerBound(1); aCol < values.GetUpperBound(1) + 1; aCol++)
                {
                    newValues[aRow, aCol] = values[aRow - insertingValues.GetUpperBound(0) - 1, aCol];
                }
            }
            return newValues;
        }

        /// <summary>
        /// Same layout as the object overload, but with no padding branch: insertingValues must be
        /// at least as wide as values, and each of its columns up to that width is copied.
        /// </summary>
        public static byte[,] ArrayInsertRow(byte[,] values, byte[,] insertingValues, int rowIndex)
        {
            byte[,] newValues = new byte[values.GetUpperBound(0) + 1 + insertingValues.GetUpperBound(0) + 1, values.GetUpperBound(1) + 1];
            int aRow = values.GetLowerBound(0);
            for (; aRow <= rowIndex; aRow++)
            {
                for (int aCol = values.GetLowerBound(1); aCol < values.GetUpperBound(1) + 1; aCol++)
                {
                    newValues[aRow, aCol] = values[aRow, aCol];
                }
            }
            for (; aRow <= insertingValues.GetUpperBound(0) + 1 + rowIndex; aRow++)
            {
                for (int aCol = values.GetLowerBound(1); aCol < values.GetUpperBound(1) + 1; aCol++)
                {
                    newValues[aRow, aCol] = insertingValues[aRow - rowIndex - 1, aCol];
                }
            }
            for (; aRow < newValues.GetUpperBound(0) + 1; aRow++)
            {
                for (int aCol = values.GetLowerBound(1); aCol < values.GetUpperBound(1) + 1; aCol++)
                {
                    newValues[aRow, aCol] = values[aRow - insertingValues.GetUpperBound(0) - 1, aCol];
                }
            }
            return newValues;
        }

        /// <summary>
        /// Removes the inclusive range rowStart to rowEnd; a reversed range returns null. Example:
        /// 6 rows with rowStart 1 and rowEnd 2 leave 4 rows, with old rows 3, 4 and 5 moved up to
        /// 1, 2 and 3.
        /// </summary>
        public static object[,] ArrayRemoveRow(object[,] values, int rowStart, int rowEnd)
        {
            if (rowEnd < rowStart) return null;

            object[,] newValues = new object[values.GetUpperBound(0) + 1 - (rowEnd - rowStart + 1), values.GetUpperBound(1) + 1];
            for (int aRow = values.GetLowerBound(0); aRow < rowStart; aRow++)
            {
                for (int aCol = values.GetLowerBound(1); aCol < values.GetUpperBound(1) + 1; aCol++)
                {
                    newValues[aRow, aCol] = values[aRow, aCol];
                }
            }
            for (int aRow = rowEnd + 1; aRow < values.GetUpperBound(0) + 1; aRow++)
            {
                for (int aCol = 0; aCol < values.GetUpperBound(1) + 1; aCol++)
                {
                    // The offset (rowEnd-rowStart)+1 is the number of removed rows, so each later
                    // row moves up by exactly that many.
                    newValues[aRow - (rowEnd - rowStart) - 1, aCol] = values[aRow, aCol];
                }
            }
            return newValues;
        }

        /// <summary>
        /// Byte counterpart of the object overload with the same inclusive range, null result on a
        /// reversed range and upward shift.
        /// </summary>
        public static byte[,] ArrayRemoveRow(byte[,] values, int rowStart, int rowEnd)
        {
            if (rowEnd < rowStart) return null;

            byte[,] newValues = new byte[values.GetUpperBound(0) + 1 - (rowEnd - rowStart + 1), values.GetUpperBound(1) + 1];
            for (int aRow = values.GetLowerBound(0); aRow < rowStart; aRow++)
            {
                for (int aCol = values.GetLowerBound(1); aCol < values.GetUpperBound(1) + 1; aCol++)
                {
                    newValues[aRow, aCol] = values[aRow, aCol];
                }
            }
            for (int aRow = rowEnd + 1; aRow < values.GetUpperBound(0) + 1; aRow++)
            {
                for (int aCol = 0; aCol < values.GetUpperBound(1) + 1; aCol++)
                {
                    newValues[aRow - (rowEnd - rowStart) - 1, aCol] = values[aRow, aCol];
                }
            }
            return newValues;
        }

        public static object[,] ArrayRemoveLastRow(object[,] values)
        {
            // The first dimension is sized to the old upper bound, which is one less than the old
            // row count, so the last row is left out.
            object[,] newValues = new object[values.GetUpperBound(0), values.GetUpperBound(1) + 1];
            for (int aRow = values.GetLowerBound(0); aRow < values.GetUpperBound(0); aRow++)
            {
                for (int aCol = values.GetLowerBound(1); aCol < values.GetUpperBound(1) + 1; aCol++)
                {
                    newValues[aRow, aCol] = values[aRow, aCol];
                }
            }
            return newValues;
        }

        public static byte[,] ArrayRemoveLastRow(byte[,] values)
        {
            byte[,] newValues = new byte[values.GetUpperBound(0), values.GetUpperBound(1) + 1];
            for (int aRow = values.GetLowerBound(0); aRow < values.GetUpperBound(0); aRow++)
            {
                for (int aCol = values.GetLowerBound(1); aCol < values.GetUpperBound(1) + 1; aCol++)
                {
                    newValues[aRow, aCol] = values[aRow, aCol];
                }
            }
            return newValues;
        }

        public static object[,] ArrayRemoveFirstRow(object[,] values)
        {
            // Allocates one row fewer and moves every row after the first up by one; the aRow - 1
            // target index takes the first dimension as starting at zero.
            object[,] newValues = new object[values.GetUpperBound(0), values.GetUpperBound(1) + 1];
            for (int aRow = values.GetLowerBound(0) + 1; aRow < values.GetUpperBound(0) + 1; aRow++)
            {
                for (int aCol = values.GetLowerBound(1); aCol < values.GetUpperBound(1) + 1; aCol++)
                {
                    newValues[aRow - 1, aCol] = values[aRow, aCol];
                }
            }
            return newValues;
        }

        /// <summary>
        /// Unlike ArrayRemoveRow, the range is given as a start and a length. Example: 7 rows with
        /// rowStart 2 and lenghtBlock 3 leave 4 rows, with old rows 5 and 6 landing at 2 and 3.
        /// </summary>
        public static object[,] ArrayRemoveRowBlock(object[,] values, int rowStart, int lenghtBlock)
        {
            object[,] newValues = new object[values.GetUpperBound(0) + 1 - lenghtBlock, values.GetUpperBound(1) + 1];
            for (int aRow = 0; aRow < rowStart; aRow++)
            {
                for (int aCol = 0; aCol < values.GetUpperBound(1) + 1; aCol++)
                {
                    newValues[aRow, aCol] = values[aRow, aCol];
                }
            }
            for (int aRow = rowStart + lenghtBlock; aRow < values.GetUpperBound(0) + 1; aRow++)
            {
                for (int aCol = 0; aCol < values.GetUpperBound(1) + 1; aCol++)
                {
                    newValues[aRow - lenghtBlock, aCol] = values[aRow, aCol];
                }
            }
            return newValues;
        }

        /// <summary>
        /// Byte counterpart of the object overload, removing lenghtBlock rows starting at rowStart.
        /// </summary>
        public static byte[,] ArrayRemoveRowBlock(byte[,] values, int rowStart, int lenghtBlock)
        {
            byte[,] newValues = new byte[values.GetUpperBound(0) + 1 - lenghtBlock, values.GetUpperBound(1) + 1];
            for (int aRow = 0; aRow < rowStart; aRow++)
            {
                for (int aCol = 0; aCol < values.GetUpperBound(1) + 1; aCol++)
                {
                    newValues[aRow, aCol] = values[aRow, aCol];
                }
            }
            for (int aRow = rowStart + lenghtBlock; aRow < values.GetUpperBound(0) + 1; aRow++)
            {
                for (int aCol = 0; aCol < values.GetUpperBound(1) + 1; aCol++)
                {
                    newValues[aRow - lenghtBlock, aCol] = values[aRow, aCol];
                }
            }
            return newValues;
        }

        public void ArrayLabelInsertIndentation()
        {
            // Adiciona indentacao em labels quando em modo drill
            for (int aRow = this.Values.GetLowerBound(0); aRow < this.Values.GetUpperBound(0) + 1; aRow++)
            {
                // Every call adds another prefix, so running it twice on the same Values doubles
                // the indentation; Rows and Cols must have at least as many entries as Values has
                // rows and columns.
                for (int aCol = this.Values.GetLowerBound(1); aCol < this.Values.GetUpperBound(1) + 1; aCol++)
                {
                    if (this.Cols[aCol] is LabelSpreadColDescription &&
                        this.Rows[aRow] is DrillSpreadRowDescription)
                    {
                        string newLabel = string.Empty;
                        // Five spaces per drill level of the row; a level of 2 gives ten spaces.
                        for (int i = 0; i < ((DrillSpreadRowDescription)this.Rows[aRow]).DrillLevel; i++)
                        {
                            newLabel += "     ";
                        }
                        this.Values[aRow, aCol] = newLabel + this.Values[aRow, aCol];
                    }
                }
            }
        }

        /// <summary>
        /// Indents one column of a block of rows by one level deeper than the row at rowIndex and
        /// stores that level in DrillLevel as a side effect. The cells of values are rewritten in
        /// place and the same array is returned.
        /// </summary>
        public object[,] ArrayLabelInsertIndentation(object[,] values, int labelColumnIndex, int rowIndex)
        {
            // A non-drill row counts as level 0, so its block gets level 1; a drill row at level 2
            // gives level 3.
            if (!(this.Rows[rowIndex] is DrillSpreadRowDescription))
            {
                this.DrillLevel = 1;
            }
            else
            {
                this.DrillLevel = ((DrillSpreadRowDescription)this.Rows[rowIndex]).DrillLevel + 1;
            }

            string resultString = string.Empty;
            string indentation = string.Empty;

            for (int i = 0; i < this.DrillLevel; i++)
            {
                indentation += "     ";
            }

            // Example: at level 3 a cell holding North becomes an apostrophe, fifteen spaces and
            // North; a null cell becomes the apostrophe followed by the spaces alone.
            for (int aRow = 0; aRow < values.GetUpperBound(0) + 1; aRow++)
            {
                resultString = indentation + values[aRow, labelColumnIndex];
                values[aRow, labelColumnIndex] = "'" + resultString;
            }

            return values;
        }

        /// <summary>
        /// Backing fields for the DataMember properties; m_rows and m_cols stay null until their
        /// getters first run.
        /// </summary>
        private GuidLayout m_layout;
        private List<SpreadRowDescription> m_rows;
        private List<SpreadColDescription> m_cols;
        private object[,] m_values;
        private object[,] m_originalValues;
        private int m_drillLevel;

        /// <summary>
        /// Rewrites cells in place and returns the same array; a null array is returned unchanged.
        /// </summary>
        public static object[,] RemoveArrayNullAndBLOBElements(object[,] values)
        {
            if (values == null)
            {
                return values;
            }
            for (int aRow = values.GetLowerBound(0); aRow < values.GetUpperBound(0) + 1; aRow++)
            {
                for (int aCol = values.GetLowerBound(1); aCol < values.GetUpperBound(1) + 1; aCol++)
                {
                    // Null cells and cells holding a List of BLOBType become string.Empty.
                    if (values[aRow, aCol] == null || values[aRow, aCol] is List<BLOBType>)
                    {
                        values[aRow, aCol] = string.Empty;
                    }
                    // BoardIntervalTime cells are replaced by their ToString text, so after this
                    // loop none of these three kinds of value is left.
                    if (values[aRow, aCol] != null && values[aRow, aCol] is BoardIntervalTime)
                    {
                        values[aRow, aCol] = values[aRow, aCol].ToString();
                    }
                }
            }
            return values;
        }
    }
}
