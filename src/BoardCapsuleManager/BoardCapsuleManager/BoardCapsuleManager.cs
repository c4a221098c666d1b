/*
 * Serves capsule archives (zip files under the board's Capsules folder) and database procedure
 * archives to clients. It reads and writes the capsule descriptor, screens, media, tile properties
 * and procedures inside them, and performs file and folder operations on the capsule tree. Most
 * archive access runs inside CapsuleLock, a read lock for reads and a write lock for writes, after
 * a CapsulesSecurity permission check; database procedure archives use the separate
 * DatabaseProceduresLock. Conflicts between users editing the same screen, procedure or database
 * manager are handled by lock files that hold the owner's username and expire after a timeout.
 * SaveCapsule reconciles an uploaded descriptor with the entries actually present in the zip, and
 * PackServerException turns failures into BoardServerException.
 */
using System;
using System.Data;
using System.ServiceModel;
using System.Xml;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using BoardSharedStructures;
using BoardUtilities;
using Procedures;
using BoardBaseClasses;
using BoardUtilities.Globalization;
using BoardSilverlightSharedStructures;
using Newtonsoft.Json;
using BoardSharedStructures.Security;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.ServiceModel.Configuration;
using System.IO.Compression;

namespace BoardCapsuleManager
{
    public static class BoardCapsuleManager
    {
        /// <summary>
        /// IsValidCapsulePath accepts only these two extensions as capsule file names; screens are
        /// stored inside the zip under SCREEN_EXTENSION_IN_ZIP, with the screen GUID as the entry
        /// name.
        /// </summary>
        public const string CAPSULE_EXTENSION = ".cpsx";
        public const string BOARD_CAPSULE_EXTENSION = ".bcps";
        public const string SCREEN_EXTENSION = ".scr";
        public const string SCREEN_EXTENSION_IN_ZIP = ".bscr";
        /// <summary>
        /// Used both to filter procedure entries when SaveCapsule lists the archive and to rebuild
        /// an entry name in GetProcedureFromZip, so the two uses must agree.
        /// </summary>
        public const string PROCEDURE_EXTENSION = ".bpr";
        /// <summary>
        /// Ends each screen and procedure lock file name built by the Lock/Unlock pairs; lock and
        /// unlock must build byte-identical names or the unlock misses the file.
        /// </summary>
        public const string LOCK_EXTENSION = ".lck";

        /// <summary>
        /// One fixed lock file per DbManagerLockType; DbLockFile is the fallback for any lock type
        /// the switch in LockDatabaseManager does not match.
        /// </summary>
        private const string DbLockFile = "DBLock.lck";
        private const string RULESLOCKFILE = "RulesLock.lck";
        private const string DATAREADERLOCKFILE = "DataReaderLock.lck";
        private const string BEAMLOCKFILE = "BeamLock.lck";

        /// <summary>
        /// SaveCapsule skips the descriptor merge for capsules whose full path starts with
        /// CAPSULE_DIR followed by this folder name.
        /// </summary>
        public const string BLACKBOARD_DIRECTORY = "PinBoard";

        /// <summary>
        /// The zip archive holding a database's procedures, found at DATABASE_DIR + database +
        /// dbExtension + "\" + this name.
        /// </summary>
        public const string DBPROCEDURE_FILE = "bm1Procedures.dat";
        public const string PROCEDURE_PATH = "Procedures/";

        /// <summary>
        /// Age after which LockResource treats an existing lock file as stale and lets another user
        /// take it over; age is measured from the file's last write time, which a re-lock by the
        /// owner refreshes.
        /// </summary>
        private static readonly TimeSpan SCREENLOCKTIMEOUT = TimeSpan.FromMinutes(30);
        private static readonly TimeSpan DATABASELOCKTIMEOUT = TimeSpan.FromMinutes(30);
        private static readonly TimeSpan PROCEDURELOCKTIMEOUT = TimeSpan.FromMinutes(30);

        /// <summary>
        /// Built once during static initialization by plain concatenation, so BoardPath must end
        /// with a directory separator; for example "D:\Data\" gives "D:\Data\Board\", while
        /// "D:\Data" would give "D:\DataBoard\".
        /// </summary>
        public static readonly string BOARD_DIR = ServerSettings.Default.BoardPath + @"Board\";
        /// <summary>
        /// Many methods test whether a path contains CAPSULE_DIR and then strip or prepend it, so
        /// callers may pass either a path relative to this folder or the full path.
        /// </summary>
        public static readonly string CAPSULE_DIR = ServerSettings.Default.BoardPath + @"Board\Capsules\";
        public static readonly string DATABASE_DIR = ServerSettings.Default.BoardPath + @"Board\Database\";

        public static readonly string FROZENPROCEDURES_PATH = ServerSettings.Default.BoardPath + @"Board\Procedures\FrozenProcedures.dbp";
        public static readonly string RUNNINGPROCEDURES_PATH = ServerSettings.Default.BoardPath + @"Board\Procedures\RunningProcedures.dbp";
        public static readonly string CHECKPOINTEDPROCEDURES_PATH = ServerSettings.Default.BoardPath + @"Board\Procedures\CheckpointedProcedures.dbp";
        
        
        public static readonly string TMP_MEDIA_DIRECTORY = Path.GetTempPath() + @"Board\MediaFiles\";
        public static readonly string TMP_SILVERLIGHT_MEDIA_DIRECTORY = Path.GetTempPath() + @"Board\SilverlightMediaFiles\";

        /// <summary>
        /// Root for screen and capsule-procedure lock files; database locks are stored under
        /// DATABASE_DIR instead.
        /// </summary>
        public static readonly string LOCKING_DIR = Path.GetTempPath() + @"Board\";

        /// <summary>
        /// Serializes the check-then-write sequence in LockResource and UnlockResource within this
        /// process; without it two threads could both see no lock file and both believe they hold
        /// the lock.
        /// </summary>
        private static readonly object LockingLock = new object();

        /// <summary>
        /// Prefix of the per-user property files; the decimal form of a 64-bit number taken from
        /// the first eight bytes of the username's hash is appended, giving one binary file per
        /// user.
        /// </summary>
        public static readonly string CAPSULES_PROPERTIES = Path.GetTempPath() + @"Board\A";

        /// <summary>
        /// Guards the database procedure archives, independently of CapsuleLock, so writing a
        /// database procedure does not block capsule reads.
        /// </summary>
        private static readonly ReaderWriterLockSlim DatabaseProceduresLock = new ReaderWriterLockSlim();
        /// <summary>
        /// Guards capsule archives and the capsule folder tree. ReaderWriterLockSlim is
        /// non-recursive by default, which is why the private GetCapsulesTree overload takes no
        /// lock: RenameCapsule, DeleteCapsule and the directory methods call it while already
        /// holding the write lock.
        /// </summary>
        private static readonly ReaderWriterLockSlim CapsuleLock = new ReaderWriterLockSlim();

        /// <summary>
        /// Per-user cache of capsule properties keyed by username. GetCapsulesProperties loads it
        /// lazily, and SaveCapsulesProperties and SaveOpenedTime only update users already loaded.
        /// The inner dictionaries are plain Dictionary instances, locked only around serialization.
        /// </summary>
        private static ConcurrentDictionary<string, IDictionary<string, CapsuleUserPropertiesShared>> _usersCapsulesProperties = new ConcurrentDictionary<string, IDictionary<string, CapsuleUserPropertiesShared>>();

        // Used to get the user which has the file in use.
        private static string GetLockedBy(string path)
        {
            string lockedBy = string.Empty; // Errors are considered as no lock
            try
            {
                // Only the first line is read, which is the username WriteUsernameInLockFile
                // wrote; for an empty file ReadLine returns null, so the result is null rather
                // than empty.
                TextReader textReader = new StreamReader(path);
                lockedBy = textReader.ReadLine();
                textReader.Close();
            }
            catch { }

            return lockedBy;
        }

        // Called while Locking is held.
        static void WriteUsernameInLockFile(string lockfilePath, string username)
        {
            // Lock file names for nested capsules and for databases include a folder, which may
            // not exist yet. If creating it fails, the write below also fails and that exception
            // is swallowed as well, so LockResource returns without raising an error.
            var dirLocking = Path.GetDirectoryName(lockfilePath);
            if (!Directory.Exists(dirLocking))
            {
                try
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(lockfilePath));
                }
                catch
                {
                }
            }

