namespace BoardSharedStructures
{
    /// <summary>
    /// The toolbox's groups of tools, as loaded by IToolBoxUtils.
    /// </summary>
    public class ToolBoxGroups
    {
    }

    /// <summary>
    /// A tool model of a toolbox customization, as loaded by IToolBoxUtils.
    /// </summary>
    public class ToolModel
    {
    }

    /// <summary>
    /// A tool of a toolbox group.
    /// </summary>
    public class Tool
    {
    }
}
