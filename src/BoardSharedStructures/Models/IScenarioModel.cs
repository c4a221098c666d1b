using System.ComponentModel;

namespace BoardSharedStructures
{
    /// <summary>
    /// Scenario data shared by models: the type and the user-entered notes.
    /// </summary>
    public interface IScenarioModel
    {
        /// <summary>
        /// The scenario type
        /// </summary>
        ScenarioType ScenarioType { get; set; }

        /// <summary>
        /// Description/notes entered by the user
        /// </summary>
        string Notes { get; set; }
    }
}
