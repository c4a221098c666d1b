namespace BoardUtilities
{
    /// <summary>
    /// Enum LayoutStatus
    /// </summary>
    public enum LayoutStatus : byte 
    { 
        /// <summary>
        /// The ok
        /// </summary>
        Ok = 0, 
        
        /// <summary>
        /// The warning
        /// </summary>
        Warning = 1,
        
        /// <summary>
        /// The fixable not ok
        /// </summary>
        FixableNotOk = 2,
        
        /// <summary>
        /// The not ok
        /// </summary>
        NotOk = 3,

        // other names of the same statuses, as the layouts write them
        OK = Ok,
        /// <summary>
        /// Aliases share the base byte value, so ToString on a status may return any alias name.
        /// Compare values, not names.
        /// </summary>
        Okay = Ok,
        Correct = Ok,
        Green = Ok,
        Erase = Ok,
        Yellow = Warning,
        Information = Warning,
        Error = NotOk,
        Red = NotOk,
        Incorrect = NotOk,
        ExecutionError = NotOk,
        ChecksError = NotOk
    }
}
