using System.Linq;
using Procedures;

namespace BoardSharedStructures.Security
{
    public static class ProcedureAnalyzer
    {
        /// <summary>
        /// A procedure is security critical when one of its actions is (e.g. runs a command or writes files);
        /// only profiles with CanExecuteSecurityCriticalProcedures may save it.
        /// </summary>
        public static bool IsSecurityCritical(Procedure procedure)
        {
            return procedure != null && procedure.Actions.Any(action => action != null && action.SecurityCritical);
        }
    }
}
