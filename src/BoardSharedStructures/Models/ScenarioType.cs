namespace BoardSharedStructures
{
    /// <summary>
    /// The type of a scenario
    /// </summary>
    public enum ScenarioType
    {
    }
}
