namespace Board.Reporting.Excel
{
    using System.Collections.Generic;
    using System.IO;

    /// <summary>
    /// A workbook of the Excel host the reports are written into. The Excel add-in hands in the object behind it.
    /// </summary>
    public interface IWorkbook
    {
        /// <summary>
        /// The host application
        /// </summary>
        IApplication Application { get; }

        /// <summary>
        /// The worksheets of the workbook
        /// </summary>
        IWorksheets Worksheets { get; }

        /// <summary>
        /// The named ranges of the workbook
        /// </summary>
        INames Names { get; }

        /// <summary>
        /// Custom document properties, where Board keeps its metadata
        /// </summary>
        ICustomProperties CustomDocumentProperties { get; }

        /// <summary>
        /// Saves the workbook and returns its content
        /// </summary>
        Stream Save();
    }

    /// <summary>
    /// The Excel host application
    /// </summary>
    public interface IApplication
    {
        bool ScreenUpdating { get; set; }
    }

    /// <summary>
    /// The worksheets of a workbook
    /// </summary>
    public interface IWorksheets : IEnumerable<IWorksheet>
    {
        /// <summary>
        /// Worksheet by its (1-based) position
        /// </summary>
        IWorksheet this[int index] { get; }

        /// <summary>
        /// Worksheet by its name
        /// </summary>
        IWorksheet this[string name] { get; }

        int Count { get; }

        /// <summary>
        /// Names the worksheet at the given (1-based) position, adding it when the workbook has fewer worksheets
        /// </summary>
        void AddOrUpdate(int index, string name);
    }

    /// <summary>
    /// The named ranges of a workbook
    /// </summary>
    public interface INames : IEnumerable<IName>
    {
        void Add(string name, IRange range);
    }

    /// <summary>
    /// A named range
    /// </summary>
    public interface IName
    {
        string Name { get; }

        void Delete();
    }

    /// <summary>
    /// Named values kept in a workbook or worksheet, stored as strings
    /// </summary>
    public interface ICustomProperties
    {
        bool Contains(string key);

        /// <summary>
        /// Stores value under key, converted to text by serialize
        /// </summary>
        void Set<T>(string key, T value, System.Func<T, string> serialize);

        /// <summary>
        /// Reads the value under key, converted back from its text by deserialize
        /// </summary>
        T Get<T>(string key, System.Func<string, object> deserialize);
    }
}
