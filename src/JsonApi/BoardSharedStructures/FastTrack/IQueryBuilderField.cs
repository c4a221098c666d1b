namespace BoardSharedStructures.DBManagement
{
    /// <summary>
    /// Type of a field read by a data reader
    /// </summary>
    public enum DBManagerDataReaderFieldTypeEnum
    {
        CODE,
        DATE,
        CUBE,
        DESC
    }

    /// <summary>
    /// A field that the query builder turns into SQL
    /// </summary>
    public interface IQueryBuilderField
    {
        DBManagerDataReaderFieldTypeEnum Type { get; }
        bool FlagSum { get; }
        int SqlSize { get; }
        string SqlExpB { get; }
        string SqlLib { get; }
        string SqlTable { get; }
        int SqlType { get; }
        string SqlField { get; }
    }
}
