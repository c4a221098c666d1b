using System.Collections.Generic;

namespace BoardSharedStructures
{
    /// <summary>
    /// Toobox Utility
    /// </summary>
    public interface IToolBoxUtils
    {
        /// <summary>
        /// Load toolbox from DB
        /// </summary>
        ToolBoxGroups LoadToolbox();

        /// <summary>
        /// Loads the customized toolbox
        /// </summary>
        /// <param name="toolboxCustomization">string containing the xml customization</param>
        List<ToolModel> LoadToolModels(string toolboxCustomization);
       
        ///<summary>
        /// Loads the default board toolbox 
        ///</summary>
        ToolBoxGroups LoadDefaultBoardToolbox();

        /// <summary>
        /// Gets the tools in a toolbox
        /// </summary>
        /// <param name="ToolboxGroupName">It may be Main , Excel Add-in , Mobile etc ... </param>
        List<Tool> GetToolboxTools(string ToolboxGroupName);
        /// <summary>
        /// True when the given tool exists only for mobile and in no other toolbox group. It
        /// complements GetToolboxTools, which lists the tools of one named group.
        /// </summary>
        bool ToolExistsOnlyForMobile(Tool tool);
    }
}
