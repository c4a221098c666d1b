namespace BoardSharedStructures
{
    /// <summary>
    /// Variance mode of a cube (None: the cube itself)
    /// </summary>
    public enum VarianceModeEnum
    {
        None
    }
}
