using System;
using BoardSharedStructures;
using BoardSharedStructures.Grouping;

namespace Procedures.Action
{
    public interface IAction
    {
        ProcedureActionResponse Execute(ProcedureContext context);
        Guid ID { get; set; }
        bool SaveContextAfterExecution { get; }
        String Name { get; }
        bool SecurityCritical { get; }
        /// <summary>
        /// Return a boolean specifing that Required mandatory fields can not be cleared
        /// Form the writing for the mandatory fields.
        /// 
        /// When performing Ss/Vt we need this special field to guarantee that the user
        /// inputted values can only be overrided  when performing a fast forwarding procedure
        /// but not when running a normal procedure
        /// </summary>
        bool UnclearableAction { get; }
        /// <summary>
        /// This is a method, not a property, so the side may be computed on each call.
        /// </summary>
        ProcedureExecutionSide GetProcedureExecutionSide();
        bool IsDisabled { get; set; }
        bool IsBreakpointEnabled { get; set; }
    }

    /// <summary>
    /// Exposes a settable completion flag and failure message for a synchronized step.
    /// </summary>
    public interface ISyncronizedAction
    {
        bool OperationCompleted { get; set; }
        String StepFailedMessage { get; set; }
    }

    /// <summary>
    /// Combines item, tree-list row, change notification and IAction, so implementers must provide
    /// all four contracts.
    /// </summary>
    public interface ISimpleAction : IItem, ITreeListViewItem, System.ComponentModel.INotifyPropertyChanged, IAction
    {
        String DatabaseName { get; set; }
        String Detail { get; set; }
        String Comment { get; set; }
        String DelegatedUser { get; set; }

        String RefreshActionDetail(Procedure procedure, DataDictionary dd);
    }

    public interface ITaskRequest 
    {
        void Execute();
    }

    public interface IWebCompatibleAction
    {
        /// <summary>
        /// Takes a context and a wrapper; GetWebWrapper produces a wrapper from a context.
        /// </summary>
        void AfterWebExecution(ProcedureContext context, IActionWebWrapper actionWebWrapper);
        IActionWebWrapper GetWebWrapper(ProcedureContext context);
    }

}
