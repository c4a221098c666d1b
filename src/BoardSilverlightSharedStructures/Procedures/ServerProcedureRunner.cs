/*
 * Runs a procedure on the server. Run takes actions from the context call stack, executes them,
 * and pushes any follow-up action they return, until the stack is empty. While running, the runner
 * is listed under its context GUID in a shared table, with a static lock around the add and
 * remove. ExitProcedure runs from the finally block on every path, including early returns and
 * exceptions. It sends stop and data-dictionary messages, deletes the checkpoint unless the
 * behaviour is AbortIfFails, and unregisters the runner. Checkpoints are saved before the first
 * action and then at most once every ten seconds.
 */
using System;
using BoardSharedStructures;
using System.Collections.Generic;
using Action = Procedures.Action;

namespace Procedures
{
    public class ServerProcedureRunner : AbstractProcedureRunner
    {
        /// <summary>
        /// Created on first use. On exit, each key name leads to one NewDataDictionaryMessage.
        /// </summary>
        private Dictionary<string, BoardSharedStructures.DataDictionary> m_DataDictionaries;

         public Dictionary<string, BoardSharedStructures.DataDictionary> DataDictionaries
         {
             get { return m_DataDictionaries??(m_DataDictionaries=new Dictionary<string, BoardSharedStructures.DataDictionary>()); }
             set { m_DataDictionaries = value; }
         }

        /// <summary>
        /// Static, so every runner instance uses the same lock around the shared
        /// ServerSideProcedureRunners table.
        /// </summary>
        private static readonly object lock2 = new object();

        public ServerProcedureRunner(Procedure procedure)
        {
            // Only stores the procedure in the inherited context. Run does all the remaining work.
            Context.Procedure = procedure;            
        }

        /// <summary>
        /// you can't break if it's a client side procedure or it has a logged user that is not the current user
        /// </summary>
        private static bool CanExecuteNextStep(Action.IAction action, string currentUser)
        {

            // Returns false for client-side actions. It also returns false for simple actions
            // whose DelegatedUser is set and differs from currentUser. For example, DelegatedUser
            // "u1" with currentUser "u2" gives false, while an empty DelegatedUser gives true.
            if (action.GetProcedureExecutionSide() == ProcedureExecutionSide.CLIENTSIDE)
            {
                return false;
            }

            var delegatedAction = action as Action.ISimpleAction;

            if (delegatedAction != null && !string.IsNullOrEmpty(delegatedAction.DelegatedUser) && delegatedAction.DelegatedUser != currentUser)
            {
                return false;
            }

            return true;
        }

        #region Logging
        public bool logEvents { get; set; }

        private void LogProcedureStep(ProcedureContext ctx, Action.IAction action, TimeSpan elapsed, string message)
        {
            // When logEvents is false, nothing is written.
            if (!logEvents)
                return;
            string content = string.Empty;
            string detail = "N/A";

            try
            {
                // Reads a Detail property by reflection. If the property is missing, its value is
                // null or the action is null, the exception is swallowed and detail stays "N/A".
                detail = action.GetType().GetProperty("Detail").GetValue(action).ToString();
            }
            catch { }

            // The action is null when a failure happens before any action was taken.
            string actionName = action != null ? action.Name : string.Empty;

            // Builds one tab-separated line: procedure description, context GUID, action name,
            // detail, user, current time, elapsed time and message.
            content = ctx.Procedure.Description + "\t" + ctx.ContextGuid + "\t" + actionName + "\t" + detail + "\t" + ctx.User + "\t" + DateTime.Now + "\t" + elapsed.ToString() + "\t" + message;

            BoardUtilities.BoardAsyncLogger.Log(BoardSharedStructures.ServerSettings.Default.BoardPath + @"Board\DataSet\Log\ProcedureExecution.log", content, false);
        }
        #endregion

