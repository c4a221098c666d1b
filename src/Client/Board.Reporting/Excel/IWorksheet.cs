namespace Board.Reporting.Excel
{
    /// <summary>
    /// A worksheet of the Excel host. The Excel add-in hands in the object behind it.
    /// </summary>
    public interface IWorksheet
    {
        string Name { get; }

        /// <summary>
        /// The used range of the worksheet
        /// </summary>
        IRange Range { get; }

        /// <summary>
        /// All cells of the worksheet
        /// </summary>
        IRange Cells { get; }

        /// <summary>
        /// The cell at the given (1-based) row and column
        /// </summary>
        IRange GetCell(int row, int col);

        /// <summary>
        /// Custom properties of the worksheet, where Board keeps its metadata
        /// </summary>
        ICustomProperties CustomProperties { get; }

        void Delete();
    }
}
