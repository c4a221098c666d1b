/*
 * Keeps a mailbox of messages for each user, cached in memory and saved as a zipped, serialized
 * file under Board\Mailbox named after the user. Each public method takes that user's
 * ReaderWriterLockSlim, gets or creates the cached mailbox through GetMailbox, changes it and
 * rewrites the whole file. The cache and the locks are keyed case-insensitively, so "Bob" and
 * "bob" share both. LoadCheckpointedProcedures also brings checkpoint and frozen-procedure state
 * into the mailbox and, once per process, turns leftover running-procedure checkpoints into
 * stopped messages through LeaveMessage.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using BoardCapsuleManager;
using BoardProcedureRunner;
using BoardUtilities;
using Procedures;



namespace BoardSharedStructures
{
    public static class BoardMailboxManager
    {
        private static readonly String MAILBOX_PATH = Path.Combine(ServerSettings.Default.BoardPath, @"Board\Mailbox\");

        private static readonly ConcurrentDictionary<string, MailboxHashtable> _mailboxCache = new ConcurrentDictionary<string, MailboxHashtable>(StringComparer.InvariantCultureIgnoreCase);
        private static readonly ConcurrentDictionary<string, ReaderWriterLockSlim> _readerWriterLock = new ConcurrentDictionary<string, ReaderWriterLockSlim>(StringComparer.InvariantCultureIgnoreCase);

        private static bool _initialized;

        private static String GetMyMailBoxPath(string username)
        {
            // Each invalid file-name character becomes '_', so the user "a/b" maps to a_b.bmb, the
            // same file as a user literally named "a_b".
            username = Path.GetInvalidFileNameChars().Aggregate(username, (current, c) => current.Replace(c.ToString(), "_"));
            return Path.Combine(MAILBOX_PATH, username + ".bmb");
        }

        private static ReaderWriterLockSlim GetMyLock(string username)
        {
            // This overload builds a new lock on every call, but GetOrAdd stores only the first
            // one, so every caller for the same name gets the same lock; locks are never removed.
            return _readerWriterLock.GetOrAdd(username, new ReaderWriterLockSlim());
        }

        public static void LeaveMessage(MailboxMessage message, string username)
        {
            bool exitWriteLock = false;
            var locker = GetMyLock(username);
            // IsWriteLockHeld is per thread. When LoadFailedProcedures calls this while
            // LoadCheckpointedProcedures already holds this user's write lock, the lock is not
            // entered again; a default ReaderWriterLockSlim would otherwise throw on recursion.
            if (!locker.IsWriteLockHeld)
            {
                locker.EnterWriteLock();
                exitWriteLock = true;
            }
            try
            {
                MailboxHashtable mailbox = GetMailbox(username);
                // The message enters the cached mailbox before the file is written, so if
                // serializing or zipping fails, the swallowed exception leaves it visible to
                // GetMessages while the file lacks it.
                mailbox.Add(message.Guid, message);
                using (Stream sw = SerializationHelper.SerializeMailboxToStream(mailbox))
                {
                    // Rewinds so that WriteInZip receives the serialized mailbox from its start.
                    if (sw.CanSeek)
                        sw.Position = 0;
                    Zipper.WriteInZip(sw, GetMyMailBoxPath(username), username, true);
                }
            }
            catch
            { }
            finally
            {
                if (exitWriteLock)
                    locker.ExitWriteLock();
            }
        }
        public static List<MailboxMessage> GetMessages(string username)
        {
            var locker = GetMyLock(username);
            locker.EnterReadLock();
            try
            {
                // Returns a new list, so the caller can change it without touching the cache.
                return GetMailbox(username).Values.Cast<MailboxMessage>().ToList();
            }
            finally
            {
                locker.ExitReadLock();
            }
        }

        public static void LoadCheckpointedProcedures(string username)
        {
            var locker = GetMyLock(username);
            locker.EnterWriteLock();
            try
            {
                MailboxHashtable mailbox = GetMailbox(username);
                bool changed = CheckCheckpointedProcedures(username);
                // CheckFrozenProcedures is on the left of the || so it runs even when checkpoints
                // have already set changed; putting changed first would short-circuit past it.
                changed = CheckFrozenProcedures(mailbox, username) || changed;
                if (changed)
                {
                    try
                    {
                        using (Stream sw = SerializationHelper.SerializeMailboxToStream(mailbox))
                        {
                            if (sw.CanSeek)
                                sw.Position = 0;
                            Zipper.WriteInZip(sw, GetMyMailBoxPath(username), username, true);
                        }
                    }
                    catch
                    { }
                }
                // The static flag is set before the scan, so LoadFailedProcedures runs at most
                // once per process even when it fails.
                if (!_initialized)
                {
                    _initialized = true;
                    LoadFailedProcedures();
                }
            }
            catch
            { }
            finally
            {
                locker.ExitWriteLock();
            }
        }

        /// <summary>
        /// Each stored checkpoint listed for the user is loaded and marked ready. Any listed file
        /// counts as a change, so a non-empty list always leads to a save.
        /// </summary>
        private static bool CheckCheckpointedProcedures(string username)
        {
            var changed = false;
            List<string> list = Zipper.ViewZipFiles(BoardCapsuleManager.BoardCapsuleManager.CHECKPOINTEDPROCEDURES_PATH, username);
            foreach (string s in list)
            {
                changed = true;
                var ctx = SerializationHelper.DeserializeProcedureContextFromString(BoardProcedureRunner.BoardProcedureRunner.LoadStoredCheckpoint(Path.GetFileName(s), username));
                BoardProcedureRunner.BoardProcedureRunner.MarkCheckpointAsReady(ctx, username);
            }
            return changed;
        }

        /// <summary>
        /// Removes frozen messages whose stored context asks to run at once and be deleted when the
        /// user is disconnected, and deletes their frozen procedure. A context that deserializes to
        /// null keeps its message.
        /// </summary>
        private static bool CheckFrozenProcedures(MailboxHashtable mailbox, string username)
        {
            bool changed = false;
            var keysToRemove = new List<Guid>();
            foreach (var fmsg in mailbox.Values.OfType<FrozenProcedureMessage>())
            {
                var executeImmediatlyOnFreezeAndDeleteIfUserIsDisconnected = false;
                using (var stream = Zipper.ReadFromZip(BoardCapsuleManager.BoardCapsuleManager.FROZENPROCEDURES_PATH, fmsg.ContextID + ".bpr"))
                {
                    var ctx = SerializationHelper.DeserializeProcedureContextFromStream(stream);
                    if (ctx != null)
                    {
                        if (ctx.ExecuteImmediatlyOnFreezeAndDeleteIfUserIsDisconnected)
                            executeImmediatlyOnFreezeAndDeleteIfUserIsDisconnected = true;
                    }
                }
                if (executeImmediatlyOnFreezeAndDeleteIfUserIsDisconnected)
                {
                    changed = true;
                    keysToRemove.Add(fmsg.Guid);
                    BoardProcedureRunner.BoardProcedureRunner.DeleteFrozenProcedure(fmsg.ContextID, username);
                }
            }
            // Removal waits until the Values enumeration has finished, since changing the mailbox
            // inside that loop would invalidate it.
            foreach (var key in keysToRemove)
            {
                mailbox.Remove(key);
            }
            return changed;
        }

        /// <summary>
        /// Each entry left in the running-procedures area belongs to a procedure that never
        /// finished. Its failure is recorded with the file's modified time, and a
        /// CurrentProcedureStoppedMessage whose Guid is the context GUID goes to the owner. The
        /// checkpoint is deleted even when it could not be read, and any exception ends the scan
        /// silently.
        /// </summary>
        private static void LoadFailedProcedures()
        {
            try
            {
                var list = Zipper.ViewZipFiles(BoardCapsuleManager.BoardCapsuleManager.RUNNINGPROCEDURES_PATH);
                foreach (var s in list)
                {
                    var ctx = BoardProcedureRunner.BoardProcedureRunner.GetServerCheckpoint(s);
                    if (ctx != null)
                    {
                        var time = Zipper.ModifiedDate(BoardCapsuleManager.BoardCapsuleManager.RUNNINGPROCEDURES_PATH, s);
                        var currProcName = ctx.CallStack.Peek() != null ? ctx.CallStack.Peek().Name : string.Empty;
                        BoardProcedureRunner.BoardProcedureRunner.ProcessFailedProcedure(ctx.ContextGuid, ctx.Procedure.Description, ctx.User, time, currProcName, "The procedure has been aborted because the server went down.");
                        var failmsg = new CurrentProcedureStoppedMessage(ctx.SessionID) { Guid = ctx.ContextGuid };
                        LeaveMessage(failmsg, ctx.User);
                    }
                    BoardProcedureRunner.BoardProcedureRunner.DeleteServerCheckpoint(s);
                }
            }
            catch
            { }
        }

        /// <summary>
        /// A missing file gives an empty mailbox, which is cached but not written until something
        /// changes. Read or deserialize errors propagate and nothing is cached, so the next call
        /// tries the file again. Under contention the factory may run more than once, but only one
        /// result is kept.
        /// </summary>
        private static MailboxHashtable GetMailbox(string username)
        {
            return _mailboxCache.GetOrAdd(username, s =>
            {
                try
                {
                    var filename = GetMyMailBoxPath(s);
                    if (File.Exists(filename))
                    {
                        using (Stream sr = Zipper.ReadFromZip(filename, s))
                        {
                            return SerializationHelper.DeserializeMailboxFromStream(sr);
                        }
                    }
                }
                catch
                {
                    throw;
                }
                return new MailboxHashtable();
            });
        }
        public static void DeleteMessage(Guid id, string username)
        {
            var locker = GetMyLock(username);
            locker.EnterWriteLock();
            try
            {
                MailboxHashtable mailbox = GetMailbox(username);
                if (mailbox.Contains(id))
                {
                    // OnDelete runs before removal; if it throws, the swallowed exception leaves
                    // the message in place and the file unchanged. An unknown id changes nothing.
                    mailbox[id].OnDelete(username);
                    mailbox.Remove(id);
                    using (Stream sw = SerializationHelper.SerializeMailboxToStream(mailbox))
                    {
                        if (sw.CanSeek)
                            sw.Position = 0;
                        Zipper.WriteInZip(sw, GetMyMailBoxPath(username), username, true);
                    }
                }
            }
            catch
            { }
            finally
            {
                locker.ExitWriteLock();
            }
        }
    }
}
