namespace BoardSharedStructures.FastTrack
{
    /// <summary>
    /// Role of a query field in the Board database being built
    /// </summary>
    public enum FieldType
    {
        Ignore,
        Date,
        Measure,
        Code,
        Desc
    }

    /// <summary>
    /// Mode of a query field
    /// </summary>
    public enum FieldMode
    {
        Default
    }

    /// <summary>
    /// How the cube of a query is read: stored in Board (MOLAP) or read from the source (ROLAP)
    /// </summary>
    public enum CubeModeEnum
    {
        MOLAP,
        ROLAP
    }
}
