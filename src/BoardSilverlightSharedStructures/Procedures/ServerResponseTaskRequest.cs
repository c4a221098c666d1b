using BoardSharedStructures;
using Procedures.Action;

namespace Procedures
{
    /// <summary>
    /// Processes on the server the response an action gave: a new data dictionary is kept by the runner,
    /// which tells the user to reload it when the procedure ends.
    /// </summary>
    public class ServerResponseTaskRequest : ITaskRequest
    {
        private readonly ServerProcedureRunner m_Runner;
        private readonly ProcedureContext m_Context;
        private readonly string m_DatabaseName;
        private readonly ServerResponse m_Response;

        public ServerResponseTaskRequest(ServerProcedureRunner runner, ProcedureContext context, string databaseName, ServerResponse response)
        {
            m_Runner = runner;
            m_Context = context;
            m_DatabaseName = databaseName;
            m_Response = response;
        }

        public void Execute()
        {
            if (m_Response.DD != null && !string.IsNullOrEmpty(m_DatabaseName))
            {
                m_Runner.DataDictionaries[m_DatabaseName] = m_Response.DD;
                m_Context.DataDictionaryVersions[m_DatabaseName] = m_Response.DD.CacheVersion;
            }
        }
    }
}
