/*
 * Holds the state of a running Board session: connection flags, current host and user, open
 * capsule and screen, and copied items. It also caches per-database data dictionaries, security
 * settings and screen hashes. Current returns the context attached to the current server operation
 * when there is one; otherwise it returns a single lazily created static context. Each cache
 * dictionary is guarded by locking the dictionary itself. Data dictionaries fall back to a disk
 * cache when they are missing from memory. Properties that drive the UI (design mode, procedure
 * running, user messages) raise PropertyChanged, while most others are plain auto-properties that
 * raise nothing.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Threading;
using BoardSharedStructures;
using BoardSharedStructures.Security;
using BoardUtilities;
using KeyFileController;
using Procedures;
using Procedures.Action;

namespace BoardBaseClasses {

    /// <summary>
    /// The state of the running Board application: the host, the user, the capsule and screens open,
    /// the data dictionaries loaded. One per application; on the server one per operation
    /// (BoardSilverlightOperationContext).
    /// </summary>
    public class BoardContext : IBoardContext, INotifyPropertyChanged {

        private static readonly object s_lock = new object();
        private static BoardContext s_current;

        /// <summary>
        /// The context of the current operation on the server, else the one of the application.
        /// </summary>
        public static BoardContext Current {
            // The operation context wins only when it carries a BoardContext. Otherwise the shared
            // instance is created under s_lock, so concurrent first calls still produce exactly
            // one static context.
            get {
                BoardSilverlightOperationContext operationContext = BoardSilverlightOperationContext.Current;
                if (operationContext != null && operationContext.CurrentBoardContext != null)
                    return operationContext.CurrentBoardContext;
                lock (s_lock) {
                    if (s_current == null)
                        s_current = CreateNew();
                    return s_current;
                }
            }
        }

        /// <summary>
        /// Returns a fresh context that is not stored in s_current, so Current does not return it.
        /// </summary>
        public static BoardContext CreateNew() {
            return new BoardContext();
        }

        /// <summary>
        /// A new GUID per context instance, fixed for the instance's lifetime.
        /// </summary>
        private readonly string m_instanceUniqueID = Guid.NewGuid().ToString();
        private readonly Dictionary<string, DataDictionary> m_dataDictionaries = new Dictionary<string, DataDictionary>();
        private readonly Dictionary<string, DbSecuritySettings> m_dbSecuritySettings = new Dictionary<string, DbSecuritySettings>();
        private readonly Dictionary<Guid, string> m_screenHashes = new Dictionary<Guid, string>();
        /// <summary>
        /// Non-null while a procedure runs; at most one window is held at a time.
        /// </summary>
        private IProcedureRunningWindow m_procedureRunningWindow;
        private bool m_isDesignMode;
        /// <summary>
        /// Never null: the AvailableUserMessages setter substitutes an empty list for null.
        /// </summary>
        private List<MailboxMessage> m_availableUserMessages = new List<MailboxMessage>();

        /// <summary>
        /// Protected so contexts are obtained through Current or CreateNew. Collections start empty
        /// rather than null, and CheckChanges starts true.
        /// </summary>
        protected BoardContext() {
            WatchedLayouts = new List<DataViewLayout>();
            BlockStatisticalFunctionsEnablingProp = new List<BlockStatisticalFunctionsEnablingProperties>();
            FolderAccessRights = new Dictionary<string, TSECURITYACCESS>();
            AvailableDatabases = new ObservableCollection<string>();
            StartupParameters = new StartupParameters();
            ProcedureRunnersContext = new ProcedureRunnersContext();
            CheckChanges = true;
        }

        #region state

        public List<BlockStatisticalFunctionsEnablingProperties> BlockStatisticalFunctionsEnablingProp { get; set; }
        public bool ClusteringEnabled { get; set; }
        public short RunningDataEntries { get; set; }
        public List<DataViewLayout> WatchedLayouts { get; set; }
        public bool IsBigBeng { get; set; }
        public string ServerCultureInfo { get; set; }
        public int OpenedModalWindows { get; set; }
        public bool IsThereAModalWinOpen { get { return OpenedModalWindows > 0; } }
        public string MachineCookie { get; set; }
        public string InstanceUniqueID { get { return m_instanceUniqueID; } }
        public string BackupDirectory { get; set; }
        public bool DenyLayout { get; set; }
        public bool DenySelect { get; set; }
        public bool DenyExportAndPrint { get; set; }
        public bool DenyProcedureEditing { get; set; }
        public bool IsBroadcastingEnabled { get; set; }
        public ProcedureRunnersContext ProcedureRunnersContext { get; set; }
        public bool IsServer { get; set; }
        public bool IsProxyService { get; set; }
        public bool IsFaultedState { get; set; }

        /// <summary>
        /// One of the few state properties that raises a change notice when set.
        /// </summary>
        public bool IsDesignMode {
            get { return m_isDesignMode; }
            set { m_isDesignMode = value; NotifyPropertyChanged("IsDesignMode"); }
        }

        public Nullable<Guid> CurrentLayoutOnNexelDesigner { get; set; }
        public bool IsFullScreenMode { get; set; }
        public bool CheckChanges { get; set; }
        public bool MustClearSLPSettings { get; set; }
        public ControlConfigurationProperties CopiedFormattingSettings { get; set; }
        public ISimpleAction CopiedProcedureAction { get; set; }
        public RowFormat CopiedBlockFormat { get; set; }
        public Procedure CopiedProcedure { get; set; }
        public CrawlerStatusEnum CrawlerStatus { get; set; }
        public Guid SessionID { get; set; }
        public string UserProfileCulture { get; set; }
        public bool RedirectedConnection { get; set; }
        public string RedirectedHostName { get; set; }
        public BoardClaim Claim { get; set; }
        public bool NexelEnabled { get; set; }
        public bool BeamEnabled { get; set; }
        public string CorporateColors { get; set; }
        public string ToolboxCustomization { get; set; }
        public bool AllowCorporateIdentityDesign { get; set; }
        public Dictionary<string, TSECURITYACCESS> FolderAccessRights { get; set; }
        public KeyController ClientLicense { get; set; }
        public LicenseType AssignedLicenseType { get; set; }
        public bool IsAdministrator { get; set; }
        public ObservableCollection<string> AvailableDatabases { get; set; }
        public StartupParameters StartupParameters { get; set; }
        public Capsule CurrentCapsule { get; set; }
        public BlackBoardCapsule CurrentBlackBoardCapsule { get; set; }
        public Screen CurrentScreen { get; set; }
        public HostDescription SelectedHost { get; set; }
        public bool UseLocalDll { get; set; }
        public bool AllowValet { get; set; }
        public bool IsSecurityFolderProfileEnabled { get; set; }

        /// <summary>
        /// A null value becomes an empty list. The three derived message properties are notified
        /// too, because they are computed from this list and have no setters of their own.
        /// </summary>
        public List<MailboxMessage> AvailableUserMessages {
            get { return m_availableUserMessages; }
            set {
                m_availableUserMessages = value ?? new List<MailboxMessage>();
                NotifyPropertyChanged("AvailableUserMessages");
                NotifyPropertyChanged("AvailableUserMessagesToDisplay");
                NotifyPropertyChanged("AvailableUserMessagesCount");
                NotifyPropertyChanged("AvailableUserMessagesDisplay");
            }
        }

        /// <summary>
        /// The messages for the user to read: those that are not executed by the client itself.
        /// </summary>
        public IEnumerable<MailboxMessage> AvailableUserMessagesToDisplay {
            // A lazy query that is re-evaluated on each enumeration, so it always reflects the
            // current list.
            get { return m_availableUserMessages.Where(m => !m.ExecutableMessage); }
        }

        public int AvailableUserMessagesCount {
            get { return AvailableUserMessagesToDisplay.Count(); }
        }

        /// <summary>
        /// Returns an empty string for zero, so no badge is shown; with 3 displayable messages it
        /// returns "3" in the current culture.
        /// </summary>
        public string AvailableUserMessagesDisplay {
            get {
                int count = AvailableUserMessagesCount;
                return count > 0 ? count.ToString(CultureInfo.CurrentCulture) : string.Empty;
            }
        }

        #endregion

        #region application and host

        /// <summary>
        /// Null when there is no WPF Application, for example in a process without one.
        /// </summary>
        public System.Windows.Threading.Dispatcher UIDispatcher {
            get { return Application.Current != null ? Application.Current.Dispatcher : null; }
        }

        public Window MainWindow {
            get { return Application.Current != null ? Application.Current.MainWindow : null; }
        }

        /// <summary>
        /// Falls back to (0,0) when there is no main window.
        /// </summary>
        public Point GetMainWindowPosition() {
            Window main = MainWindow;
            return main != null ? new Point(main.Left, main.Top) : new Point(0, 0);
        }

        public FlowDirection ApplicationFlowDirection {
            get {
                // A UserProfileCulture of "ar-SA" is right-to-left and gives RightToLeft. An
                // unknown culture name makes the CultureInfo constructor throw.
                CultureInfo culture = string.IsNullOrEmpty(UserProfileCulture)
                    ? CultureInfo.CurrentUICulture
                    : new CultureInfo(UserProfileCulture);
                return culture.TextInfo.IsRightToLeft ? FlowDirection.RightToLeft : FlowDirection.LeftToRight;
            }
        }

        public bool IsWebEnvironment {
            // True when the WPF application runs hosted in a browser.
            get { return BrowserInteropHelper.IsBrowserHosted; }
        }

        public bool IsConnected {
            get { return SelectedHost != null && SelectedHost.IsConnected; }
        }

        /// <summary>
        /// dd = hostname + service + version
        /// </summary>
        public string ConnectedHost {
            get {
                // With Host "srv" and BasePort 9700 this returns "srv:9700"; with no host selected
                // it returns an empty string.
                if (SelectedHost == null)
                    return string.Empty;
                return SelectedHost.Host + ":" + SelectedHost.BasePort;
            }
        }

        public bool RunsInWindowsDomain {
            // On a machine outside a domain, UserDomainName equals the machine name, so the names
            // are compared case-insensitively to detect that case.
            get { return !string.Equals(Environment.UserDomainName, Environment.MachineName, StringComparison.OrdinalIgnoreCase); }
        }

        public string CurrentWindowsUser {
            get { return Environment.UserDomainName + "\\" + Environment.UserName; }
        }

        public void SetClientLicense(KeyController license) {
            ClientLicense = license;
        }

        public HostDescription GetCurrentHostDescription() {
            return SelectedHost;
        }

        public string GetCurrentUsername() {
            return GetCurrentUsername(SelectedHost);
        }

        public string GetCurrentUsername(HostDescription hd) {
            if (hd != null && hd.ProvidesPassword)
                return hd.Username;
            return CurrentWindowsUser;
        }

        #endregion

        #region procedures

        public bool AProcedureIsRunning {
            get { return m_procedureRunningWindow != null; }
        }

        /// <summary>
        /// Refuses a second window while one is registered, returning false and keeping the
        /// existing one. Callers should treat false as meaning another procedure is already
        /// running.
        /// </summary>
        public bool SetProcedureRunningWindow(IProcedureRunningWindow window) {
            if (m_procedureRunningWindow != null)
                return false;
            m_procedureRunningWindow = window;
            NotifyPropertyChanged("AProcedureIsRunning");
            return true;
        }

        public void CloseProcedureRunningWindow() {
            // The field is cleared before Close is called, so code that runs while the window
            // closes already sees no running procedure, and a repeated call closes nothing twice.
            IProcedureRunningWindow window = m_procedureRunningWindow;
            m_procedureRunningWindow = null;
            if (window != null)
                window.Close();
            NotifyPropertyChanged("AProcedureIsRunning");
        }

        /// <summary>
        /// ProcedureRunnersContext is an auto-property, so changes to its contents are announced
        /// through this explicit call.
        /// </summary>
        public void NotifyProcedureRunners() {
            NotifyPropertyChanged("ProcedureRunnersContext");
        }

        #endregion

        #region screens

        /// <summary>
        /// One hash per screen GUID; adding again overwrites the previous hash.
        /// </summary>
        public void AddScreenHash(Guid scr, string hash) {
            lock (m_screenHashes) {
                m_screenHashes[scr] = hash;
            }
        }

        public void RemoveScreenHash(Guid scr) {
            lock (m_screenHashes) {
                m_screenHashes.Remove(scr);
            }
        }

        public bool ContainsScreenHash(Guid scr) {
            lock (m_screenHashes) {
                return m_screenHashes.ContainsKey(scr);
            }
        }

        public bool HasSameScreenHash(Guid scr, string hashToCompare) {
            lock (m_screenHashes) {
                string hash;
                // Returns false when the screen has no stored hash. Otherwise the strings are
                // compared ordinally, and null matches only a stored null.
                return m_screenHashes.TryGetValue(scr, out hash) && hash == hashToCompare;
            }
        }

        /// <summary>
        /// to be used as debug.only EXPERIMENTAL
        /// </summary>
        public List<Screen> GetAllScreens() {
            List<Screen> screens = new List<Screen>();
            if (CurrentCapsule != null) {
                // Includes both screens and templates of the current capsule. The current screen
                // is added only if it is not already among them, so it is never listed twice.
                screens.AddRange(CurrentCapsule.Screens.Values);
                screens.AddRange(CurrentCapsule.Templates.Values);
            }
            if (CurrentScreen != null && !screens.Contains(CurrentScreen))
                screens.Add(CurrentScreen);
            return screens;
        }

        public Capsule GetCapsuleFromScreenID(Guid screenID) {
            Capsule capsule = CurrentCapsule;
            // Only the current capsule is searched. A current screen that belongs to no capsule
            // yields null here even though GetScreen finds it.
            if (capsule != null && (capsule.Screens.ContainsKey(screenID) || capsule.Templates.ContainsKey(screenID)))
                return capsule;
            return null;
        }

        public bool DoesTheScreenExist(Guid screenID) {
            return GetScreen(screenID) != null;
        }

        /// <summary>
        /// Looks in this order: capsule screens, then capsule templates, then the current screen by
        /// its Guid. It returns null if none match.
        /// </summary>
        public Screen GetScreen(Guid screenID) {
            Capsule capsule = CurrentCapsule;
            if (capsule != null) {
                if (capsule.Screens.ContainsKey(screenID))
                    return capsule.Screens[screenID];
                if (capsule.Templates.ContainsKey(screenID))
                    return capsule.Templates[screenID];
            }
            if (CurrentScreen != null && CurrentScreen.Guid == screenID)
                return CurrentScreen;
            return null;
        }

        #endregion

        #region data dictionaries

        /// <summary>
        /// To prevent NULL items: a dictionary not in memory is looked for in the disk cache.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public DataDictionary GetDataDictionary(string dbName) {
            // Synchronized locks the whole context, so concurrent calls run one at a time and the
            // same database is never loaded from disk twice at once. The lock on the dictionary
            // additionally guards against other methods that touch it.
            DataDictionary dd;
            lock (m_dataDictionaries) {
                if (m_dataDictionaries.TryGetValue(dbName, out dd))
                    return dd;
            }
            // A null result from the disk cache is not stored, so the next call tries the disk
            // again.
            dd = DataDictionary.Deserialize(dbName);
            if (dd != null) {
                lock (m_dataDictionaries) {
                    m_dataDictionaries[dbName] = dd;
                }
            }
            return dd;
        }

        public void SetDataDictionary(string dbName, DataDictionary dd) {
            lock (m_dataDictionaries) {
                // A null dd is stored as well. A stored null makes GetDataDictionary return null
                // from memory without consulting the disk, and only non-null dictionaries are
                // written to the disk cache.
                m_dataDictionaries[dbName] = dd;
            }
            if (dd != null)
                dd.SaveInCache(dbName);
        }

        public void RemoveDataDictionary(string dbName) {
            lock (m_dataDictionaries) {
                m_dataDictionaries.Remove(dbName);
            }
        }

        public Dictionary<string, DataDictionary> GetLoadedDictionaries() {
            lock (m_dataDictionaries) {
                // Returns a snapshot copy, so callers can enumerate it while other threads change
                // the cache. The DataDictionary objects themselves are shared, not copied.
                return new Dictionary<string, DataDictionary>(m_dataDictionaries);
            }
        }

        public string GetCacheVersion(string databaseName) {
            DataDictionary dd;
            lock (m_dataDictionaries) {
                m_dataDictionaries.TryGetValue(databaseName, out dd);
            }
            // Looks only in memory and never loads from disk. It returns an empty string when the
            // database is not loaded or has no version.
            return dd != null && dd.CacheVersion != null ? dd.CacheVersion : string.Empty;
        }

        public void ClearRAMDictionaries() {
            lock (m_dataDictionaries) {
                // Clears memory only; files written by SaveInCache stay and are reloaded by
                // GetDataDictionary on demand.
                m_dataDictionaries.Clear();
            }
        }

        /// <summary>
        /// Empties all three in-memory caches, each under its own lock.
        /// </summary>
        public void ClearCache() {
            ClearRAMDictionaries();
            lock (m_dbSecuritySettings) {
                m_dbSecuritySettings.Clear();
            }
            lock (m_screenHashes) {
                m_screenHashes.Clear();
            }
        }

        public DbSecuritySettings GetDbSecuritySettings(string dbName) {
            lock (m_dbSecuritySettings) {
                DbSecuritySettings settings;
                return m_dbSecuritySettings.TryGetValue(dbName, out settings) ? settings : null;
            }
        }

        public void SetDbSecuritySettings(string dbName, DbSecuritySettings settings) {
            lock (m_dbSecuritySettings) {
                m_dbSecuritySettings[dbName] = settings;
            }
        }

        public void PreloadDataDictionaryAsync(string dbName, Screen screen, InvokeCallbackDelegate BeforeInvoke, InvokeCallbackDelegate AfterInvoke, Dispatcher UIDispatcher) {
            // GetDataDictionary is run on a thread-pool thread through the delegate's BeginInvoke,
            // and its result is discarded. The call exists only to fill the in-memory cache before
            // the screen needs it.
            GetDDDelegate getDD = GetDataDictionary;
            InvokeOnUI(UIDispatcher, BeforeInvoke, screen);
            getDD.BeginInvoke(dbName, ar => {
                // EndInvoke rethrows any exception from the load, in which case AfterInvoke is not
                // called.
                getDD.EndInvoke(ar);
                InvokeOnUI(UIDispatcher, AfterInvoke, screen);
            }, null);
        }

        public void PreloadDataDictionariesAsync(List<string> dbNames, Screen screen, InvokeCallbackDelegate BeforeInvoke, InvokeCallbackDelegate AfterInvoke, Dispatcher UIDispatcher) {
            // Loads the databases one after another in a single background call. A failure stops
            // the remaining loads and skips AfterInvoke.
            GetDDsDelegate getDDs = dbs => { foreach (string db in dbs) GetDataDictionary(db); };
            InvokeOnUI(UIDispatcher, BeforeInvoke, screen);
            getDDs.BeginInvoke(dbNames, ar => {
                getDDs.EndInvoke(ar);
                InvokeOnUI(UIDispatcher, AfterInvoke, screen);
            }, null);
        }

        private static void InvokeOnUI(Dispatcher dispatcher, InvokeCallbackDelegate callback, Screen screen) {
            if (callback == null)
                return;
            // Dispatcher.Invoke is synchronous, so the background thread waits until the UI thread
            // has run the callback. The callback is called directly when there is no dispatcher or
            // when the caller is already on the dispatcher thread.
            if (dispatcher != null && !dispatcher.CheckAccess())
                dispatcher.Invoke(callback, screen);
            else
                callback(screen);
        }

        #endregion

        #region layouts

        /// <summary>
        /// Invalidate all opened layouts
        /// </summary>
        public void InvalidateLayouts() {
            // Passes Guid.Empty and null as the layout to skip and the database filter for every
            // screen that GetAllScreens returns.
            foreach (Screen scr in GetAllScreens())
                InvalidateLayouts(scr, Guid.Empty, null);
        }

        public void InvalidateLayouts(Screen scr) {
            InvalidateLayouts(scr, Guid.Empty, null);
        }

        public void InvalidateLayouts(Guid scr) {
            InvalidateLayouts(scr, Guid.Empty, null);
        }

        public void InvalidateLayouts(Guid scr, Guid doNotInvalidateThisLayout) {
            InvalidateLayouts(scr, doNotInvalidateThisLayout, null);
        }

        public void InvalidateLayouts(Guid scr, Guid doNotInvalidateThisLayout, string invalidateOnlyThisDb) {
            // Does nothing when the GUID names no known screen.
            Screen screen = GetScreen(scr);
            if (screen != null)
                InvalidateLayouts(screen, doNotInvalidateThisLayout, invalidateOnlyThisDb);
        }

        /// <summary>
        /// Invalidate all opened layouts bound on this screen
        /// </summary>
        public void InvalidateLayouts(Screen scr, Guid doNotInvalidateThisLayout, string invalidateOnlyThisDb) {
            if (scr == null || scr.ScreenObjects == null)
                return;
            // The controls are collected into a snapshot once, so both passes see the same
            // controls even if ScreenObjects changes meanwhile.
            List<IBoardToolboxControlWithLayout> layouts = scr.ScreenObjects.OfType<IBoardToolboxControlWithLayout>().ToList();
            // Every control gets PreviewLayoutInvalidated before any control gets
            // LayoutInvalidated, so all previews finish before the first real invalidation.
            foreach (IBoardToolboxControlWithLayout layout in layouts)
                layout.PreviewLayoutInvalidated(doNotInvalidateThisLayout, invalidateOnlyThisDb);
            foreach (IBoardToolboxControlWithLayout layout in layouts)
                layout.LayoutInvalidated(doNotInvalidateThisLayout, invalidateOnlyThisDb);
        }

        #endregion

        /// <summary>
        /// Back to the state of a new context: no user, capsule, screen or dictionary.
        /// </summary>
        public void ResetMe() {
            // The procedure window is closed first, then the caches are cleared. Collections are
            // replaced with new instances, so code holding the old ones keeps stale contents.
            // Host, licence, deny flags and startup parameters are left as they were.
            CloseProcedureRunningWindow();
            ClearCache();
            Claim = null;
            SessionID = Guid.Empty;
            IsAdministrator = false;
            IsFaultedState = false;
            CurrentCapsule = null;
            CurrentBlackBoardCapsule = null;
            CurrentScreen = null;
            CurrentLayoutOnNexelDesigner = null;
            FolderAccessRights = new Dictionary<string, TSECURITYACCESS>();
            AvailableDatabases = new ObservableCollection<string>();
            WatchedLayouts = new List<DataViewLayout>();
            // Goes through the setter so the message count and badge bindings are notified.
            AvailableUserMessages = new List<MailboxMessage>();
            OpenedModalWindows = 0;
            RunningDataEntries = 0;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropertyChanged(string propertyName) {
            // Copied to a local variable so an unsubscription between the null check and the call
            // cannot leave a null handler.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
