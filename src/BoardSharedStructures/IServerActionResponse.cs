namespace BoardSharedStructures
{
    /// <summary>
    /// Marks what the server sends back for an action.
    /// </summary>
    public interface IServerActionResponse
    {
    }
}
