namespace BoardSharedStructures
{
    /// <summary>
    /// A cube of the data dictionary.
    /// </summary>
    public interface ICube
    {
    }
}
