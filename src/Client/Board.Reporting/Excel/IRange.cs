namespace Board.Reporting.Excel
{
    using System.Drawing;

    /// <summary>
    /// A range of cells of the Excel host. The Excel add-in hands in the object behind it.
    /// </summary>
    public interface IRange
    {
        IApplication Application { get; }

        IWorksheet Worksheet { get; }

        /// <summary>
        /// The cells of the range
        /// </summary>
        IRange Cells { get; }

        /// <summary>
        /// The range itself, to take sub-ranges of it
        /// </summary>
        IRange Range { get; }

        /// <summary>
        /// The range from the start cell to the end cell
        /// </summary>
        IRange this[IRange start, IRange end] { get; }

        /// <summary>
        /// The cell at the given (1-based) row and column of the range
        /// </summary>
        IRange GetCell(int row, int col);

        /// <summary>
        /// The rows of the range
        /// </summary>
        IRange Rows { get; }

        int Count { get; }

        /// <summary>
        /// Value of the cell, or the values (object[,]) of the range
        /// </summary>
        object Value { get; set; }

        /// <summary>
        /// The values (object[,]) of the range
        /// </summary>
        object GetValue();

        void Clear();

        void ClearFormats();

        IValidation Validation { get; }

        IInterior Interior { get; }

        IFont Font { get; }

        IBorders Borders { get; }

        string NumberFormat { get; set; }

        bool WrapText { get; set; }

        HorizontalAlignment HorizontalAlignment { get; set; }

        IFormatConditionCollection FormatConditions { get; }

        bool Locked { get; set; }

        void Autofit(bool columns, bool rows);
    }

    public interface IValidation
    {
        void Delete();
    }

    public interface IInterior
    {
        Color Color { get; set; }
    }

    public interface IFont
    {
        Color Color { get; set; }

        double Size { get; set; }

        bool Bold { get; set; }

        bool Italic { get; set; }

        string Name { get; set; }
    }

    /// <summary>
    /// The borders of a range: all of them, or one by its index
    /// </summary>
    public interface IBorders
    {
        IBorder this[BorderIndex index] { get; }

        BorderStyle LineStyle { get; set; }

        Color Color { get; set; }
    }

    public interface IBorder
    {
        BorderStyle LineStyle { get; set; }

        Color Color { get; set; }

        double WeightDouble { get; set; }
    }
}
