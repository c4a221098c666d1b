/*
 * Models one grid cell's value and display state: the raw value, its formatted text, colors,
 * symbols, font, lock flags and position. Raw values enter through SetOriginalValue,
 * SetUnformattedValue or the FormattedValue setter, and each of these passes through the static
 * FormatNumericCell, which uses the column attribute, decimal digits, zero hiding and the
 * negative-parentheses flag. Most setters raise PropertyChanged so bound views refresh. A few
 * subclasses add row or element data, and BLOBPointer marks a file-backed value.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Media;
using System.Windows;
using BoardUtilities;

namespace BoardSharedStructures
{
    public class BoardDataViewValue : BoardAbstractValue, IBoardDataViewValue
    {
        /// <summary>
        /// Backing store for UnformattedValue; SetOriginalValue, SetUnformattedValue and the
        /// FormattedValue setter all overwrite it.
        /// </summary>
        object m_CurrentUnformattedValue;
        public BoardDataViewValue()
        {
            this.Dirty = false;
        }

        /// <summary>
        /// Brushes and the other display settings are compared with ==, together with the column
        /// position, before rows are checked.
        /// </summary>
        public override bool Equals(object obj)
        {
            BoardDataViewValue compare = obj as BoardDataViewValue;

            if (compare != null && compare.FormattedValue == this.FormattedValue && compare.BackColor == this.BackColor && compare.ForeColor == this.ForeColor &&
                compare.BottomBorderColor == this.BottomBorderColor && compare.RightBorderColor == this.RightBorderColor && compare.TextAlignment == this.TextAlignment &&
                compare.TextWrapping == this.TextWrapping && compare.PostSymbol == this.PostSymbol && compare.PreSymbol == this.PreSymbol && compare.ColumnPosition == this.ColumnPosition)
            {
                // Rows count as matching when either the positions are equal or the row attributes
                // are, so two cells in different rows that share a row attribute compare equal.
                if (this.RowPosition == compare.RowPosition || this.RowAttribute == compare.RowAttribute)
                    return true;
            }

            return false;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Returns false for null, for a value whose text is empty, for an empty BLOB list, or for
        /// a BLOBPointer with no Uri or with no file at its local path; any other value counts as
        /// valid.
        /// </summary>
        public bool HasValidValue()
        {
            //BLOB Objects
            if (this.UnformattedValue == null)
                return false;

            if (this.UnformattedValue.ToString() == string.Empty)
                return false;

            List<BLOBType> list = UnformattedValue as List<BLOBType>;
            if (list != null)
            {
                if (list.Count == 0)
                    return false;
            }
            else
            {
                BLOBPointer ptr = UnformattedValue as BLOBPointer;
                if (ptr != null)
                {
                    if (ptr.Uri == null || !File.Exists(ptr.Uri.LocalPath))
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Sets both the original and the current raw value, then rebuilds the formatted text; a
        /// column without an attribute gets plain ToString output.
        /// </summary>
        public void SetOriginalValue(bool hideZeros, object value)
        {
            m_OriginalValue = value;
            this.m_CurrentUnformattedValue = value;
            m_formattedValue = BoardSharedStructures.BoardDataViewValue.FormatNumericCell(ColumnAttribute, value, DecDigits, hideZeros, FormatNegativeNumbersWithParentheses);
            OnPropertyChanged("FormattedValue");
        }

        public object UnformattedValue
        {
            get
            {
                return this.m_CurrentUnformattedValue;
            }
            set { this.m_CurrentUnformattedValue = value; }
        }

        /// <summary>
        /// With a null block nothing is stored, but the FormattedValue change is still raised; zero
        /// hiding comes from the block.
        /// </summary>
        public void SetUnformattedValue(Block b, object value)
        {
            if (b != null)
            {
                this.m_CurrentUnformattedValue = value;
                m_formattedValue = BoardSharedStructures.BoardDataViewValue.FormatNumericCell(ColumnAttribute, value, DecDigits, b.HideZeros, FormatNegativeNumbersWithParentheses);
            }
            OnPropertyChanged("FormattedValue");
        }

        public override string FormattedValue
        {
            get
            {
                return this.m_formattedValue;
            }
            // The display text also replaces the raw value, so after this setter UnformattedValue
            // holds a string.
            set
            {
                m_formattedValue = value;
                this.m_CurrentUnformattedValue = value;
                OnPropertyChanged("FormattedValue");
            }
        }


        /// <summary>
        /// The value tooltip 
        /// </summary>
        private object m_ToolTip;
        public object ToolTip { set { m_ToolTip = value; this.OnPropertyChanged("ToolTip"); } get { return m_ToolTip; } }

        private string m_ValidationErrorMessage;
        public string ValidationErrorMessage { set { m_ValidationErrorMessage = value; this.OnPropertyChanged("ValidationErrorMessage"); } get { return m_ValidationErrorMessage; } }


        /// <summary>
        /// Any of the three flags locks the cell, while IsLockedTotal leaves out IsLockedByLayout.
        /// </summary>
        public bool IsLocked { get { return IsLockedByLayout || IsLockedByUser || IsTotalLockedByLayout; } }
        public bool IsLockedTotal { get { return IsLockedByUser || IsTotalLockedByLayout; } }
        public bool IsLockedByLayout
        {
            get;
            set;
        }

        public bool IsTotalLockedByLayout
        {
            get;
            set;
        }

        public bool IsLockedByUser
        {
            get;
            set;
        }

        public bool PreventLockedTotal
        {
            get;
            set;
        }

        /// <summary>
        /// True if the negative numbers in the display were enclosed with parentheses (red font)
        /// </summary>
        public bool FormatNegativeNumbersWithParentheses
        {
            get;
            set;
        }

        /// <summary>
        /// To store the number of decimals for the line - so convert is done pretty speedily in the Control Creation
        /// </summary>
        public int DecDigits
        {
            get;
            set;
        }

        // UI <ComboBox> Explicit syntax - PostSymbol would be the the posted editable value **Display symbol after the numeric value
        private string m_PreSymbol;
        public string PreSymbol { set { m_PreSymbol = value; this.OnPropertyChanged("PreSymbol"); } get { return m_PreSymbol; } }

        private String m_PostSymbol;
        public string PostSymbol { set { m_PostSymbol = value; this.OnPropertyChanged("PostSymbol"); } get { return m_PostSymbol; } }

        private bool m_IsBold;
        public bool IsBold { set { this.m_IsBold = value; this.OnPropertyChanged("IsBold"); } get { return this.m_IsBold; } }


        private bool m_IsItalic;
        public bool IsItalic
        {
            set { m_IsItalic = value; this.OnPropertyChanged("IsItalic"); }
            get { return m_IsItalic; }
        }

        FontFamily m_FontFamily;
        public FontFamily FontFamily
        {
            set { m_FontFamily = value; OnPropertyChanged("FontFamily"); }
            get { return m_FontFamily; }
        }
        double m_FontSize;
        public double FontSize
        {
            set { m_FontSize = value; OnPropertyChanged("FontSize"); }
            get { return m_FontSize; }
        }

        string m_SuggestedValue;
        /// <summary>
        /// The block must not be null, since its HideZeros is read; the result is kept apart and
        /// leaves the formatted and raw values untouched.
        /// </summary>
        public void SetSuggestedValue(Block b, object value)
        {
            m_SuggestedValue = BoardSharedStructures.BoardDataViewValue.FormatNumericCell(ColumnAttribute, value, DecDigits, b.HideZeros, FormatNegativeNumbersWithParentheses);

            OnPropertyChanged("SuggestedValue");
        }
        public string SuggestedValue
        {
            get { return m_SuggestedValue; }
        }

        public IBoardValueOwner Owner { set; get; }
        /// <summary>
        /// Text columns get the edit image and Date columns the calendar image; every other case,
        /// including a missing column attribute, gets the calculator image.
        /// </summary>
        public string ToolImage
        {
            get
            {
                if (ColumnAttribute != null)
                {

                    if (ColumnAttribute.ColumnType == ColumnTypeEnum.Text)
                        return "pack://application:,,,/BoardUILibrary;component/BoardStyles/Common/Images/Edit.png";

                    if (ColumnAttribute.ColumnType == ColumnTypeEnum.Date)
                        return "pack://application:,,,/BoardUILibrary;component/BoardStyles/Common/Images/Calendar.png";
                }
                return "pack://application:,,,/BoardUILibrary;component/BoardStyles/Common/Images/Calculator.png";
            }
        }
        
        public Object PreviousValue { get; set; }

        public int RowPosition { set; get; }
        public int ColumnPosition { set; get; }

        public bool Dirty { get; set; }

        /// <param name="formatNegativeNumbersWithParentheses">True for the display of negative parenthesis - the symbols to display</param>
        public static string FormatNumericCell(SpreadColAttribute attribute, object value, int digits, Boolean hideZeros, bool formatNegativeNumbersWithParentheses)
        {
            if (value != null && attribute != null)
            {
                string svalue = value.ToString();

                if (attribute.ColumnType == ColumnTypeEnum.Number)
                {

                    int oldNegativePattern = 0;
                    System.Globalization.CultureInfo culture = null;

                    // The negative pattern can only be changed on a writable NumberFormat, so a
                    // read-only current culture is cloned and the clone is installed on the
                    // thread; that swap stays in place after the call, and only the pattern is
                    // restored.
                    if (formatNegativeNumbersWithParentheses)
                    {
                        // need a read/write CultureInfo object if we have my changes to it
                        // to affect the .ToString() outcome
                        if (System.Globalization.CultureInfo.CurrentCulture.NumberFormat.IsReadOnly)
                        {
                            culture = (System.Globalization.CultureInfo)System.Globalization.CultureInfo.CurrentCulture.Clone();
                            System.Threading.Thread.CurrentThread.CurrentCulture = culture;
                        }
                        else
                        {
                            culture = System.Globalization.CultureInfo.CurrentCulture;
                        }

                        oldNegativePattern = culture.NumberFormat.NumberNegativePattern;
                        // Pattern 0 wraps negatives in parentheses, so -12.5 with two digits
                        // becomes "(12.50)" instead of "-12.50".
                        culture.NumberFormat.NumberNegativePattern = 0;  // 0 => ($12.1) only?  1-> - $12.1 2-> $-12.1 3-> $12.1- 4-> (12.1$)
                    }

                    double ret;

                    try
                    {
                        // Empty text with zeros shown yields "0"; if the value is itself a cell,
                        // that cell is reset to "0" and the empty text is returned instead.
                        if (!hideZeros && string.IsNullOrEmpty(svalue))
                        {
                            if (value is BoardDataViewValue)
                            {
                                ((BoardDataViewValue)value).SetOriginalValue(false, "0");
                                return svalue;
                            }
                            return "0";
                        }

                        // Zero is blanked only when hideZeros is set; otherwise "N" plus the digit
                        // count applies group separators, so 1234.5 with 2 digits gives 1,234.50
                        // under a culture using commas for groups. Text that does not parse drops
                        // through to the checks below.
                        if (svalue.BoardTryParseNumber(out ret))
                        {
                            if (hideZeros && ret == 0)
                                return string.Empty;
                            else
                                return (ret).ToString("N" + digits);
                        }
                    }
                    finally
                    {
                        if (formatNegativeNumbersWithParentheses)
                        {
                            culture.NumberFormat.NumberNegativePattern = oldNegativePattern;
                        }
                    }
                }

                // Binary cells never show text.
                if (attribute.ColumnType == ColumnTypeEnum.Binary)
                {
                    return String.Empty;
                }
                else if ((attribute.LTVGtype == LTVGenum.Value) || attribute.ColumnType == ColumnTypeEnum.Text || attribute.ColumnType == ColumnTypeEnum.Picture)
                {
                    return (svalue);
                }
                else if (value is DateTime)
                {
                    // DateTime.MinValue marks an empty date and shows as blank.
                    if ((DateTime)value != DateTime.MinValue)
                        return ((DateTime)value).ToShortDateString();
                    else
                        return String.Empty;
                }
                /*try to parse string to date*/
                else if (attribute.ColumnType == ColumnTypeEnum.Date && value is string)
                {
                    DateTime dt;
                    // Date text that cannot be parsed is shown as blank, not as the raw text.
                    if (!System.DateTime.TryParse((string)value, out dt))
                    {
                        return string.Empty;
                    }
                    else
                    {
                        return dt.ToShortDateString();
                    }
                }                   
            }
            // Reached when the value or attribute was null, or when no column rule above matched.
            if (value == null)
                return null;
            
            return value.ToString();
        }

        public string GetFormattedValue()
        {
            return this.FormattedValue;
        }

        /// <summary>
        /// Without a column attribute these getters fall back to Guid.Empty or -1.
        /// </summary>
        public Guid GetBlockID()
        {
            if (ColumnAttribute != null)
                return ColumnAttribute.BlockID;
            else return Guid.Empty;
        }

        public int GetColumnLTVGenum()
        {
            if (ColumnAttribute != null)
                return (int)ColumnAttribute.LTVGtype;
            else return -1;
        }

        public int GetColumnTypeEnum()
        {
            if (ColumnAttribute != null)
                return (int)ColumnAttribute.ColumnType;
            else return -1;
        }

        public int GetRowLTVGenum()
        {
            if (RowAttribute != null)
                return (int)RowAttribute.LTVGtype;
            else return -1;
        }

        public bool HasColumnAttribute()
        {
            return (ColumnAttribute != null);
        }

        public bool IsLTVGValue()
        {
            // Requires both attributes to be present and both of Value type.
            return (RowAttribute != null && RowAttribute.LTVGtype == LTVGenum.Value &&
                    ColumnAttribute != null && ColumnAttribute.LTVGtype == LTVGenum.Value);
        }

        public bool IsLTVGValueOrTotal()
        {
            // True unless either attribute is a Label; a missing attribute does not count as a
            // Label.
            return ((RowAttribute == null || RowAttribute.LTVGtype != LTVGenum.Label)
                && (ColumnAttribute == null || ColumnAttribute.LTVGtype != LTVGenum.Label));
        }
    }

    /// <summary>
    /// Adds the position of the row label linked to this value.
    /// </summary>
    public class GroupByValue : BoardDataViewValue
    {
        public int LabelRowPosition { set; get; }
    }

    /// <summary>
    /// Carries the element and the LTVG type used for row-level formatting.
    /// </summary>
    public class RowFormatterValue : BoardDataViewValue
    {
        public Element Element { set; get; }

        /// <summary>
        /// only onwing a background color and the custom control decides what else
        /// </summary>
        public LTVGenum Type { set; get; }
    }

    /// <summary>
    /// Holds a framework element instead of a text value; it does not share the cell members.
    /// </summary>
    public class SummaryValue : BoardAbstractValue
    {
        public FrameworkElement Summary { set; get; }
    }

    /// <summary>
    /// prototyped for blob
    /// will have to wrap it around the recordset being built
    /// and need to implement a IValue so the values do not care about a generic object
    /// and just use the text etc - the value should only be giving backto our wceGrid the string[] values
    /// </summary>
    public sealed class BLOBPointer
    {
        /// <summary>
        /// HasValidValue treats the pointer as valid only when this Uri's local path exists as a
        /// file.
        /// </summary>
        public Uri Uri { get; set; }

        /// <summary>
        /// Delete on next upload
        /// </summary>
        public bool Delete { get; set; }
    }

    /// <summary>
    /// Adds the entity index for a value entered on a new row.
    /// </summary>
    public class NewRowValue : BoardDataViewValue
    {
        public int EntityIdx { set; get; }
    }
}