            try
            {
                // Opening with append set to false truncates the file, so it holds exactly one
                // username line, and its last write time becomes the current time, which
                // LockResource compares against the timeout.
                TextWriter textWriter = new StreamWriter(lockfilePath, false);
                textWriter.WriteLine(username);
                textWriter.Close();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Returns the cached dictionary for the user, or on first request deserializes it from the
        /// user's binary file. A missing or unreadable file yields an empty dictionary, and that
        /// empty dictionary stays cached for the life of the process. GetOrAdd may run the factory
        /// more than once under contention, but only one result is stored and returned to every
        /// caller.
        /// </summary>
        public static IDictionary<string, CapsuleUserPropertiesShared> GetCapsulesProperties(string username)
        {
            IDictionary<string, CapsuleUserPropertiesShared> userCapsulesProperties = null;

            userCapsulesProperties = _usersCapsulesProperties.GetOrAdd(username, f =>
             {
                 IDictionary<string, CapsuleUserPropertiesShared> result = null;

                 try
                 {
                     // The file name expression is repeated in SaveCapsulesProperties and
                     // SaveOpenedTime and must stay identical in all three places, or saved
                     // properties would not be found on the next load. ToInt64 can be negative,
                     // which puts a minus sign into the file name.
                     result = (IDictionary<string, CapsuleUserPropertiesShared>)BoardUtilities.SerializationHelper.DeserializeFromBinaryFile(CAPSULES_PROPERTIES + BitConverter.ToInt64(BoardUtilities.Utils.ComputeHashBytes(username), 0));
                 }
                 catch { }

                 if (result != null)
                     return result;
                 return new Dictionary<string, CapsuleUserPropertiesShared>();
             });

            return userCapsulesProperties;
        }

        /// <summary>
        /// Does nothing for a user whose dictionary GetCapsulesProperties never loaded; otherwise
        /// it replaces the entry for capsulePath and rewrites the whole user file, swallowing any
        /// serialization error.
        /// </summary>
        public static void SaveCapsulesProperties(string capsulePath, CapsuleUserPropertiesShared properties, string username)
        {
            IDictionary<string, CapsuleUserPropertiesShared> userCapsulesProperties = new Dictionary<string, CapsuleUserPropertiesShared>();
            // TryGetValue sets the out variable to null when the user is missing, so the
            // dictionary created above is discarded and the null check below is what detects an
            // unloaded user.
            _usersCapsulesProperties.TryGetValue(username, out userCapsulesProperties);
            if (userCapsulesProperties != null)
            { 
                userCapsulesProperties[capsulePath] = properties;
                try
                {
                    // Locking on the dictionary instance keeps this write and a concurrent
                    // SaveOpenedTime write for the same user from serializing the file at the same
                    // moment.
                    lock (userCapsulesProperties)
                    {
                        BoardUtilities.SerializationHelper.SerializeToBinaryFile(userCapsulesProperties, CAPSULES_PROPERTIES + BitConverter.ToInt64(BoardUtilities.Utils.ComputeHashBytes(username), 0));
                    }
                }
                catch { }
            }
        }

        /// <summary>
        /// Reads the tile properties entry under the read lock after a read-permission check,
        /// returning null when the capsule has no such entry.
        /// </summary>
        public static BoardSharedStructures.CapsuleTileProperties GetCapsuleTileProperties(string path, BoardSecurityProfile currentUserSecurityProfile)
        {
            try
            {
                CapsuleLock.EnterReadLock();

                CapsulesSecurity.RequestPermission(path, currentUserSecurityProfile, CapsulePermissionType.Read);

                using (Stream stream = Zipper.ReadFromZip(CAPSULE_DIR + path, "CapsuleTileProperties.bcps"))
                {
                    return SerializationHelper.DeserializeCapsuleTilePropertiesFromStream(stream);
                }

            }
            catch (Exception ex)
            {
                // A missing entry is not an error here, and the caller gets null; any other
                // exception is wrapped with the capsule path in the message.
                if (ex is EntryNotFoundException)
                    return null;
                throw PackServerException(string.Format(Localize.Me("Cannot read '{0}'"), path), ex);
            }
            finally
            {
                CapsuleLock.ExitReadLock();
            }


        }

        /// <summary>
        /// Serializes the properties and writes them as the tile properties entry, replacing any
        /// existing one, under the write lock and after a write-permission check.
        /// </summary>
        public static void SaveCapsuleTileProperties(string path, BoardSharedStructures.CapsuleTileProperties properties, BoardSecurityProfile currentUserSecurityProfile)
        {
            try
            {
                CapsuleLock.EnterWriteLock();

                CapsulesSecurity.RequestPermission(path, currentUserSecurityProfile, CapsulePermissionType.Write);
                using (Stream stream = SerializationHelper.SerializeCapsuleTilePropertiesToStream(properties))
                {
                    // The serializer can leave the stream positioned at its end; rewinding makes
                    // WriteInZip read from the first byte. A non-seekable stream is passed on
                    // unchanged.
                    if (stream.CanSeek)
                        stream.Position = 0;
                    Zipper.WriteInZip(stream, CAPSULE_DIR + path, "CapsuleTileProperties.bcps", true);
                    stream.Flush();
                }
            }
            catch (Exception ex)
            {
                throw PackServerException(Localize.Me("Cannot Save Capsule Tile Properties"), ex);
            }
            finally
            {
                CapsuleLock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Stamps LastOpenedDate with the local current time for this capsule, creating the entry
        /// if it is absent, then rewrites the user's whole file. It is a no-op for users not yet
        /// loaded by GetCapsulesProperties.
        /// </summary>
        public static void SaveOpenedTime(string capsulePath, string username)
        {
            IDictionary<string, CapsuleUserPropertiesShared> userCapsulesProperties = new Dictionary<string, CapsuleUserPropertiesShared>();
            _usersCapsulesProperties.TryGetValue(username, out userCapsulesProperties);

            if (userCapsulesProperties == null)
                return;

            if (!userCapsulesProperties.ContainsKey(capsulePath))
                userCapsulesProperties[capsulePath] = new CapsuleUserPropertiesShared();

            userCapsulesProperties[capsulePath].LastOpenedDate = DateTime.Now;

            try
            {
                lock (userCapsulesProperties)
                {
                    BoardUtilities.SerializationHelper.SerializeToBinaryFile(userCapsulesProperties, CAPSULES_PROPERTIES + BitConverter.ToInt64(BoardUtilities.Utils.ComputeHashBytes(username), 0));
                }
            }
            catch { }
        }

        /// <summary>
        /// Throws ResourceIsLocked when the screen's zip entry was modified after the client opened
        /// it. For example, if the client opened the screen at 10:00, an entry time of 10:05 throws
        /// and 09:55 returns. DateTime.MinValue skips the check, and a null entry time (no time
        /// known) also returns normally.
        /// </summary>
        public static void ScreenHasNewVersion(string capsulePath, Guid screenGuid, DateTime clientOpenedTime)
        {
            // Removes CAPSULE_DIR wherever it occurs and then prepends it once, so relative and
            // full capsule paths resolve to the same archive.
            string capsulePathRelativeToCAPSULE_DIR = capsulePath;
            if (capsulePathRelativeToCAPSULE_DIR.Contains(CAPSULE_DIR))
                capsulePathRelativeToCAPSULE_DIR = capsulePathRelativeToCAPSULE_DIR.Replace(CAPSULE_DIR, "");
            string fullPath = CAPSULE_DIR + capsulePathRelativeToCAPSULE_DIR;
            string screenPath = screenGuid + SCREEN_EXTENSION_IN_ZIP;
            if (clientOpenedTime != DateTime.MinValue)
            {
                DateTime openedTime = clientOpenedTime;
                DateTime? lastSavedTime = Zipper.ModifiedDateTime(fullPath, screenPath);
                if (lastSavedTime.HasValue && (openedTime < lastSavedTime.GetValueOrDefault()))
                    throw new BoardServerException(String.Format(Localize.Me("A new version of this {0} already exists. Please close and reopen the {0} to get the latest version."), "screen"), BoardErrorCodes.ResourceIsLocked);
            }
        }

        public static void LockScreen(string capsulePath, Guid screenGuid, string username, DateTime clientOpenedTime)
        {
            string capsulePathRelativeToCAPSULE_DIR = capsulePath;
            if (capsulePathRelativeToCAPSULE_DIR.Contains(CAPSULE_DIR))
                capsulePathRelativeToCAPSULE_DIR = capsulePathRelativeToCAPSULE_DIR.Replace(CAPSULE_DIR, "");
            // The capsule's directory and file name are concatenated without a separator between
            // them. For example, "Sales\Q1.cpsx" with GUID g gives LOCKING_DIR +
            // "SalesQ1.cpsx#S#g.lck", and "A\B\Q1.cpsx" gives LOCKING_DIR + "A\BQ1.cpsx#S#g.lck",
            // inside a folder A that WriteUsernameInLockFile creates.
            string lockFileName = LOCKING_DIR + Path.GetDirectoryName(capsulePathRelativeToCAPSULE_DIR) + Path.GetFileName(capsulePathRelativeToCAPSULE_DIR) + "#S#" + screenGuid + LOCK_EXTENSION;
            LockResource(lockFileName, username, SCREENLOCKTIMEOUT, "screen");
        }


        public static void UnlockScreen(string capsulePath, Guid screenGuid, string username)
        {
            // The path is used exactly as passed, without stripping CAPSULE_DIR, so callers must
            // pass the relative form that LockScreen ended up using; otherwise the names differ
            // and the lock is left until it times out.
            string lockFileName = LOCKING_DIR + Path.GetDirectoryName(capsulePath) + Path.GetFileName(capsulePath) + "#S#" + screenGuid + LOCK_EXTENSION;

            UnlockResource(lockFileName, username);
        }

        /// <summary>
        /// Locks a procedure within a capsule.
        /// </summary>
        public static void LockCapsuleProcedure(string capsulePath, string name, string description, string username, DateTime clientOpenedTime)
        {
            // The "#P#" marker keeps a procedure lock from colliding with a "#S#" screen lock on
            // the same capsule. Only capsulePath and name form the file name, so two procedures
            // with the same name in one capsule share a lock.
            string lockFileName = LOCKING_DIR + Path.GetDirectoryName(capsulePath) + Path.GetFileName(capsulePath) + "#P#" + name + LOCK_EXTENSION;

            LockResource(lockFileName, username, PROCEDURELOCKTIMEOUT, "procedure");
        }

        public static void UnlockCapsuleProcedure(string capsulePath, string name, string description, string username)
        {
            string lockFileName = LOCKING_DIR + Path.GetDirectoryName(capsulePath) + Path.GetFileName(capsulePath) + "#P#" + name + LOCK_EXTENSION;

            UnlockResource(lockFileName, username);
        }

        public static void LockDatabaseProcedure(string database, string dbExtension, string name, string username)
        {
            // The lock file sits in the folder named database + dbExtension, next to the procedure
            // archive, named "#P#" + procedure name + ".lck".
            string lockFileName = DATABASE_DIR + database + dbExtension + "\\" + "#P#" + name + LOCK_EXTENSION;

            LockResource(lockFileName, username, PROCEDURELOCKTIMEOUT, "procedure");
        }

        public static void UnlockDatabaseProcedure(string database, string dbExtension, string name, string username)
        {
            string lockFileName = DATABASE_DIR + database + dbExtension + "\\" + "#P#" + name + LOCK_EXTENSION;

            UnlockResource(lockFileName, username);
        }

        /// <summary>
        /// Rules: with no lock file, one is created for the user. If the file is older than the
        /// timeout, or belongs to the same user, it is rewritten, which refreshes its time.
        /// Otherwise ResourceIsLocked is thrown, naming the owner and the lock time. With a
        /// 30-minute timeout, user A locking at 10:00 blocks user B at 10:20, B takes over at
        /// 10:31, and A re-locking at 10:20 extends the lock to 10:50.
        /// </summary>
        static void LockResource(string lockFileName, string username, TimeSpan timeout, string resourceName)
        {
            lock (LockingLock)
            {
                if (!File.Exists(lockFileName))
                    WriteUsernameInLockFile(lockFileName, username);
                else if ((DateTime.Now.Subtract(File.GetLastWriteTime(lockFileName)) > timeout) || (GetLockedBy(lockFileName) == username))
                {
                    // File.Delete throws if the file is still open elsewhere; that exception
                    // leaves this method unhandled, and the caller sees it instead of
                    // ResourceIsLocked.
                    File.Delete(lockFileName);
                    WriteUsernameInLockFile(lockFileName, username);
                }
                else
                {
                    DateTime fileLastWriteTime = File.GetLastWriteTime(lockFileName);
                    // GetLockedBy is called again here, so the reported owner is re-read from the
                    // file rather than reused from the age test above.
                    throw new BoardServerException(string.Format(Localize.Me("The {0} is locked by {1} ({2})"), resourceName, GetLockedBy(lockFileName), fileLastWriteTime), BoardErrorCodes.ResourceIsLocked);
                }

            }
        }

        /// <summary>
        /// Silently ignores a missing lock file and a lock held by another user, so repeated
        /// unlocks are harmless and a user cannot release someone else's lock.
        /// </summary>
        static void UnlockResource(string lockFileName, string username)
        {
            lock (LockingLock)
            {
                if (string.IsNullOrWhiteSpace(lockFileName) || !File.Exists(lockFileName))
                    return;

                // The variable holds the owner's username. An unreadable file yields an empty
                // string and an empty file yields null; either differs from a real username, so
                // the file is kept.
                var lockCategory = GetLockedBy(lockFileName);
                if (lockCategory != username)
                    return; 

                File.Delete(lockFileName);
            }
        }

        [Obsolete("Was used when we locked the whole capsule instad of the single screen")]
        public static int LockCapsule(string capsulePath, string username)
        {
            // No lock is created; the sentinel int.MinValue is all callers receive. Locking now
            // happens per screen through LockScreen.
            return int.MinValue;
        }

        [Obsolete("Was used when we locked the whole capsule instad of the single screen")]
        public static void UnlockCapsule(string capsulePath, string username)
        {
        }

        public static void LockDatabaseManager(string database, string username, string dbExtension, DbManagerLockType LockType)
        {
            // The default branch uses DbLockFile; the switch picks the dedicated file name for the
            // three listed lock types. The resource name passed below is the localized enum
            // description, used in the "locked by" message.
            string lockDbManagerFileName = dbExtension + "\\" + DbLockFile;
            switch (LockType)
            {
                case DbManagerLockType.DataReader:
                    lockDbManagerFileName = dbExtension + "\\" + DATAREADERLOCKFILE;
                    break;
                case DbManagerLockType.Rules:
                    lockDbManagerFileName = dbExtension + "\\" + RULESLOCKFILE;
                    break;
                case DbManagerLockType.BEAM:
                    lockDbManagerFileName = dbExtension + "\\" + BEAMLOCKFILE;
                    break;
            }

            string lockFileName = DATABASE_DIR + database + lockDbManagerFileName;

            LockResource(lockFileName, username, DATABASELOCKTIMEOUT, Localize.Me(EnumUtils.GetDescription(LockType)));

        }

        public static void UnlockDatabaseManager(string database, string username, string dbExtension, DbManagerLockType LockType)
        {
            // This switch must stay identical to the one in LockDatabaseManager, or unlock would
            // target a different file and the lock would stay until it times out.
            string lockDbManagerFileName = dbExtension + "\\" + DbLockFile;
            switch (LockType)
            {
                case DbManagerLockType.DataReader:
                    lockDbManagerFileName = dbExtension + "\\" + DATAREADERLOCKFILE;
                    break;
                case DbManagerLockType.Rules:
                    lockDbManagerFileName = dbExtension + "\\" + RULESLOCKFILE;
                    break;
                case DbManagerLockType.BEAM:
                    lockDbManagerFileName = dbExtension + "\\" + BEAMLOCKFILE;
                    break;
            }

            string lockFileName = DATABASE_DIR + database + lockDbManagerFileName;

            UnlockResource(lockFileName, username);
        }

        /// <summary>
        /// Opens the screen entry under the read lock after a read-permission check. The lock
        /// covers only opening the entry; the returned ScreenFileInfo carries the stream, its
        /// length and DeserializeDateTime set to the local time of the read.
        /// </summary>
        public static ScreenFileInfo GetScreen(ScreenFileRequest fileRequest, BoardSecurityProfile currentUserSecurityProfile)
        {
            try
            {
                CapsuleLock.EnterReadLock();

                CapsulesSecurity.RequestPermission(fileRequest.CapsulePath, currentUserSecurityProfile, CapsulePermissionType.Read);

                Stream fileStream = Zipper.ReadFromZip(CAPSULE_DIR + fileRequest.CapsulePath, fileRequest.ScreenGuid + SCREEN_EXTENSION_IN_ZIP);

                return new ScreenFileInfo(fileStream, fileRequest.CapsulePath, fileRequest.ScreenGuid, fileStream.Length)
                {
                    DeserializeDateTime = DateTime.Now
                };
            }
            catch (EntryNotFoundException ex)
            {
                throw PackServerException(String.Format(Localize.Me("Cannot find the requested screen in capsule '{0}'"), fileRequest.CapsulePath), ex);
            }
            catch (Exception ex)
            {
                throw PackServerException(String.Format(Localize.Me("Cannot read '{0}'"), fileRequest.CapsulePath), ex);
            }
            finally
            {
                CapsuleLock.ExitReadLock();
            }

        }

        /// <summary>
        /// Returns the entry's modification date as the string Zipper produces, not the archive
        /// file's time; GetCapsuleModifiedDate gives the file time instead.
        /// </summary>
        public static string GetScreenModifiedDate(string capsulePath, Guid screenGuid, BoardSecurityProfile currentUserSecurityProfile)
        {
            try
            {
                CapsuleLock.EnterReadLock();

                CapsulesSecurity.RequestPermission(capsulePath, currentUserSecurityProfile, CapsulePermissionType.Read);

                return Zipper.ModifiedDate(CAPSULE_DIR + capsulePath, screenGuid + SCREEN_EXTENSION_IN_ZIP);
            }
            catch (Exception ex)
            {
                throw PackServerException(String.Format(Localize.Me("Cannot read '{0}'"), capsulePath), ex);
            }
            finally
            {
                CapsuleLock.ExitReadLock();
            }
        }

        public static string GetCapsuleModifiedDate(string capsulePath, BoardSecurityProfile currentUserSecurityProfile)
        {
            try
            {
                CapsuleLock.EnterReadLock();

                CapsulesSecurity.RequestPermission(capsulePath, currentUserSecurityProfile, CapsulePermissionType.Read);

                // In a custom .NET format string, "/" and ":" are replaced by the current
                // culture's date and time separators, and H is a 24-hour hour without a leading
                // zero. For a missing file, File.GetLastWriteTime returns a fixed year-1601 value
                // instead of throwing.
                return File.GetLastWriteTime(CAPSULE_DIR + capsulePath).ToString("yy/MM/dd H:mm:ss");
            }
            catch (Exception ex)
            {
                throw PackServerException(String.Format(Localize.Me("Cannot read '{0}'"), capsulePath), ex);
            }
            finally
            {
                CapsuleLock.ExitReadLock();
            }
        }

        /// <summary>
        /// Reads the descriptor entry. Unlike GetScreen, the returned info holds the full path
        /// (CAPSULE_DIR + relative), which SaveCapsule accepts because it checks for CAPSULE_DIR
        /// before prefixing.
        /// </summary>
        public static CapsuleFileInfo GetCapsule(CapsuleFileRequest fileRequest, BoardSecurityProfile currentUserSecurityProfile)
        {
            try
            {
                CapsuleLock.EnterReadLock();

                CapsulesSecurity.RequestPermission(fileRequest.CapsulePath, currentUserSecurityProfile, CapsulePermissionType.Read);

                string capsulePathRelativeToCAPSULE_DIR = fileRequest.CapsulePath;
                if (capsulePathRelativeToCAPSULE_DIR.Contains(CAPSULE_DIR))
                    capsulePathRelativeToCAPSULE_DIR = capsulePathRelativeToCAPSULE_DIR.Replace(CAPSULE_DIR, "");
                Stream fileStream = Zipper.ReadFromZip(CAPSULE_DIR + capsulePathRelativeToCAPSULE_DIR, "Capsule.bcps");

                return new CapsuleFileInfo(fileStream, CAPSULE_DIR + capsulePathRelativeToCAPSULE_DIR, fileStream.Length, false);
            }
            catch (Exception ex)
            {
                throw PackServerException(String.Format(Localize.Me("Cannot read '{0}'"), fileRequest.CapsulePath), ex);
            }
            finally
            {
                CapsuleLock.ExitReadLock();
            }
        }

        /// <summary>
        /// Reports whether a media entry differs from the client's copy: true when the entry has no
        /// modification time, otherwise true unless the times are exactly equal.
        /// </summary>
        public static bool IsMediaChanged(string capsulePath, Guid imageGuid, DateTime lastModifiedDate, BoardSecurityProfile currentUserSecurityProfile)
        {
            try
            {
                CapsuleLock.EnterReadLock();

                CapsulesSecurity.RequestPermission(capsulePath, currentUserSecurityProfile, CapsulePermissionType.Read);
                DateTime? dtNullable = Zipper.ModifiedDateTime(CAPSULE_DIR + capsulePath, @"\Media\" + imageGuid + ".bmf");

                if (dtNullable == null || !dtNullable.HasValue)
                    return true;

                // DateTime equality compares ticks only, ignoring Kind, so the client must send
                // back the exact value Zipper reports; any difference of even one tick counts as a
                // change.
                return dtNullable.Value != lastModifiedDate;
            }
            catch (Exception ex)
            {
                throw PackServerException(Localize.Me("Cannot Read Attribute"), ex);
            }
            finally
            {
                CapsuleLock.ExitReadLock();
            }
        }

        public static string GetBlackBoardCapsulePath()
        {
            // The blackboard path is the current username after Utils.ReplaceInvalidFileNameChars,
            // so two usernames that differ only in invalid characters can map to the same path.
            return Utils.ReplaceInvalidFileNameChars(BoardContext.Current.GetCurrentUsername());
        }

        /// <summary>
        /// Opens an arbitrary entry named by SubPath, with the same lock and permission pattern as
        /// GetScreen; the not-found message places SubPath at {1} and the capsule at {0}.
        /// </summary>
        public static CapsuleContentFileInfo GetCapsuleContent(BoardSharedStructures.CapsuleContentRequest request, BoardSecurityProfile currentUserSecurityProfile)
        {
            try
            {
                CapsuleLock.EnterReadLock();

                CapsulesSecurity.RequestPermission(request.CapsulePath, currentUserSecurityProfile, CapsulePermissionType.Read);

                Stream fileStream = Zipper.ReadFromZip(CAPSULE_DIR + request.CapsulePath, request.SubPath);

                return new CapsuleContentFileInfo(fileStream, request.CapsulePath, request.SubPath, fileStream.Length)
                {
                    DeserializeDateTime = DateTime.Now
                };
            }
            catch (EntryNotFoundException ex)
            {
                throw PackServerException(String.Format(Localize.Me("Cannot find the requested file {1} in capsule '{0}'"), request.CapsulePath, request.SubPath), ex);
            }
            catch (Exception ex)
            {
                throw PackServerException(String.Format(Localize.Me("Cannot read '{0}'"), request.CapsulePath), ex);
            }
            finally
            {
                CapsuleLock.ExitReadLock();
            }
        }

        /// <summary>
        /// Decides which list of a descriptor a screen belongs in by reading the screen entry from
        /// the capsule's own archive and parsing its ScreenType. Template screens go to
        /// ScreenTemplateList and every other type to ScreenList. A parse failure throws, which
        /// MergeScreens swallows.
        /// </summary>
        static GenericSerializableHashtable<Guid, string> GetListForAction(Capsule cps, Guid scrId)
        {
            var screenType = GetScreenInfo(Zipper.ReadFromZip(cps.Path.Contains(CAPSULE_DIR)?cps.Path:CAPSULE_DIR+cps.Path, scrId + SCREEN_EXTENSION_IN_ZIP)).Item2;

            if (screenType != ScreenType.Template)
                return cps.ScreenList;
            else
                return cps.ScreenTemplateList;
        }

        /// <summary>
        /// For each screen entry in the zip that the uploaded descriptor lacks, it copies the
        /// original descriptor's name, or, if both lack it, adds a numbered "Recovered Screen" name
        /// to both descriptors. Afterwards it drops from the uploaded descriptor any screen whose
        /// entry no longer exists. The two temp lists are copies, so changes go to the real lists
        /// in the Capsule objects.
        /// </summary>
        static public void MergeScreens<TKey, TValue>(GenericSerializableHashtable<TKey, TValue> tempOriginalScrList, GenericSerializableHashtable<TKey, TValue> tempToSaveScrList, IEnumerable<string> allScreensInZip, Capsule cpsOriginal, Capsule cpsToSave, Func<Capsule, Guid, GenericSerializableHashtable<Guid, string>> getListForAction)
        {

            if ((allScreensInZip.Count() == tempOriginalScrList.Count) && (allScreensInZip.Count() == tempToSaveScrList.Count))
                return;

            int counter = 1;
            // Entry names are narrowed to screen entries and reduced to the GUID text. Guid.Parse
            // sits outside the try, so a screen entry whose name is not a GUID makes the whole
            // save fail.
            foreach (var scrId in allScreensInZip.Where(scr => Path.GetExtension(scr) == SCREEN_EXTENSION_IN_ZIP).Select(Path.GetFileNameWithoutExtension))
            {
                Guid scrGuid = Guid.Parse(scrId);
                // Any exception while classifying or adding one screen skips just that screen, and
                // the loop continues with the next entry.
                try
                {
                    if (!tempToSaveScrList.data.ContainsKey(scrGuid))
                    {
                        if (tempOriginalScrList.data.ContainsKey(scrGuid))
                        {
                            // The name comes from the original descriptor, while the list (screens
                            // or templates) is chosen by the screen entry's own type.
                            getListForAction(cpsToSave, scrGuid).Add(scrGuid, @tempOriginalScrList.data[scrGuid].ToString());
                        }
                        else //Add new screen
                        {
                            // The counter numbers only screens unknown to both descriptors: the
                            // first becomes "Recovered Screen1", the second "Recovered Screen2",
                            // with the same name written into both descriptors.
                            getListForAction(cpsToSave, scrGuid).Add(scrGuid, "Recovered Screen" + counter);
                            getListForAction(cpsOriginal, scrGuid).Add(scrGuid, "Recovered Screen" + counter);
                            counter++;
                        }
                    }
                }
                catch (Exception)
                {
                }
            }

            //Merge changes
            foreach (var id in MergeChanges<TKey, TValue>(tempToSaveScrList, allScreensInZip, SCREEN_EXTENSION_IN_ZIP))
            {
                // MergeChanges removed from the combined temp list each GUID that has no screen
                // entry in the zip and returned them; each is now removed from whichever real list
                // of cpsToSave holds it.
                if (cpsToSave.ScreenList.ContainsKey(id))
                    cpsToSave.ScreenList.Remove(id);
                if (cpsToSave.ScreenTemplateList.ContainsKey(id))
                    cpsToSave.ScreenTemplateList.Remove(id);
            }
        }

        /// <summary>
        /// Runs the same restore-then-prune steps for media metadata. allMediaFilesInZip holds bare
        /// GUID strings, which is why MergeChanges compares ".bmf" keys without appending an
        /// extension.
        /// </summary>
        static public void MergeMetadata<TKey, TValue>(GenericSerializableHashtable<TKey, TValue> original, GenericSerializableHashtable<TKey, TValue> toSave, IEnumerable<string> allMediaFilesInZip, Action<Guid, GenericSerializableHashtable<TKey, TValue>, GenericSerializableHashtable<TKey, TValue>, int> addAction)
        {
            //Restore missing metadata
            RestoreMissingElementsList(allMediaFilesInZip, toSave, original, addAction);

            //Merge changes
            MergeChanges(toSave, allMediaFilesInZip, ".bmf");
        }


        /// <summary>
        /// Restores procedures missing from toSave, then prunes and refreshes descriptions. It
        /// returns the same toSave list instance, changed in place.
        /// </summary>
        static public List<Procedures.CoreProcedure> MergeProcedures(List<Procedures.CoreProcedure> original, List<Procedures.CoreProcedure> toSave, IEnumerable<string> allProceduresInZip, Action<Tuple<string, string>, List<Procedures.CoreProcedure>, List<Procedures.CoreProcedure>, int> addAction)
        {

            //Restore missing procedures
            RestoreMissingProcedures(allProceduresInZip, toSave, original, addAction);

            //Merge procedures changes
            return MergeProceduresChanges(toSave, allProceduresInZip);
        }

        /// <summary>
        /// First copies the description encoded in each entry name onto the matching procedure.
        /// Then it collects the procedure IDs present in the zip and removes from toSave any
        /// procedure whose Name is absent. Removal is collected first because removing from a List
        /// while enumerating it throws InvalidOperationException.
        /// </summary>
        private static List<Procedures.CoreProcedure> MergeProceduresChanges(List<Procedures.CoreProcedure> toSave, IEnumerable<string> allProceduresInZip)
        {
            List<Procedures.CoreProcedure> toDelete = new List<Procedures.CoreProcedure>();
            List<string> procedures = new List<string>();

            foreach (var proc in allProceduresInZip)
            {
                // Entry names look like "<id>#!!#<description>" without extension; for example
                // "Calc#!!#Monthly totals" gives name "Calc" and description "Monthly totals".
                var procIdDescription = GetProcedureInfo(proc);
                string procID = procIdDescription.Item1;
                string procDescription = procIdDescription.Item2;
                // Only the first procedure with that Name is updated; the comparison is ordinal
                // and case-sensitive.
                var entry = toSave.Where(c => c.Name == procID).FirstOrDefault();
                if (entry != null)
                {
                    entry.Description = procDescription;
                }
            }

            foreach (var proc in allProceduresInZip)
            {
                procedures.Add(GetProcedureInfo(proc).Item1);
            }

            foreach (var proc in toSave)
            {
                if (!procedures.Contains(proc.Name))
                {
                    toDelete.Add(proc);
                }
            }

            foreach (var proc in toDelete)
            {
                toSave.Remove(proc);
            }

            return toSave;
        }

        /// <summary>
        /// Removes from toSave each key with no matching entry and returns the removed keys. For
        /// ".bmf" the file names already lack the extension, so keys are compared directly;
        /// otherwise the extension is appended. Keys are cast to Guid, so only Guid-keyed tables
        /// work.
        /// </summary>
        static private HashSet<Guid> MergeChanges<TKey, TValue>(GenericSerializableHashtable<TKey, TValue> toSave, IEnumerable<string> filesInZip, string fileExtension)
        {
            HashSet<Guid> toDelete = new HashSet<Guid>();
            foreach (DictionaryEntry entry in toSave.data)
            {
                if (fileExtension == ".bmf")
                {
                    // Key.ToString on a Guid gives the lowercase hyphenated form, and Contains
                    // compares strings exactly, so entry names in another case or format count as
                    // missing and their metadata is removed.
                    if (!filesInZip.Contains(entry.Key.ToString()))
                        toDelete.Add((Guid)entry.Key);
                }
                else
                {
                    if (!filesInZip.Contains(entry.Key.ToString()+fileExtension))
                        toDelete.Add((Guid)entry.Key);
                }
            }

            // Deletion happens after the loop because changing a Hashtable while enumerating it
            // throws.
            foreach (var mediaGuid in toDelete)
                toSave.data.Remove(mediaGuid);

            return toDelete;
        }

        /// <summary>
        /// Splits on the "#!!#" separator: the first part is the ID and the second the description;
        /// a name without the separator gets an empty description, and text after a second
        /// separator is ignored.
        /// </summary>
        static Tuple<string, string> GetProcedureInfo(string procedure)
        {
            var parts = procedure.Split(new string[] { "#!!#" }, StringSplitOptions.None);
            if (parts.Length > 1)
                return new Tuple<string, string>(parts[0], parts[1]);
            else
                return new Tuple<string, string>(parts[0], String.Empty);
        }

        /// <summary>
        /// Reads four attributes of the procedure XML's root element. A missing attribute makes the
        /// indexer return null and the .Value access throw NullReferenceException. The null
        /// XmlResolver stops external references in the XML from being resolved.
        /// </summary>
        static public Tuple<string, string, string, string> GetProcedureInfo(System.IO.Stream inputStream)
        {
            XmlTextReader textReader = new XmlTextReader(inputStream);
            textReader.XmlResolver = null;
            XmlDocument doc = new XmlDocument();
            doc.Load(textReader);
            textReader.Close();
            XmlElement procedure = doc.DocumentElement;
            var Name = procedure.Attributes["Name"].Value;
            var Description = procedure.Attributes["Description"].Value;
            var DefaultDb = procedure.Attributes["DefaultDatabase"].Value;
            var Type = procedure.Attributes["ProcedureType"].Value;

            return new Tuple<string, string, string, string>(Name, Description, DefaultDb, Type);

        }

        /// <summary>
        /// Returns the ScreenName attribute and the ScreenType parsed case-insensitively; an
        /// unknown type name throws ArgumentException.
        /// </summary>
        static public Tuple<string, ScreenType> GetScreenInfo(System.IO.Stream inputStream)
        {
            XmlTextReader textReader = new XmlTextReader(inputStream);
            textReader.XmlResolver = null;
            XmlDocument doc = new XmlDocument();
            doc.Load(textReader);
            textReader.Close();
            XmlElement screen = doc.DocumentElement;
            var scrID = screen.Attributes["ScreenName"].Value;
            var scrType = screen.Attributes["ScreenType"].Value;

            return new Tuple<string,ScreenType>(scrID,(ScreenType)Enum.Parse(typeof(ScreenType),scrType,true));

        }

        /// <summary>
        /// Under the write lock: if Overwrite is set, the archive is deleted and the upload is
        /// written as a new capsule. An existing archive with a descriptor, outside the blackboard
        /// folder, has the upload merged with its current entries. Any other case writes the
        /// uploaded descriptor as-is.
        /// </summary>
        public static void SaveCapsule(CapsuleFileInfo capsuleFile, BoardSecurityProfile currentUserSecurityProfile)
        {
            string zipFilePath = string.Empty;
            // Normalizes to a full path, which the blackboard StartsWith test below relies on.
            if (!capsuleFile.CapsulePath.Contains(CAPSULE_DIR))
            {
                zipFilePath = CAPSULE_DIR + capsuleFile.CapsulePath;
            }
            else
            {
                zipFilePath = capsuleFile.CapsulePath;
            }

            // Path.GetTempFileName creates an empty file immediately, so the file exists on every
            // path, and the finally block can always delete it.
            string tmpCapsuleFile = Path.GetTempFileName();

            try
            {
                CapsuleLock.EnterWriteLock();

                CapsulesSecurity.RequestPermission(capsuleFile.CapsulePath, currentUserSecurityProfile, CapsulePermissionType.Write);

                // Deleting the whole archive discards its screens, media and procedures, leaving
                // only the new descriptor written in the new-capsule branch.
                if (File.Exists(zipFilePath) && capsuleFile.Overwrite)
                {
                    File.Delete(zipFilePath);
                }

                if (Zipper.ViewZipFiles(zipFilePath).Contains("Capsule.bcps") && !zipFilePath.StartsWith(CAPSULE_DIR + BLACKBOARD_DIRECTORY))
                {
                    using (FileStream tmpStream = new FileStream(tmpCapsuleFile, FileMode.Create))
                    {
                        int n;
                        // The upload is copied in 256 KB chunks to the temp file and deserialized
                        // from there.
                        byte[] buffer = new byte[1024 * 256];

                        while ((n = capsuleFile.Stream.Read(buffer, 0, buffer.Length)) != 0)
                        {
                            tmpStream.Write(buffer, 0, n);
                        }
                    }

                    // The variable holds every entry name in the archive, not only screens; the
                    // two projections below reduce them to media GUIDs and to procedure
                    // "<id>#!!#<description>" names, both without extension.
                    var allScreensInZip = Zipper.ViewZipFiles(zipFilePath);
                    var allMediaFilesInZip = allScreensInZip.Where(aaa => Path.GetExtension(aaa) == ".bmf").Select(i => Path.GetFileNameWithoutExtension(i));
                    var allProceduresInZip = allScreensInZip.Where(procedure => Path.GetExtension(procedure) == PROCEDURE_EXTENSION).Select(i => Path.GetFileNameWithoutExtension(i));

                    Capsule cpsToSave = SerializationHelper.DeserializeCapsuleFromStream(new FileStream(tmpCapsuleFile, FileMode.Open));
                    Capsule cpsOriginal = SerializationHelper.DeserializeCapsuleFromStream(Zipper.ReadFromZip(zipFilePath, "Capsule.bcps"));

                    // Screens and templates of each descriptor are combined into one table, so
                    // MergeScreens can test a GUID once whatever its category.
                    var tempOriginalScrList = new GenericSerializableHashtable<Guid, string>();
                    PopulateScreenAndTemplateList(cpsOriginal, tempOriginalScrList);
                    var tempToSaveScrList = new GenericSerializableHashtable<Guid, string>();
                    PopulateScreenAndTemplateList(cpsToSave, tempToSaveScrList);

                    MergeScreens(tempOriginalScrList, tempToSaveScrList, allScreensInZip, cpsOriginal, cpsToSave, GetListForAction);

                    // Media present in the zip but unknown to both descriptors gets fresh metadata
                    // stamped with the current time, added separately to each descriptor.
                    MergeMetadata(cpsOriginal.MediaMetaData, cpsToSave.MediaMetaData, allMediaFilesInZip, (id, orig, tosave, counter) =>
                        {
                            tosave.data.Add(id, new MediaMetaData() { FileName = id + ".bmf", LastModified = DateTime.Now, LastModifiedBinary = DateTime.Now.ToBinary() });
                            orig.data.Add(id, new MediaMetaData() { FileName = id + ".bmf", LastModified = DateTime.Now, LastModifiedBinary = DateTime.Now.ToBinary() });
                        });


                    // A procedure unknown to both descriptors is rebuilt from its XML in the
                    // archive, once for each list, so the two lists do not share an instance.
                    cpsToSave.ProceduresList = MergeProcedures(cpsOriginal.ProceduresList, cpsToSave.ProceduresList, allProceduresInZip, (procIdName, orig, tosave, counter) =>
                    {
                        tosave.Add(GetProcedureFromZip(zipFilePath, String.Join("#!!#", procIdName.Item1, procIdName.Item2)));
                        orig.Add(GetProcedureFromZip(zipFilePath, String.Join("#!!#", procIdName.Item1, procIdName.Item2)));
                    });

                    // Only the descriptor entry is rewritten; screen, media and procedure entries
                    // are left as they are.
                    using (Stream capsuleStream = SerializationHelper.SerializeCapsuleToStream(cpsToSave))
                    {
                        if (capsuleStream.CanSeek)
                            capsuleStream.Position = 0;

                        Zipper.WriteInZip(capsuleStream, zipFilePath, "Capsule.bcps", true);
                        capsuleStream.Flush();


                    }
                }
                else //It's a new capsule
                {
                    // A new capsule, or one in the blackboard folder, gets the uploaded stream
                    // written unchanged, without merging or rewinding.
                    Zipper.WriteInZip(capsuleFile.Stream, zipFilePath, "Capsule.bcps", true);
                }
            }
            catch (Exception ex)
            {
                // Deleting here and again in finally is harmless because File.Delete does not
                // throw for a file that no longer exists.
                if (File.Exists(tmpCapsuleFile))
                    File.Delete(tmpCapsuleFile);

                throw PackServerException(Localize.Me("Cannot Save Capsule"), ex);
            }
            finally
            {
                File.Delete(tmpCapsuleFile);
                CapsuleLock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Adds the screens first and then the templates into the same table.
        /// </summary>
        static void PopulateScreenAndTemplateList(Capsule capsule, GenericSerializableHashtable<Guid, string> tempScreenMaskList)
        {
            foreach (var s in capsule.ScreenList.Keys)
            {
                tempScreenMaskList.Add(s, capsule.ScreenList[s]);
            }
            foreach (var s in capsule.ScreenTemplateList.Keys)
            {
                tempScreenMaskList.Add(s, capsule.ScreenTemplateList[s]);
            }
        }

        /// <summary>
        /// Builds a CoreProcedure from the procedure XML stored at proc + PROCEDURE_EXTENSION. The
        /// type name is parsed case-sensitively, unlike the screen type in GetScreenInfo.
        /// </summary>
        static Procedures.CoreProcedure GetProcedureFromZip(string zipFilePath, string proc)
        {
            var procInfo = GetProcedureInfo(Zipper.ReadFromZip(zipFilePath, proc + PROCEDURE_EXTENSION));

            ProcedureType type = (ProcedureType)Enum.Parse(typeof(ProcedureType), procInfo.Item4);
            return new Procedures.CoreProcedure(procInfo.Item1, procInfo.Item2, procInfo.Item3, type);
        }

        /// <summary>
        /// Same pattern as RestoreMissingElementsList, but for procedure lists. A procedure found
        /// in original is added to tosave by reference, so both lists then hold the same object.
        /// Errors on a single entry are swallowed and the loop moves on.
        /// </summary>
        static void RestoreMissingProcedures(IEnumerable<string> proceduresFilesInZip, List<Procedures.CoreProcedure> tosave, List<Procedures.CoreProcedure> original, Action<Tuple<string,string>, List<Procedures.CoreProcedure>, List<Procedures.CoreProcedure>, int> addAction)
        {
            // If the zip holds exactly as many procedure entries as both lists, nothing is
            // restored.
            if (proceduresFilesInZip.Count() == original.Count && proceduresFilesInZip.Count() == tosave.Count)
                return;

            int counter = 1;

            foreach (var proc in proceduresFilesInZip)
            {
                try
                {
                    var procIdName = GetProcedureInfo(proc);
                    if (!tosave.Exists(x => x.Name == procIdName.Item1))
                    {
                        if (original.Exists(x => x.Name == procIdName.Item1))
                        {
                            // Find returns the first procedure with that name.
                            tosave.Add(original.Find(x => x.Name == procIdName.Item1));
                        }
                        else
                        {
                            addAction(procIdName, tosave, original, counter);
                            counter++;
                        }

                    }
                }
                catch (Exception)
                {
                }

            }
        }

        /// <summary>
        /// For each GUID in the zip missing from capsuleToSave, the original's value is copied, or
        /// addAction creates a new one. Guid.Parse sits outside the try, so a non-GUID name aborts
        /// the method, while other errors skip just that file.
        /// </summary>
        static void RestoreMissingElementsList<TKey, TValue>(IEnumerable<string> filesInZip, GenericSerializableHashtable<TKey, TValue> capsuleToSave, GenericSerializableHashtable<TKey, TValue> capsuleOriginal, Action<Guid, GenericSerializableHashtable<TKey, TValue>, GenericSerializableHashtable<TKey, TValue>, int> addAction)
        {
            if (filesInZip.Count() == capsuleOriginal.Count && filesInZip.Count() == capsuleToSave.Count)
                return;
            
            int counter = 1;
            foreach (var imgId in filesInZip)
            {
                Guid imageGuid = Guid.Parse(imgId);
                try
                {
                    if (!capsuleToSave.data.ContainsKey(imageGuid))
                    {
                        if (capsuleOriginal.data.ContainsKey(imageGuid))
                        {
                            capsuleToSave.data.Add(imageGuid, capsuleOriginal.data[imageGuid]);
                        }
                        else
                        {
                            addAction(imageGuid, capsuleToSave, capsuleOriginal, counter);
                            counter++;
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Writes the screen entry, replacing any previous one; the descriptor is not touched.
        /// SaveCapsule's MergeScreens later adds screens whose entries exist but are missing from
        /// the uploaded descriptor.
        /// </summary>
        public static void SaveScreen(ScreenFileInfo screenFile, BoardSecurityProfile currentUserSecurityProfile)
        {
            try
            {
                CapsuleLock.EnterWriteLock();

                CapsulesSecurity.RequestPermission(screenFile.CapsulePath, currentUserSecurityProfile, CapsulePermissionType.Write);

                // Accepts either a relative or a full capsule path; the full form is used
                // unchanged as the archive path.
                if (!screenFile.CapsulePath.Contains(CAPSULE_DIR))
                {
                    Zipper.WriteInZip(screenFile.Stream, CAPSULE_DIR + screenFile.CapsulePath, screenFile.ScreenGuid + SCREEN_EXTENSION_IN_ZIP, true);
                }
                else
                {
                    Zipper.WriteInZip(screenFile.Stream, screenFile.CapsulePath, screenFile.ScreenGuid + SCREEN_EXTENSION_IN_ZIP, true);
                }

            }
            catch (Exception ex)
            {
                throw PackServerException(Localize.Me("Cannot Save Screen"), ex);
            }
            finally
            {
                CapsuleLock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Writes an arbitrary entry named by SubPath, replacing any previous one, with the same
        /// path handling as SaveScreen.
        /// </summary>
        public static void SaveCapsuleContent(CapsuleContentFileInfo fileInfo, BoardSecurityProfile currentUserSecurityProfile)
        {
            try
            {
                CapsuleLock.EnterWriteLock();

                CapsulesSecurity.RequestPermission(fileInfo.CapsulePath, currentUserSecurityProfile, CapsulePermissionType.Write);

                if (!fileInfo.CapsulePath.Contains(CAPSULE_DIR))
                {
                    Zipper.WriteInZip(fileInfo.Stream, CAPSULE_DIR + fileInfo.CapsulePath, fileInfo.SubPath, true);
                }
                else
                {
                    Zipper.WriteInZip(fileInfo.Stream, fileInfo.CapsulePath, fileInfo.SubPath, true);
                }

            }
            catch (Exception ex)
            {
                throw PackServerException(Localize.Me("Cannot Save Capsule Content"), ex);
            }
            finally
            {
                CapsuleLock.ExitWriteLock();
            }
        }

        /// <summary>
        /// The procedure text is checked by CanSaveSecurityCriticalProcedures before the
        /// write-permission check on the capsule, so a refused procedure fails even for users who
        /// may write the capsule.
        /// </summary>
        public static void SaveCapsuleProcedure(string capsulePath, string procedurePath, string procedure, BoardSecurityProfile currentUserSecurityProfile)
        {
            try
            {
                CapsuleLock.EnterWriteLock();

                CapsulesSecurity.CanSaveSecurityCriticalProcedures(procedure, currentUserSecurityProfile);
                CapsulesSecurity.RequestPermission(capsulePath, currentUserSecurityProfile, CapsulePermissionType.Write);

                if (capsulePath.Contains(CAPSULE_DIR))
                    capsulePath = capsulePath.Replace(CAPSULE_DIR, "");
                using (Stream stream = SerializationHelper.FromStringToStream(procedure))
                {
                    if (stream.CanSeek)
                        stream.Position = 0;
                    Zipper.WriteInZip(stream, CAPSULE_DIR + capsulePath, procedurePath, true);
                }
            }
            catch (Exception ex)
            {
                throw PackServerException(Localize.Me("Cannot Save Procedure"), ex);
            }
            finally
            {
                CapsuleLock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Reads a procedure entry as text. If the exact entry cannot be read, the catch looks for
        /// a single entry whose name contains the procedure ID and reads that instead.
        /// </summary>
        public static string LoadCapsuleProcedure(string capsulePath, string procedurePath, BoardSecurityProfile currentUserSecurityProfile)
        {
            try
            {
                CapsuleLock.EnterReadLock();

                CapsulesSecurity.RequestPermission(capsulePath, currentUserSecurityProfile, CapsulePermissionType.Read);

                if (capsulePath.Contains(CAPSULE_DIR))
                    capsulePath = capsulePath.Replace(CAPSULE_DIR, "");
                using (Stream stream = Zipper.ReadFromZip(CAPSULE_DIR + capsulePath, procedurePath))
                {
                    return SerializationHelper.FromStreamToString(stream);
                }
            }
            catch (Exception ex)
            {
                #region tolerance for procedures within capsules endend with '.bpr.geo'
                try
                {
                    // The ID is the part of the last "/" segment before "#!!#". Matching is by
                    // substring, so ID "Calc" also matches an entry "Calculate#!!#...", and that
                    // counts as a duplicate. No match makes First throw, which is wrapped as
                    // "Cannot Open Procedure.".
                    string procFileName = procedurePath.Split('/').Last();
                    var infoProc = GetProcedureInfo(procFileName);

                    string procedureId = infoProc.Item1;

                    List<string> entriesInZip = Zipper.ViewZipFiles(CAPSULE_DIR + capsulePath);
                    var entriesMatching = entriesInZip.Where(f => f.Contains(procedureId)).ToList();

                    if (entriesMatching.Count > 1)
                        throw PackServerException(Localize.Me("Cannot Open Procedure. Duplicated procedure file."), ex);

                    using (Stream stream = Zipper.ReadFromZip(CAPSULE_DIR + capsulePath, entriesMatching.First()))
                    {
                        return SerializationHelper.FromStreamToString(stream);
                    }
                }
                catch (Exception ex2)
                {
                    throw PackServerException(Localize.Me("Cannot Open Procedure."), ex2);
                }
                #endregion
            }
            finally
            {
                CapsuleLock.ExitReadLock();
            }
        }

        /// <summary>
        /// Removes one entry from the archive under the write lock; the descriptor's procedure list
        /// is not changed here.
        /// </summary>
        public static void DeleteCapsuleProcedure(string capsulePath, string procedurePath, BoardSecurityProfile currentUserSecurityProfile)
        {
            try
            {
                CapsuleLock.EnterWriteLock();

                CapsulesSecurity.RequestPermission(capsulePath, currentUserSecurityProfile, CapsulePermissionType.Write);
                if (capsulePath.Contains(CAPSULE_DIR))
                    capsulePath = capsulePath.Replace(CAPSULE_DIR, "");
                Zipper.DeleteInZip(CAPSULE_DIR + capsulePath, procedurePath);
            }
            catch (Exception ex)
            {
                throw PackServerException(Localize.Me("Cannot Delete Procedure"), ex);
            }
            finally
            {
                CapsuleLock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Uses DatabaseProceduresLock rather than CapsuleLock. CheckProcedurePermission receives
        /// the procedure text and true, while the delete path passes null and false.
        /// </summary>
        public static void SaveDatabaseProcedure(string procedurePath, string databaseName, string procedure, BoardSecurityProfile currentUserSecurityProfile, string dbExtension)
        {

            try
            {
                DatabaseProceduresLock.EnterWriteLock();

                CapsulesSecurity.CheckProcedurePermission(procedure, currentUserSecurityProfile, true);

                using (Stream stream = SerializationHelper.FromStringToStream(procedure))
                {
                    if (stream.CanSeek)
                        stream.Position = 0;
                    Zipper.WriteInZip(stream, DATABASE_DIR + databaseName + dbExtension + @"\" + DBPROCEDURE_FILE, procedurePath, true);
                }
            }
            catch (Exception ex)
            {
                throw PackServerException(Localize.Me("Cannot Save Procedure"), ex);
            }
            finally
            {
                DatabaseProceduresLock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Returns the entry names of the database procedure archive without their extensions.
        /// </summary>
        public static List<string> GetDatabaseProcedures(string databaseName, BoardSecurityProfile currentUserSecurityProfile, string dbExtension)
        {
            try
            {
                DatabaseProceduresLock.EnterReadLock();

                List<string> result = new List<string>();
                var proceduresFile = DATABASE_DIR + databaseName + dbExtension + @"\" + DBPROCEDURE_FILE;

                List<string> allProcedures = Zipper.ViewZipFiles(proceduresFile);

                foreach (var procedure in allProcedures)
                {
                    // Only the extension is removed, so each result keeps any "#!!#" description
                    // part of the entry name.
                    result.Add(Path.GetFileNameWithoutExtension(procedure));                                  
                }
                return result;
            }
            catch (Exception ex)
            {
                throw PackServerException(Localize.Me("Cannot Open Procedure"), ex);
            }
            finally
            {
                DatabaseProceduresLock.ExitReadLock();
            }
        }


        /// <summary>
        /// Reads one entry of the database procedure archive as text, under the database procedures
        /// read lock.
        /// </summary>
        public static string LoadDatabaseProcedure(string procedurePath, string databaseName, BoardSecurityProfile currentUserSecurityProfile, string dbExtension)
        {
            try
            {
                DatabaseProceduresLock.EnterReadLock();
                using (Stream stream = Zipper.ReadFromZip(DATABASE_DIR + databaseName + dbExtension + @"\" + DBPROCEDURE_FILE, procedurePath))
                {
                    return SerializationHelper.FromStreamToString(stream);
                }
            }
            catch (Exception ex)
            {
                throw PackServerException(Localize.Me("Cannot Open Procedure"), ex);
            }
            finally
            {
                DatabaseProceduresLock.ExitReadLock();
            }
        }

        public static void DeleteDatabaseProcedure(string procedurePath, string databaseName, BoardSecurityProfile currentUserSecurityProfile, string dbExtension)
        {
            try
            {
                DatabaseProceduresLock.EnterWriteLock();

                CapsulesSecurity.CheckProcedurePermission(null, currentUserSecurityProfile, false);

                Zipper.DeleteInZip(DATABASE_DIR + databaseName + dbExtension + @"\" + DBPROCEDURE_FILE, procedurePath);
            }
            catch (Exception ex)
            {
                throw PackServerException(Localize.Me("Cannot Delete Procedure"), ex);
            }
            finally
            {
                DatabaseProceduresLock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Stores the media under "\Media\&lt;guid&gt;.bmf", replacing any existing entry with that
        /// GUID; GetMedia, DeleteMedia and IsMediaChanged build the same name.
        /// </summary>
        static public void AddMedia(MediaFileInfo mediaFile, BoardSecurityProfile currentUserSecurityProfile)
        {
            try
            {
                CapsuleLock.EnterWriteLock();

                CapsulesSecurity.RequestPermission(mediaFile.CapsulePath, currentUserSecurityProfile, CapsulePermissionType.Write);

                Zipper.WriteInZip(mediaFile.Stream, CAPSULE_DIR + mediaFile.CapsulePath, @"\Media\" + mediaFile.MediaGuid + ".bmf", true);
            }
            catch (Exception ex)
            {
                throw PackServerException(Localize.Me("Cannot Save File"), ex);
            }
            finally
            {
                CapsuleLock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Removes the media entry only; the descriptor's MediaMetaData entry is pruned later by
        /// MergeMetadata when the capsule is saved.
        /// </summary>
        static public void DeleteMedia(string capsuleFile, Guid mediaGuid, BoardSecurityProfile currentUserSecurityProfile)
        {
            try
            {
                CapsuleLock.EnterWriteLock();

                CapsulesSecurity.RequestPermission(capsuleFile, currentUserSecurityProfile, CapsulePermissionType.Write);

                Zipper.DeleteInZip(CAPSULE_DIR + capsuleFile, @"\Media\" + mediaGuid + ".bmf");
            }
            catch (Exception ex)
            {
                throw PackServerException(Localize.Me("Cannot Delete File"), ex);
            }
            finally
            {
                CapsuleLock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Opens the media entry and returns it with its length, under the read lock after a
        /// read-permission check.
        /// </summary>
        static public MediaFileInfo GetMedia(MediaFileRequest fileRequest, BoardSecurityProfile currentUserSecurityProfile)
        {
            try
            {
                CapsuleLock.EnterReadLock();

                CapsulesSecurity.RequestPermission(fileRequest.CapsulePath, currentUserSecurityProfile, CapsulePermissionType.Read);

                Stream fileStream = Zipper.ReadFromZip(CAPSULE_DIR + fileRequest.CapsulePath, @"\Media\" + fileRequest.MediaGuid + ".bmf");

                return new MediaFileInfo(fileStream, fileRequest.CapsulePath, fileRequest.MediaGuid, fileStream.Length);
            }
            catch (Exception ex)
            {
                throw PackServerException(Localize.Me("Cannot Read File"), ex);
            }
            finally
            {
                CapsuleLock.ExitReadLock();
            }
        }

        public static bool IsValidCapsulePath(string path)
        {
            // Path.GetExtension takes the text after the last dot, and == is an ordinal,
            // case-sensitive comparison, so "Q1.CPSX" is rejected.
            return Path.GetExtension(path) == CAPSULE_EXTENSION || Path.GetExtension(path) == BOARD_CAPSULE_EXTENSION;
        }

        /// <summary>
        /// Lock handling is split in two phases. The first try releases the write lock only when
        /// validation fails and rethrows the exception unchanged; the second phase copies the
        /// stream and releases the lock in finally. The lock is therefore held across both phases
        /// and released exactly once.
        /// </summary>
        static public void UploadCapsuleFile(CapsuleFileInfo cp, BoardSecurityProfile currentUserSecurityProfile)
        {
            Stream fileStream = cp.Stream;
            string relativePath = cp.CapsulePath;
            try
            {
                CapsuleLock.EnterWriteLock();

                CapsulesSecurity.RequestPermission(cp.CapsulePath, currentUserSecurityProfile, CapsulePermissionType.Write);

                if (!IsValidCapsulePath(relativePath))
                {
                    throw new BoardServerException(Localize.Me("Invalid Capsule Name."), BoardErrorCodes.InvalidCapsuleExtension);
                }
                if (File.Exists(CAPSULE_DIR + relativePath))
                {
                    if (cp.Overwrite)
                        File.Delete(CAPSULE_DIR + relativePath);
                    else
                        throw new BoardServerException(Localize.Me("Cannot Save Capsule."), BoardErrorCodes.CapsuleAlreadyExists);
                }
            }
            catch
            {
                CapsuleLock.ExitWriteLock();
                throw;
            }

            try
            {
                // FileMode.Create creates the file or truncates an existing one, and the stream is
                // copied in 1 KB chunks.
                using (FileStream targetStream = new FileStream(CAPSULE_DIR + relativePath, FileMode.Create))
                {
                    int bytesRead;
                    byte[] buffer = new byte[1024];

                    while ((bytesRead = fileStream.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        targetStream.Write(buffer, 0, bytesRead);
                    }
                }
            }
            catch (Exception ex)
            {
                throw PackServerException(Localize.Me("Cannot Save Capsule"), ex);
            }
            finally
            {
                CapsuleLock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Returns an open FileStream of the whole archive. The read lock is released before the
        /// caller reads it. FileInfo.OpenRead shares the file for reading only, so writes, moves or
        /// deletes of this capsule fail until the caller disposes the stream.
        /// </summary>
        static public CapsuleFileInfo DownloadCapsuleFile(CapsuleFileRequest fileRequest, BoardSecurityProfile currentUserSecurityProfile)
        {
            string relativePath = fileRequest.CapsulePath;
            try
            {
                CapsuleLock.EnterReadLock();

                CapsulesSecurity.RequestPermission(fileRequest.CapsulePath, currentUserSecurityProfile, CapsulePermissionType.Read);

                if (!IsValidCapsulePath(relativePath))
                {
                    throw new BoardServerException(Localize.Me("Cannot Read Capsule."), BoardErrorCodes.InvalidCapsuleExtension);
                }
                if (!File.Exists(CAPSULE_DIR + relativePath))
                {
                    throw new BoardServerException(Localize.Me("Cannot Read Capsule."), BoardErrorCodes.CapsuleDoesNotExist);
                }
            }
            catch
            {
                CapsuleLock.ExitReadLock();
                throw;
            }

            try
            {
                FileInfo fileToDownload = new FileInfo(CAPSULE_DIR + relativePath);
                return new CapsuleFileInfo(fileToDownload.OpenRead(), relativePath, fileToDownload.Length, false);
            }
            catch (Exception ex)
            {
                throw PackServerException(Localize.Me("Cannot Read Capsule"), ex);
            }
            finally
            {
                CapsuleLock.ExitReadLock();
            }
        }

        /// <summary>
        /// Validates under the write lock using CAPSULE_DIR + the path as passed, then copies after
        /// stripping CAPSULE_DIR. File.Copy without overwrite also throws if the destination
        /// appears in between.
        /// </summary>
        static public void CopyCapsuleFile(string sourcePath, string destinationPath, BoardSecurityProfile currentUserSecurityProfile)
        {
            try
            {
                CapsuleLock.EnterWriteLock();

                CapsulesSecurity.RequestPermission(sourcePath, currentUserSecurityProfile, CapsulePermissionType.Read);
                CapsulesSecurity.RequestPermission(destinationPath, currentUserSecurityProfile, CapsulePermissionType.Write);

                if (!IsValidCapsulePath(sourcePath) || !IsValidCapsulePath(destinationPath))
                {
                    throw new BoardServerException(Localize.Me("Cannot Copy Capsule."), BoardErrorCodes.InvalidCapsuleExtension);
                }
                if (!File.Exists(CAPSULE_DIR + sourcePath))
                {
                    throw new BoardServerException(Localize.Me("Cannot Copy Capsule."), BoardErrorCodes.CapsuleDoesNotExist);
                }
                if (File.Exists(CAPSULE_DIR + destinationPath))
                {
                    throw new BoardServerException(Localize.Me("Cannot Copy Capsule."), BoardErrorCodes.CapsuleAlreadyExists);
                }
            }
            catch (Exception)
            {
                CapsuleLock.ExitWriteLock();
                throw;
            }

            try
            {
            	string destPath = destinationPath; 
            	if (destinationPath.Contains(CAPSULE_DIR)) {
            		destPath = destPath.Replace(CAPSULE_DIR, "");
            	}
            	string srcPath = sourcePath;
            	if (sourcePath.Contains(CAPSULE_DIR)) {
            		srcPath = srcPath.Replace(CAPSULE_DIR, "");
            	}
            	File.Copy(CAPSULE_DIR + srcPath, CAPSULE_DIR + destPath);
            }
            catch (Exception ex)
            {
                throw PackServerException(Localize.Me("Cannot Copy Capsule"), ex);
            }
            finally
            {
                CapsuleLock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Moves the capsule file and returns the refreshed tree through the private overload,
        /// which takes no lock, because the write lock is still held.
        /// </summary>
        public static FullSelectableDirectory RenameCapsule(string oldPath, string newPath, BoardSecurityProfile currentUserSecurityProfile)
        {
            try
            {
                CapsuleLock.EnterWriteLock();

                CapsulesSecurity.RequestPermission(oldPath, currentUserSecurityProfile, CapsulePermissionType.Read);
                CapsulesSecurity.RequestPermission(newPath, currentUserSecurityProfile, CapsulePermissionType.Write);

                if (!IsValidCapsulePath(oldPath) || !IsValidCapsulePath(newPath))
                {
                    throw new BoardServerException(Localize.Me("Cannot Rename Capsule."), BoardErrorCodes.InvalidCapsuleExtension);
                }
                if (!File.Exists(CAPSULE_DIR + oldPath))
                {
                    throw new BoardServerException(Localize.Me("Cannot Rename Capsule."), BoardErrorCodes.CapsuleDoesNotExist);
                }
                if (File.Exists(CAPSULE_DIR + newPath))
                {
                    throw new BoardServerException(Localize.Me("Cannot Rename Capsule."), BoardErrorCodes.CapsuleAlreadyExists);
                }
            }
            catch (Exception)
            {
                CapsuleLock.ExitWriteLock();
                throw;
            }

            try
            {
                File.Move(CAPSULE_DIR + oldPath, CAPSULE_DIR + newPath);
                return GetCapsulesTree(currentUserSecurityProfile);
            }
            catch (Exception ex)
            {
                throw PackServerException(Localize.Me("Cannot Rename Capsule"), ex);
            }
            finally
            {
                CapsuleLock.ExitWriteLock();
            }
        }

        /// <summary>
        /// A missing capsule file is not an error: the tree is still rebuilt and returned.
        /// </summary>
        static public FullSelectableDirectory DeleteCapsule(string path, BoardSecurityProfile currentUserSecurityProfile)
        {
            try
            {
                CapsuleLock.EnterWriteLock();

                CapsulesSecurity.RequestPermission(path, currentUserSecurityProfile, CapsulePermissionType.Write);

                if (!IsValidCapsulePath(path))
                {
                    throw new BoardServerException(Localize.Me("Cannot Delete Capsule."), BoardErrorCodes.InvalidCapsuleExtension);
                }
                if (File.Exists(CAPSULE_DIR + path))
                {
                    File.Delete(CAPSULE_DIR + path);
                }
                return GetCapsulesTree(currentUserSecurityProfile);
            }
            catch (Exception ex)
            {
                throw PackServerException(Localize.Me("Cannot Delete Capsule"), ex);
            }
            finally
            {
                CapsuleLock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Creates the capsule root if missing, then builds the tree from folder rights when folder
        /// profiles are enabled, or from the security profile otherwise.
        /// </summary>
        static private FullSelectableDirectory GetCapsulesTree(BoardSecurityProfile currentSecurityProfile)
        {

            if (!Directory.Exists(CAPSULE_DIR))
                Directory.CreateDirectory(CAPSULE_DIR);

            if (ServerSettings.Default.IsSecurityFolderProfileEnabled)
                return FolderProfileBasedTreeBuilder.BuildTree(new DirectoryInfo(CAPSULE_DIR), new SortedDictionary<string, TSECURITYACCESS>(currentSecurityProfile.GetFolderRights()));
            else
                return SecurityProfileBasedTreeBuilder.BuildTree(new DirectoryInfo(CAPSULE_DIR), false, currentSecurityProfile);
        }

        /// <summary>
        /// For a BasicConnect license with ignoreProfile set, the user's profile is replaced by one
        /// allowing the main folder and all subfolders. Exceptions here are not wrapped by
        /// PackServerException.
        /// </summary>
        public static FullSelectableDirectory GetCapsulesTree(BoardSecurityProfile currentUserSecurityProfile, bool ignoreProfile)
        {
            try
            {
                CapsuleLock.EnterReadLock();

                if (ignoreProfile && currentUserSecurityProfile.License == LicenseType.BasicConnect)
                    currentUserSecurityProfile = new BoardSecurityProfile
                                                     {
                                                         AllowCapsulesMainFolder = true,
                                                         AllowCapsulesFolders = CapsulesAccessMode.AllowAccessToAllSubFolders
                                                     };

                return GetCapsulesTree(currentUserSecurityProfile);
            }
            finally
            {
                CapsuleLock.ExitReadLock();
            }

        }

        /// <summary>
        /// Rekeys the profile's folder rights as upper-case full paths: "\" maps to the directory
        /// of capsuleBasePath, and other keys are combined with it. For example, base
        /// "C:\B\Capsules\" maps "\" to "C:\B\CAPSULES" and "Sales" to "C:\B\CAPSULES\SALES". Two
        /// keys that differ only in case throw on Add.
        /// </summary>
        public static bool RequestPermission(string targetPath, BoardSecurityProfile profile, CapsulePermissionType requestedPermission, string capsuleBasePath)
        {
            // Reconstructs the full path for the requested folder and normalizes it
            Dictionary<string, TSECURITYACCESS> fullPathRights = new Dictionary<string, TSECURITYACCESS>(StringComparer.OrdinalIgnoreCase);
            var folderRights = profile.GetFolderRights();
            foreach (var pair in folderRights)
                fullPathRights.Add(pair.Key == "\\" ? Path.GetDirectoryName(capsuleBasePath).ToUpper() : System.IO.Path.Combine(capsuleBasePath, pair.Key).ToUpper(), pair.Value);

            return RequestPermission(targetPath, fullPathRights, requestedPermission == CapsulePermissionType.Read ? TSECURITYACCESS.ALLOW_READ : TSECURITYACCESS.ALLOW_WRITE, true);
        }

        /// <summary>
        /// Checks only the target's immediate parent folder, with no inheritance from higher
        /// folders, and relies on the numeric order of TSECURITYACCESS. Without fullPath,
        /// CAPSULE_DIR becomes "\": "…Capsules\Sales\Q1.cpsx" gives parent "\SALES", "Q1.cpsx"
        /// gives "\", and "Sales\Q1.cpsx" gives "SALES".
        /// </summary>
        public static bool RequestPermission(string targetPath, Dictionary<string, TSECURITYACCESS> rights, TSECURITYACCESS requestedPermission, bool fullPath = false)
        {
            if (targetPath == null)
                return false;

            targetPath = targetPath.ToUpper();

            string parentPath = Path.GetDirectoryName(fullPath ? targetPath : targetPath.Replace(CAPSULE_DIR.ToUpper(), "\\"));
            // Path.GetDirectoryName returns an empty string or null for root-level names, so both
            // are mapped to the "\" key used for the capsule root.
            if (string.IsNullOrEmpty(parentPath))
                parentPath = "\\";

            return parentPath != null && rights != null && rights.ContainsKey(parentPath) && rights[parentPath] >= requestedPermission;
        }

        /// <summary>
        /// Builds the full folder tree with no security filtering, under the read lock.
        /// </summary>
        public static FullSelectableDirectory GetCapsulesTreeStructure()
        {
            try
            {
                CapsuleLock.EnterReadLock();
                return FullTreeBuilder.BuildTree(new DirectoryInfo(CAPSULE_DIR));
            }
            finally
            {
                CapsuleLock.ExitReadLock();
            }
        }

        /// <summary>
        /// Creates the folder only when neither a folder nor a file already has that name, so an
        /// existing name is silently accepted.
        /// </summary>
        static public FullSelectableDirectory MakeDirectory(string path, BoardSecurityProfile currentUserSecurityProfile)
        {
            try
            {
                CapsuleLock.EnterWriteLock();

                string fullPath = path.Contains(CAPSULE_DIR) ? path : CAPSULE_DIR + path;

                CapsulesSecurity.RequestPermission(path, currentUserSecurityProfile, CapsulePermissionType.Write);

                if (!Directory.Exists(fullPath) && !File.Exists(fullPath))
                    Directory.CreateDirectory(fullPath);

                return GetCapsulesTree(currentUserSecurityProfile);
            }
            catch (Exception ex)
            {
                throw PackServerException(Localize.Me("Cannot Create Directory"), ex);
            }
            finally
            {
                CapsuleLock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Directory.Delete with recursive set removes every capsule and subfolder inside; a
        /// missing folder is not an error.
        /// </summary>
        static public FullSelectableDirectory DeleteDirectory(string path, BoardSecurityProfile currentUserSecurityProfile)
        {
            try
            {
                CapsuleLock.EnterWriteLock();

                CapsulesSecurity.RequestPermission(path, currentUserSecurityProfile, CapsulePermissionType.Write);

                if (Directory.Exists(CAPSULE_DIR + path))
                {
                    Directory.Delete(CAPSULE_DIR + path, true);
                }
                return GetCapsulesTree(currentUserSecurityProfile);
            }
            catch (Exception ex)
            {
                throw PackServerException(Localize.Me("Cannot Delete Directory"), ex);
            }
            finally
            {
                CapsuleLock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Checks read permission on the old path and write permission on the new one, then moves
        /// the folder with its contents.
        /// </summary>
        static public FullSelectableDirectory RenameDirectory(string oldPath, string newPath, BoardSecurityProfile currentUserSecurityProfile)
        {
            try
            {
                CapsuleLock.EnterWriteLock();

                CapsulesSecurity.RequestPermission(oldPath, currentUserSecurityProfile, CapsulePermissionType.Read);

                CapsulesSecurity.RequestPermission(newPath, currentUserSecurityProfile, CapsulePermissionType.Write);

                if (!Directory.Exists(CAPSULE_DIR + oldPath))
                {
                    throw new BoardServerException(Localize.Me("Cannot Rename Directory."), BoardErrorCodes.DirectoryDoesNotExist);
                }
                if (Directory.Exists(CAPSULE_DIR + newPath))
                {
                    throw new BoardServerException(Localize.Me("Cannot Rename Directory."), BoardErrorCodes.DirectoryAlreadyExist);
                }
                Directory.Move(CAPSULE_DIR + oldPath, CAPSULE_DIR + newPath);
                return GetCapsulesTree(currentUserSecurityProfile);
            }
            catch (Exception ex)
            {
                throw PackServerException(Localize.Me("Cannot Rename Directory"), ex);
            }
            finally
            {
                CapsuleLock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Removes the screen entry only. The next SaveCapsule drops the screen from the
        /// descriptor's lists, because MergeChanges finds no entry for it.
        /// </summary>
        static public void DeleteScreen(string capsuleFile, Guid screenGuid, BoardSecurityProfile currentUserSecurityProfile)
        {
            try
            {
                CapsuleLock.EnterWriteLock();

                CapsulesSecurity.RequestPermission(capsuleFile, currentUserSecurityProfile, CapsulePermissionType.Write);
                Zipper.DeleteInZip(CAPSULE_DIR + capsuleFile, screenGuid + SCREEN_EXTENSION_IN_ZIP);
            }
            catch (Exception ex)
            {
                throw PackServerException(Localize.Me("Cannot Delete Screen"), ex);
            }
            finally
            {
                CapsuleLock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Reads the incoming stream to its end and discards the bytes, without any lock or
        /// permission check.
        /// </summary>
        public static void ConsumeStream(DummyStreamInfo cp)
        {
            Stream fileStream = cp.Stream;

            byte[] buffer = new byte[1024];
            while (fileStream.Read(buffer, 0, buffer.Length) > 0)
            {
            }
        }

        /// <summary>
        /// Checks permission and holds the write lock, then passes the full archive path to the
        /// private worker.
        /// </summary>
        public static void RenameCapsuleDatabases(string path, List<RenameDatabaseName> renameDbList, BoardSecurityProfile currentUserSecurityProfile)
        {
            try
            {
                CapsuleLock.EnterWriteLock();
                CapsulesSecurity.RequestPermission(path, currentUserSecurityProfile, CapsulePermissionType.Write);
                RenameCapsuleDatabases(CAPSULE_DIR + path, renameDbList);
            }
            finally
            {
                CapsuleLock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Calls the worker without a lock or permission check; cpsPath must already be a full
        /// archive path.
        /// </summary>
        public static void LocalRenameCapsuleDatabases(string cpsPath, List<RenameDatabaseName> renameDbList)
        {
            RenameCapsuleDatabases(cpsPath, renameDbList);
        }

        /// <summary>
        /// First rewrites database names in each serialized screen layout of the descriptor and
        /// saves it. Then it rewrites each screen and procedure entry, writing back only the
        /// entries whose text changed.
        /// </summary>
        static void RenameCapsuleDatabases(string cpsPath, List<RenameDatabaseName> renameDbList)
        {
            try
            {
                Capsule cps;
                using (Stream capsuleStream = Zipper.ReadFromZip(cpsPath, "Capsule.bcps"))
                {
                    cps = SerializationHelper.DeserializeCapsuleFromStream(capsuleStream);
                }

                foreach (var serializedScreenLayout in cps.ScreenTilesConfiguration.Configurations.Values)
                {
                    string newLayout = RenameDatabasesUtilities.RenameScreenDatabases(serializedScreenLayout.SerializedLayout, renameDbList);
                    serializedScreenLayout.SerializedLayout = newLayout;
                }

                using (Stream newCpsStream = SerializationHelper.SerializeCapsuleToStream(cps))
                {
                    if (newCpsStream.CanSeek)
                        newCpsStream.Position = 0;
                    Zipper.WriteInZip(newCpsStream, cpsPath, "Capsule.bcps", true);
                    newCpsStream.Flush();
                }

                // The archive is listed again after the descriptor was rewritten; the extension
                // filters below keep only screen and procedure entries.
                foreach (var fileName in Zipper.ViewZipFiles(cpsPath))
                {
                    bool isScreen = Path.GetExtension(fileName).Equals(SCREEN_EXTENSION_IN_ZIP);
                    bool isProc = Path.GetExtension(fileName).Equals(PROCEDURE_EXTENSION);

                    if (isScreen || isProc)
                    {
                        using (Stream oldScrCapsule = Zipper.ReadFromZip(cpsPath, fileName))
                        {
                            string oldContent = SerializationHelper.FromStreamToString(oldScrCapsule);
                            string newContent = RenameDatabasesUtilities.RenameScreenDatabases(oldContent, renameDbList);

                            if (oldContent != newContent)
                            {
                                using (Stream newScrStream = SerializationHelper.FromStringToStream(newContent, isScreen))
                                {
                                    Zipper.WriteInZip(newScrStream, cpsPath, fileName, true);
                                }
                            }
                        }
                    }   
                }
            }
            catch (Exception ex)
            {
                throw PackServerException(Localize.Me("Cannot Rename Databases"), ex);
            }
        }

        /// <summary>
        /// Board exceptions pass through unchanged, so codes such as ResourceIsLocked reach the
        /// client. For zip and file-system errors the original message is appended: "Cannot Save
        /// Screen" with an IOException saying "in use" becomes "Cannot Save Screen (in use)". Other
        /// errors get only the desired message.
        /// </summary>
        static Exception PackServerException(string desiredMessage, Exception ex)
        {
            if (ex is BoardException)
                return ex;

            string message = desiredMessage ?? string.Empty;
            if (ex is ZipException || ex is IOException || ex is UnauthorizedAccessException || ex is PathTooLongException || ex is DirectoryNotFoundException || ex is FileNotFoundException || ex is NotSupportedException)
                message += " (" + (ex.Message ?? string.Empty) + ")";

            return new BoardServerException(message, ex) { ErrorCode = (int)BoardErrorCodes.BoardException };
        }
    }
}
