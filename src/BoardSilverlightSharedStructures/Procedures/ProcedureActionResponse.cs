using BoardSharedStructures;
using Procedures.Action;

namespace Procedures
{
    /// <summary>
    /// What an action gives back: the server response to process and the action to run next, if any.
    /// </summary>
    public class ProcedureActionResponse
    {
        public ServerResponse ServerResponse { get; set; }

        /// <summary>
        /// Null when no action follows this one.
        /// </summary>
        public IAction NextAction { get; set; }
    }
}
