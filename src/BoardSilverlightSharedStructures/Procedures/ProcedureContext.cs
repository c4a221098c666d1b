using System.Collections.Generic;
using BoardSharedStructures;
using BoardUtilities;

namespace Procedures
{
    using System;
    using System.ComponentModel;

    /// <summary>
    /// The state of a running procedure: the procedure, who runs it, its call stack and its filters.
    /// It is stored as XAML when the procedure is frozen or checkpointed.
    /// </summary>
    [Serializable]
    public class ProcedureContext
    {
        private Guid m_ContextGuid = Guid.NewGuid();
        private ProcedureContextStack m_CallStack;
        private Dictionary<string, string> m_DataDictionaryVersions;
        private ClientFilters m_Filters;

        public Procedure Procedure { get; set; }

        public Guid ContextGuid
        {
            get { return m_ContextGuid; }
            set { m_ContextGuid = value; }
        }

        public string User { get; set; }

        public Guid SessionID { get; set; }

        public ProcedureContextStack CallStack
        {
            get { return m_CallStack ?? (m_CallStack = new ProcedureContextStack()); }
            set { m_CallStack = value; }
        }

        public ProcedureExecutionSide ProcedureExecutionSide { get; set; }

        public bool CanExecuteSecurityCriticalProcedures { get; set; }

        public Guid LastBreakpointedAction { get; set; }

        public bool DoNotDecrementServerRunningOnExit { get; set; }

        public bool ExecuteImmediatlyOnFreezeAndDeleteIfUserIsDisconnected { get; set; }

        /// <summary>
        /// Database name vs the cache version of the data dictionary the procedure produced for it.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public Dictionary<string, string> DataDictionaryVersions
        {
            get { return m_DataDictionaryVersions ?? (m_DataDictionaryVersions = new Dictionary<string, string>()); }
        }

        /// <summary>
        /// The selections of the procedure; its pages are stored through SerializedPages.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ClientFilters Filters
        {
            get { return m_Filters ?? (m_Filters = new ClientFilters()); }
            set { m_Filters = value; }
        }

        public SelectHashtable SerializedPages { get; set; }

        public ProcedureContext()
        {
        }
    }
}
