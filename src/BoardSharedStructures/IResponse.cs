namespace BoardSharedStructures
{
    /// <summary>
    /// Marks a response.
    /// </summary>
    public interface IResponse
    {
    }
}
