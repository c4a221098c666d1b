using System;
using System.IO;
using System.Text;
using System.Xml;
using BoardCapsuleManager;
using BoardSharedStructures;
using BoardSharedStructures.Security;
using BoardUtilities;
using BoardUtilities.Globalization;
using Procedures;
using BoardSilverlightSharedStructures;

namespace BoardProcedureRunner
{
    /// <summary>
    /// Contains several utility methods hard to be put in a class.
    /// </summary>
    public static class BoardProcedureRunner
    {
        /// <summary>
        /// Every Zipper call here reads and then saves a whole archive. This lock keeps two threads
        /// of this process from overwriting each other's changes. It does not guard against other
        /// processes.
        /// </summary>
        private static readonly object myLock = new object();

        /// <summary>
        /// Deletes the specified local checkpoint on the disk.
        /// </summary>
        public static void DeleteFrozenProcedure(Guid procedureContextId, string username)
        {
            lock (myLock)
            {
                try
                {
                    // The entry name is the context GUID plus ".bpr", matching
                    // FreezeInteractiveProcedure. Failures, including a missing entry, are
                    // ignored.
                    Zipper.DeleteInZip(BoardCapsuleManager.BoardCapsuleManager.FROZENPROCEDURES_PATH, procedureContextId + ".bpr");
                }
                catch
                {
                }
            }
        }
        /// <summary>
        /// Gets a procedure context that was resumed, written in XML format, based on a checkpoint.
        /// Returns an empty string if it is not able to find the serialization.
        /// </summary>
        public static string GetFrozenProcedure(Guid procedureContextId, string username)
        {
            lock (myLock)
            {
                try
                {
                    using (Stream s = Zipper.ReadFromZip(BoardCapsuleManager.BoardCapsuleManager.FROZENPROCEDURES_PATH, procedureContextId + ".bpr"))
                    {
                        string data = SerializationHelper.FromStreamToString(s);
                        return data;
                    }
                }
                catch
                {
                    // If the frozen context cannot be read, the mailbox message pointing to it is
                    // removed so the user is not left with a notification that cannot be resumed.
                    BoardMailboxManager.DeleteMessage(procedureContextId, username);
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// Takes the serialization of a procedure context and create a folder (temp) to isolate the ram dictionaries. 
        /// It executes all the procedure steps by getting the informations from the 
        /// serialization log and saving them on the RAM dict. When the serialization ends, it sets all the changed
        /// ram dict or the ram elements and sends a message to the current user.
        /// </summary>
        /// <param name="procedureContext">
        ///  A Procedure context serialized in XML.        
        /// </param>
        public static void RunFrozenProcedure(string procedureContext, string username, BoardSecurityProfile currentUserSecurityProfile, bool logEvents = false)
        {
            // The procedure runs on a background worker, and this method returns before it
            // finishes.
            BoardBackgroundWorker<string, object> worker = new BoardBackgroundWorker<string, object>();
            worker.DoWork += ((sender, e) =>
                                        {
                                            BoardBaseClasses.BoardContext.Current.UseLocalDll = true;
                                            ProcedureContext context = SerializationHelper.DeserializeProcedureContextFromString(e.Argument);
                                            ServerProcedureRunner runner = new ServerProcedureRunner(context.Procedure) { Context = context, logEvents = logEvents };
                                            runner.Context.User = username;
                                            runner.Context.CanExecuteSecurityCriticalProcedures = currentUserSecurityProfile.CanExecuteSecurityCriticalProcedures;
                                            runner.Run();
                                        });
            worker.RunWorkerCompleted += ((sender, e) =>
            {
                CleanUp();
            });
            // On failure the user gets a generic failure message. The stop message also needs
            // ContextGuid and SessionID from the first ProcedureContext element, and if those
            // cannot be read it is silently skipped.
            worker.RunWorkerFailed += ((sender, e) =>
            {
                BoardSharedStructures.FailedProcedureMessage message = new BoardSharedStructures.FailedProcedureMessage()
                {
                    Message = "The procedure failed to run on the server."
                };
                BoardMailboxManager.LeaveMessage(message, username);
                try
                {
                    XmlDocument xmldoc = new XmlDocument() { InnerXml = procedureContext };
                    XmlNodeList nodeList = xmldoc.GetElementsByTagName("ProcedureContext");
                    Guid contextGuid = new Guid(nodeList[0].Attributes.GetNamedItem("ContextGuid").Value);
                    Guid sessionID = new Guid(nodeList[0].Attributes.GetNamedItem("SessionID").Value);

                    CurrentProcedureStoppedMessage cpsmessage = new CurrentProcedureStoppedMessage(sessionID)
                    {
                        Guid = contextGuid
                    };
                    BoardMailboxManager.LeaveMessage(cpsmessage, username);
                }
                catch
                {
                }
                // RAM dictionaries are cleared on the failure path as well as on completion.
                CleanUp();
            });
            worker.RunWorkerAsync(procedureContext);
        }

        /// <summary>
        /// Deletes the specified server checkpoint on the disk.
        /// It writes on the RunningProcedures.dbp file.
        /// </summary>
        public static void DeleteServerCheckpoint(string id)
        {
            lock (myLock)
            {
                try
                {
                    // The id is used verbatim as the entry name. UpdateServerCheckpoint stores
                    // under ContextGuid.ToString(), so id must be in that form.
                    Zipper.DeleteInZip(BoardCapsuleManager.BoardCapsuleManager.RUNNINGPROCEDURES_PATH, id);
                }
                catch
                {
                }
            }
        }
        /// <summary>
        /// Gets a procedure context that was resumed, written in XML format, based on a checkpoint.
        /// Returns NULL if it is not able to find the serialization.
        /// </summary>
        public static ProcedureContext GetServerCheckpoint(string id)
        {
            lock (myLock)
            {
                try
                {
                    using (Stream s = Zipper.ReadFromZip(BoardCapsuleManager.BoardCapsuleManager.RUNNINGPROCEDURES_PATH, id))
                    {
                        return SerializationHelper.DeserializeProcedureContextFromStream(s);
                    }
                }
                catch
                {
                    // Null covers a missing archive file, a missing entry and invalid XML alike.
                    return null;
                }
            }
        }
        /// <summary>
        /// Reads the content of the specified c file and updates the
        /// serialization string of the procedure context. Then rewrites
        /// the procedure context serialization in the RunningProcedures.dbp file.
        /// </summary>
        /// <param name="context"> New serialization of the current procedure context </param>
        public static void UpdateServerCheckpoint(ProcedureContext context, string delegatedUser)
        {
            lock (myLock)
            {
                try
                {
                    string serialization = SerializationHelper.SerializeProcedureContextToString(context);
                    using (Stream preamble = SerializationHelper.FromStringToStream(serialization))
                    {
                        if (preamble.CanSeek) preamble.Position = 0;
                        // Stored under the bare GUID string with no extension, replacing any
                        // earlier checkpoint of the same context.
                        Zipper.WriteInZip(preamble, BoardCapsuleManager.BoardCapsuleManager.RUNNINGPROCEDURES_PATH, context.ContextGuid.ToString(), true);
                    }
                }
                catch
                {
                    // Write failures are not thrown. They are reported to the delegated user as a
                    // mailbox message.
                    FailedProcedureMessage message = new FailedProcedureMessage()
                    {
                        Message = Localize.Me("Unable to write to file RunningProcedures.dbp, check the permissions on that file.")
                    };
                    BoardMailboxManager.LeaveMessage(message, delegatedUser);
                }
            }

        }

        /// <summary>
        /// Deletes the specified checkpoint for the selected user.
        /// </summary>
        public static void DeleteCheckpoint(string id, string username)
        {
            lock (myLock)
            {
                try
                {
                    Zipper.DeleteInZip(BoardCapsuleManager.BoardCapsuleManager.CHECKPOINTEDPROCEDURES_PATH, username + "\\" + id);
                }
                catch
                {
                }
                try
                {
                    Zipper.DeleteInZip(BoardCapsuleManager.BoardCapsuleManager.CHECKPOINTEDPROCEDURES_PATH, "READY\\" + username + "\\" + id);
                }
                catch
                {
                }
            }
        }
        /// <summary>
        /// Returns the serialization of the checkpointed procedure for the given user.
        /// </summary>
        public static string GetCheckpoint(string id, string username)
        {
            lock (myLock)
            {
                try
                {
                    // Reading a READY checkpoint consumes it. The data is copied into memory, then
                    // the entry is deleted.
                    using (Stream s = Zipper.ReadFromZip(BoardCapsuleManager.BoardCapsuleManager.CHECKPOINTEDPROCEDURES_PATH, "READY\\" + username + "\\" + id))
                    {
                        if (s.CanSeek) s.Position = 0;
                        string data = SerializationHelper.FromStreamToString(s);
                        Zipper.DeleteInZip(BoardCapsuleManager.BoardCapsuleManager.CHECKPOINTEDPROCEDURES_PATH, "READY\\" + username + "\\" + id);
                        return data;
                    }

                }
                catch
                {
                    // If the delete after the read fails, this also returns null and the READY
                    // entry stays in place.
                    return null;
                }
            }
        }
        /// <summary>
        /// Load a checkpointed procedure for 'user'.
        /// </summary>
        public static string LoadStoredCheckpoint(string id, string username)
        {
            lock (myLock)
            {
                try
                {
                    // Reads the pending entry without the READY prefix and leaves it in place.
                    using (Stream s = Zipper.ReadFromZip(BoardCapsuleManager.BoardCapsuleManager.CHECKPOINTEDPROCEDURES_PATH, username + "\\" + id))
                    {
                        return SerializationHelper.FromStreamToString(s);
                    }
                }
                catch
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Marks a checkpointed procedure as ready to continue its execution.
        /// </summary>
        public static void MarkCheckpointAsReady(ProcedureContext context, string user)
        {
            lock (myLock)
            {
                try
                {
                    if (context != null)
                    {
                        // The date must be read before the pending entry is deleted below. It
                        // becomes an empty string when the entry is not found.
                        string date = Zipper.ModifiedDate(BoardCapsuleManager.BoardCapsuleManager.CHECKPOINTEDPROCEDURES_PATH, user + "\\" + context.ContextGuid);
                        using (Stream s = SerializationHelper.SerializeProcedureContextToStream(context))
                        {
                            if (s.CanSeek) s.Position = 0;
                            // The READY copy is written before the pending copy is deleted, so a
                            // failure in between leaves a duplicate rather than no checkpoint.
                            Zipper.WriteInZip(s, BoardCapsuleManager.BoardCapsuleManager.CHECKPOINTEDPROCEDURES_PATH, "READY\\" + user + "\\" + context.ContextGuid, true);
                        }
                        //Everytime a checkpoint is serialized as a READY one
                        //Remove the serialized XML as not ready one
                        Zipper.DeleteInZip(BoardCapsuleManager.BoardCapsuleManager.CHECKPOINTEDPROCEDURES_PATH, user + "\\" + context.ContextGuid);

                        CheckpointedProcedureMessage message = new CheckpointedProcedureMessage()
                        {
                            ContextID = context.ContextGuid,
                            ProcedureBehaviour = context.Procedure.ProcedureBehaviour
                        };
                        StringBuilder sb = new StringBuilder();
                        sb.AppendLine(string.Format(Localize.Me("Procedure '{0}' requires your attention."), context.Procedure.Description));
                        sb.Append(Localize.Me("Last known activity: "));
                        sb.Append(date);
                        if (context.CallStack.Peek() != null)
                        {
                            sb.AppendLine();
                            sb.Append(Localize.Me("You have to execute the following step: "));
                            sb.Append(context.CallStack.Peek().Name);
                        }
                        message.Message = sb.ToString();
                        BoardMailboxManager.LeaveMessage(message, user);
                    }
                }
                catch
                {
                }
            }

        }

        ///<summary>
        ///Updates checkpoint. There's no need to refresh explicitly the mailbox because the 'user'
        ///is not interacting with a frozen procedure which has continued its execution.
        /// </summary>
        public static void UpdateCheckpoint(string context, string user)
        {
            lock (myLock)
            {
                try
                {
                    // Deserialised only to get ContextGuid for the entry name. The original string
                    // is what gets stored. Invalid XML makes the whole update a silent no-op.
                    ProcedureContext c = SerializationHelper.DeserializeProcedureContextFromString(context);
                    using (Stream preamble = SerializationHelper.FromStringToStream(context))
                    {
                        if (preamble.CanSeek) preamble.Position = 0;
                        Zipper.WriteInZip(preamble, BoardCapsuleManager.BoardCapsuleManager.CHECKPOINTEDPROCEDURES_PATH, user + "\\" + c.ContextGuid, true);
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Freezes the context of the procedure in the selected folder and sends a message
        /// to the current user.
        /// </summary>
        public static void FreezeInteractiveProcedure(ProcedureContext context, string delegatedUser)
        {
            lock (myLock)
            {
                if (context != null)
                {
                    // The session id is reused when there is no delegate, when the delegate is the
                    // owner, or when the immediate-execute flag is set. A handover to another user
                    // gets a fresh GUID.
                    Guid newGuid = string.IsNullOrEmpty(delegatedUser) || delegatedUser == context.User || context.ExecuteImmediatlyOnFreezeAndDeleteIfUserIsDisconnected ? context.SessionID : Guid.NewGuid();
                    FrozenProcedureMessage message = new FrozenProcedureMessage(newGuid, !string.IsNullOrEmpty(delegatedUser) && delegatedUser != context.User);
                    StringBuilder sb = new StringBuilder();
                    sb.AppendLine(string.Format(Localize.Me("Procedure '{0}' requires your attention."), context.Procedure.Description));
                    sb.Append(Localize.Me("Last known activity: "));
                    sb.Append(DateTime.Now);
                    if (context.CallStack.Peek() != null)
                    {
                        sb.AppendLine();
                        sb.Append(Localize.Me("You have to execute the following step: "));
                        sb.Append(context.CallStack.Peek().Name);
                    }
                    message.Message = sb.ToString();
                    message.ContextID = context.ContextGuid;
                    message.ProcedureBehaviour = context.Procedure.ProcedureBehaviour;

                    // This mutates the caller's context, and the stored snapshot never carries
                    // dictionary versions.
                    context.DataDictionaryVersions.Clear();
                    string serialization = SerializationHelper.SerializeProcedureContextToString(context);

                    using (Stream preamble = SerializationHelper.FromStringToStream(serialization))
                    {
                        if (preamble.CanSeek) preamble.Position = 0;
                        // Unlike the other methods, a failure here propagates. The message below
                        // is left only after the write succeeds.
                        Zipper.WriteInZip(preamble, BoardCapsuleManager.BoardCapsuleManager.FROZENPROCEDURES_PATH, context.ContextGuid + ".bpr", true);
                    }
                    // Sent to the delegate when one is given, otherwise to the procedure's own
                    // user.
                    BoardMailboxManager.LeaveMessage(message, string.IsNullOrEmpty(delegatedUser) ? context.User : delegatedUser);
                }
            }
        }
        /// <summary>
        /// Creates the right message for a procedure that failed know the user where it stopped and then leave this message 
        /// </summary>
        public static void ProcessFailedProcedure(Guid contextId, string name, string user, string lastEdit, string lastAction, string comment)
        {
            lock (myLock)
            {
                StringBuilder messageBuilder = new StringBuilder();
                messageBuilder.AppendLine(string.Format(Localize.Me("Procedure '{0}' failed."), name));
                messageBuilder.Append(Localize.Me("Last known activity: "));
                messageBuilder.Append(lastEdit);
                // The step and comment lines are added only when non-empty.
                if (!string.IsNullOrEmpty(lastAction))
                {
                    messageBuilder.AppendLine();
                    messageBuilder.Append(string.Format(Localize.Me("The procedure failed while executing: {0}"), lastAction));
                }
                if (!string.IsNullOrEmpty(comment))
                {
                    messageBuilder.AppendLine();
                    messageBuilder.Append(string.Format(Localize.Me("Comments: {0}"), comment));
                }
                FailedProcedureMessage message = new FailedProcedureMessage() { ContextID = contextId, Message = messageBuilder.ToString() };
                BoardMailboxManager.LeaveMessage(message, user);
            }
        }
        private static void CleanUp()
        {
            BoardBaseClasses.BoardContext.Current.ClearRAMDictionaries();
        }
    }
}
