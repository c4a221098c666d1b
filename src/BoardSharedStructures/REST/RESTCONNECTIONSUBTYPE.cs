namespace BoardSharedStructures
{
    /// <summary>
    /// Kind of REST-styled source a connection points at (REST and Yahoo connections)
    /// </summary>
    public enum RESTCONNECTIONSUBTYPE
    {
    }
}
