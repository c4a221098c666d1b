namespace BoardSharedStructures
{
    /// <summary>
    /// Mode of a row formatter
    /// </summary>
    public enum RowFormatterMode
    {
    }
}
