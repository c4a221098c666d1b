namespace BoardSharedStructures.Security
{
    /// <summary>
    /// Access of a database profile to its database.
    /// </summary>
    public enum DatabaseAccessMode
    {
        ReadWrite
    }

    /// <summary>
    /// Access of a database profile to a cube; Exclude hides the cube.
    /// </summary>
    public enum CubeAccessMode
    {
        ReadWrite,
        Exclude
    }
}
