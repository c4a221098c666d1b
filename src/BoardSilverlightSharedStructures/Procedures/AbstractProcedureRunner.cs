using Procedures.Action;

namespace Procedures
{
    /// <summary>
    /// Common part of the procedure runners: the context and the walk of the call stack.
    /// </summary>
    public abstract class AbstractProcedureRunner
    {
        private ProcedureContext m_Context;

        public ProcedureContext Context
        {
            get { return m_Context ?? (m_Context = new ProcedureContext()); }
            set { m_Context = value; }
        }

        public bool IsInitialized { get; protected set; }

        public abstract void Run();

        /// <summary>
        /// Takes the action on top of the call stack and leaves in its place the step that follows it in the procedure,
        /// unless that step already stands under it (an action that could not run yet was pushed back on it).
        /// Returns null when the action is disabled (it is skipped).
        /// </summary>
        public IAction GetNextActionOnTheStack()
        {
            IAction action = Context.CallStack.Peek();
            Context.CallStack.Pop();
            if (action == null)
            {
                return null;
            }

            if (Context.Procedure != null)
            {
                var actions = Context.Procedure.AdvancedObservableDataModel.ObservableDataModel;
                int row = Context.Procedure.GetRowPosition(action);
                IAction below = Context.CallStack.Peek();
                if (row > 0 && row < actions.Count && (below == null || below.ID != actions[row].ID))
                {
                    Context.CallStack.Push(actions[row]);
                }
            }

            return action.IsDisabled ? null : action;
        }

        /// <summary>
        /// Handles what the action answered; the action it names to run next goes on top of the call stack.
        /// </summary>
        protected abstract void ProcessActionResponse(IAction action, ProcedureActionResponse response);
    }
}
