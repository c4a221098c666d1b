namespace Procedures
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// The procedure runners alive in this process.
    /// </summary>
    public class ProcedureRunnersContext
    {
        private readonly Dictionary<Guid, ServerProcedureRunner> m_ServerSideProcedureRunners = new Dictionary<Guid, ServerProcedureRunner>();

        /// <summary>
        /// The server runners, by context guid.
        /// </summary>
        public Dictionary<Guid, ServerProcedureRunner> ServerSideProcedureRunners
        {
            get { return m_ServerSideProcedureRunners; }
        }
    }
}