        public override void Run()
        {
            Action.IAction actionOnBld = null;
            System.Diagnostics.Stopwatch ProcedureExecutionTime = null;
            try
            {
                
                // The side is set before registering, so the registered runner already reports
                // server-side execution.
                Context.ProcedureExecutionSide = ProcedureExecutionSide.SERVERSIDE;
                lock (lock2)
                {
                    BoardBaseClasses.BoardContext.Current.ProcedureRunnersContext.ServerSideProcedureRunners.Add(Context.ContextGuid, this);    
                }

                BoardBaseClasses.BoardContext.Current.NotifyProcedureRunners();
                

                // A fresh run starts from the first element of the procedure's data model. A call
                // stack that already holds frames is continued from its top.
                if (Context.CallStack.Count == 0)
                {
                    Context.CallStack.Push(Context.Procedure.AdvancedObservableDataModel.ObservableDataModel[0]);
                }

                // Saves a checkpoint before the first action unless the behaviour is AbortIfFails.
                // ExitProcedure skips the deletion under the same condition.
                if (Context.Procedure.ProcedureBehaviour != ProcedureBehaviours.AbortIfFails)
                {
                    BoardProcedureRunner.BoardProcedureRunner.UpdateServerCheckpoint(Context,Context.User);
                }

                DateTime lastCheckpointTime = DateTime.Now;

                IsInitialized = true;

                while (Context.CallStack.Count > 0)
                {
                    // Cleared each pass, so a failure before Execute logs an elapsed time of zero.
                    ProcedureExecutionTime = null;
                    actionOnBld = GetNextActionOnTheStack();

                    // A null action does nothing, and the loop tests the stack count again.
                    if (actionOnBld != null)
                    {
                        // A security-critical action that the context may not run fails the
                        // procedure and ends Run. The finally block still calls ExitProcedure.
                        if (actionOnBld.SecurityCritical && !Context.CanExecuteSecurityCriticalProcedures)
                        {
                            const string securityViolationMessage = "The selected user can't execute a security critical action.";
                            BoardProcedureRunner.BoardProcedureRunner.ProcessFailedProcedure(Context.ContextGuid, Context.Procedure.Description, Context.User, System.DateTime.Now.ToString(), Context.Procedure.GetRowPosition(actionOnBld) + ". " + actionOnBld.Name, securityViolationMessage);
                            LogProcedureStep(Context, actionOnBld, System.TimeSpan.Zero, securityViolationMessage);
                            return;
                        }

                        if (!CanExecuteNextStep(actionOnBld, Context.User))
                        {
                            // The breakpoint ID is recorded first. The action is then pushed back,
                            // so the stack keeps it after this runner returns and the procedure is
                            // frozen for the delegated user or an empty string.
                            if (actionOnBld.IsBreakpointEnabled) Context.LastBreakpointedAction = actionOnBld.ID;
                            Context.CallStack.Push(actionOnBld);

                            var simpleAction = actionOnBld as Action.ISimpleAction;
                            BoardProcedureRunner.BoardProcedureRunner.FreezeInteractiveProcedure(Context,
                                                                                                 simpleAction != null
                                                                                                     ? simpleAction.DelegatedUser
                                                                                                     : string.Empty);
                            return;
                        }

                        // Times only the Execute call, not the checks before it.
                        ProcedureExecutionTime = System.Diagnostics.Stopwatch.StartNew();

                        ProcedureActionResponse responseFromAction = actionOnBld.Execute(Context);

                        ProcedureExecutionTime.Stop();

                        LogProcedureStep(Context, actionOnBld, ProcedureExecutionTime.Elapsed, "Action successfully executed");

                        // The response is handled after logging. Its next action is pushed here,
                        // so the loop picks it up.
                        ProcessActionResponse(actionOnBld, responseFromAction);

                        //Actions that needs to save call stack after execution
                        if (actionOnBld.SaveContextAfterExecution && Context.Procedure.ProcedureBehaviour != ProcedureBehaviours.AbortIfFails)
                        {
                            // For example, if qualifying actions finish 3, 8 and 12 seconds after
                            // the last checkpoint, only the one at 12 seconds saves a checkpoint
                            // and restarts the timer.
                            if ((System.DateTime.Now - lastCheckpointTime).TotalSeconds > 10)
                            {
                                BoardProcedureRunner.BoardProcedureRunner.UpdateServerCheckpoint(Context, Context.User);
                                lastCheckpointTime = DateTime.Now;
                            }
                        }
                    }
                }
          
            }
            catch (Exception ex)
            {                
                // If the stopwatch was started but Execute threw, it was never stopped, so Elapsed
                // is read while it still runs.
                LogProcedureStep(Context, actionOnBld, ProcedureExecutionTime == null ? System.TimeSpan.Zero : ProcedureExecutionTime.Elapsed, "Action failed to execute: "+ex.Message);
                BoardClientException exs = ExceptionManagement.PackServerException(ex, null);
                // An action is described as its row position followed by its name, for example "4.
                // Name". It is left empty when no action was taken.
                string actionDescription = actionOnBld != null ? Context.Procedure.GetRowPosition(actionOnBld) + ". " + actionOnBld.Name : string.Empty;
                BoardProcedureRunner.BoardProcedureRunner.ProcessFailedProcedure(Context.ContextGuid,Context.Procedure.Description,Context.User,System.DateTime.Now.ToString(),actionDescription,exs.Message);
            }
            finally
            {
                // Runs after success, after an early return and after a handled exception.
                ExitProcedure(Context.DoNotDecrementServerRunningOnExit);
            }
        }

        protected override void ProcessActionResponse(Action.IAction action, ProcedureActionResponse response)
        {
            //First process the Task request
            if (response.ServerResponse != null)
            {
                // The server task runs first and needs the action to be an ISimpleAction, because
                // its DatabaseName is passed to the task.
                var task = new ServerResponseTaskRequest(this,Context,((Action.ISimpleAction) action).DatabaseName,response.ServerResponse);
                task.Execute();
            }
            //Execute the Action response
            if (response.NextAction != null)
            {
                // The next action is pushed after the server task has finished.
                Context.CallStack.Push(response.NextAction);
            }
        }
        protected void ExitProcedure(bool doNotDecrementServerRunningOnExit)
        {
            // The stop message is sent unless the context asks that the running count not be
            // decremented.
            if (!doNotDecrementServerRunningOnExit)
            {
                var message = new CurrentProcedureStoppedMessage(Context.SessionID)
                {
                    Guid = Context.ContextGuid
                };
                BoardMailboxManager.LeaveMessage(message, Context.User);
            }

            // Each failed message is swallowed, so the remaining dictionaries still get their
            // messages and the cleanup below still runs.
            foreach (var dataDictionaryName in DataDictionaries.Keys)
            {
                try
                {
                    BoardMailboxManager.LeaveMessage(new NewDataDictionaryMessage(dataDictionaryName,
                                                                              Context.SessionID),Context.User);
                }
                catch
                {
                    
                }
            }

            //if we execute until the end, then we will delete the checkpoint
            if (Context.Procedure.ProcedureBehaviour != ProcedureBehaviours.AbortIfFails)
            {
                BoardProcedureRunner.BoardProcedureRunner.DeleteServerCheckpoint(Context.ContextGuid.ToString());
            }

            // Takes the same lock used for registration before removing this runner from the
            // shared table. Other runners are then notified.
            lock (lock2)
            {
                BoardBaseClasses.BoardContext.Current.ProcedureRunnersContext.ServerSideProcedureRunners.Remove(Context.ContextGuid);
            }
            BoardBaseClasses.BoardContext.Current.NotifyProcedureRunners();

        }
    }
}
