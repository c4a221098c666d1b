using System;
using System.ComponentModel;

namespace Procedures
{

    /// <summary>
    /// Marked serializable, so reordering or inserting members shifts the stored numbers and saved
    /// values would map to other members.
    /// </summary>
    [Serializable]
    public enum ProcedureType
    {
        [Description("Capsule")]
        Capsule,

        [Description("Database")]
        Database,

        [Description("InvalidSelection")]
        InvalidSelection
    }

    /// <summary>
    /// A C/S procedure can be released standard on both C and S; 
    /// can be released special on S but not on C; 
    /// it could be executable only on S
    /// </summary>
    public enum ProcedureExecutionSide
    {
        SERVERSIDE,
        CLIENTSIDE,
        BOTH
    }

    /// <summary>
    /// Stores Procedure Behaviours.
    /// AbortIfFails: Silently aborts procedure if an error occours
    /// MustExceute: Retries procedure until it is accomplished.
    /// CanExecute: Asks users if retrying, rescuing or aborting procedure. 
    /// </summary>
    public enum ProcedureBehaviours : byte
    {
        /// <summary>
        /// The type is byte-backed and CanExecute is value 0, so an unset field reads as
        /// CanExecute.
        /// </summary>
        [Description("Can be resumed or aborted")]
        CanExecute,
        [Description("Silently abort if stopped")]
        AbortIfFails,
        [Description("Must be executed until the end")]
        MustExecute
    }

    public interface IAngryBoardServerService
    {
        /// <summary>
        /// The whole context arrives as one serialized string.
        /// </summary>
        void RunFrozenProcedure(string serializeProcedureContextToString);
        void ReportFailedProcedure(Guid contextID, string name, string lastedit, string lastaction, string comment);
        void UpdateCheckpointProcedure(string p);
        void DeleteCheckpointProcedure(Guid guid);

    }
}
