namespace BoardUtilities
{
    using System.ComponentModel;

    /// <summary>
    /// Enum SavingPolicyEnum
    /// </summary>
    public enum SavingPolicyEnum
    {
        /// <summary>
        /// The on server response
        /// </summary>
        [Description("On server response")]
        OnServerResponse, 
        
        /// <summary>
        /// The on server close
        /// </summary>
        [Description("On server close")]
        OnServerClose, 
        
        /// <summary>
        /// The every fixed number changes
        /// </summary>
        [Description("Every fixed number of changes")]
        EveryFixedNumberChanges, 
        
        /// <summary>
        /// The immediately
        /// </summary>
        [Description("Immediately")]
        Immediately, 
        
        /// <summary>
        /// The never
        /// </summary>
        [Description("Never")]
        Never
    }
}
