namespace BoardSharedStructures.BoardBaseClasses
{
    /// <summary>
    /// Gives the data dictionary of a database.
    /// </summary>
    public interface IDataDictionaryRepository
    {
        DataDictionary GetDataDictionary(string db);
    }
}
