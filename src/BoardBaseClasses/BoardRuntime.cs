using System;
using System.Collections.Generic;
using System.ComponentModel;
using Procedures;
using BoardSharedStructures;
using BoardSharedStructures.BoardBaseClasses;
using System.Windows.Threading;
using System.Windows;
using BoardUtilities;
using BoardSilverlightSharedStructures;
using System.Collections.ObjectModel;
using BoardSharedStructures.Security;
using Procedures.Action;
using KeyFileController;
using System.Runtime.CompilerServices;

namespace BoardBaseClasses {

    /// <summary>
    /// It has the same shape as GetDataDictionary(string), so that lookup can be invoked through
    /// this delegate.
    /// </summary>
    internal delegate DataDictionary GetDDDelegate(string db);
    /// <summary>
    /// This is the batch counterpart. It takes several database names and returns nothing.
    /// </summary>
    internal delegate void GetDDsDelegate(List<string> dbs);

    public interface IBoardConfigurableControl {
        ControlConfigurationProperties ConfigurationProperties{ get; set; }
    }

    /// <summary>
    /// This is the signature of the BeforeInvoke and AfterInvoke callbacks passed to both preload
    /// methods. Each receives the Screen given to the preload.
    /// </summary>
    public delegate void InvokeCallbackDelegate(Screen scr);
    public interface IBoardBaseWindow {
        bool IsOfficeAddIn { get; set; }
    }

    /// <summary>
    /// Handling periodical save before close, a la Blend
    /// </summary>
    public interface ISaveAndClose {
        /// <summary>
        /// Determines whether the current window can close.
        /// </summary>
        bool CanClose();

        /// <summary>
        /// Closes the current window.
        /// </summary>
        void Close();

        /// <summary>
        /// Save the work
        /// </summary>
        bool Save();
    }

    /// <summary>
    /// This is the application-wide context. It inherits the data dictionary repository contract
    /// and adds session, security, clipboard and layout state.
    /// </summary>
    public interface IBoardContext : IDataDictionaryRepository {
        List<BlockStatisticalFunctionsEnablingProperties> BlockStatisticalFunctionsEnablingProp { get; set; }
        bool ClusteringEnabled { get; set; }
        /// <summary>
        /// This is declared short, so it holds at most 32767.
        /// </summary>
        short RunningDataEntries { get; set; }
        List<DataViewLayout> WatchedLayouts { get; set; }
        bool IsBigBeng { get; set; }
        string ServerCultureInfo { get; set; }
        /// <summary>
        /// This is a count rather than a flag, so every open must be paired with a close. Nested
        /// modal windows each add one.
        /// </summary>
        int OpenedModalWindows { get; set; }
        bool IsThereAModalWinOpen { get; }
        string MachineCookie { get; set; }
        string InstanceUniqueID { get; }
        string BackupDirectory { get; set; }
        bool DenyLayout { get; set; }
        bool DenySelect { get; set; }
        bool DenyExportAndPrint { get; set; }
        bool DenyProcedureEditing { get; set; }
        bool IsBroadcastingEnabled { get; set; }

        ProcedureRunnersContext ProcedureRunnersContext { get; set; }

        bool IsServer { get; set; }
        bool IsProxyService { get; set; }

        bool AProcedureIsRunning { get; }

        bool SetProcedureRunningWindow(IProcedureRunningWindow window);
        void CloseProcedureRunningWindow();

        /// <summary>
        /// Hashes are stored per screen Guid. HasSameScreenHash compares a given hash against the
        /// stored one.
        /// </summary>
        void AddScreenHash(Guid scr, string hash);
        void RemoveScreenHash(Guid scr);
        bool ContainsScreenHash(Guid scr);
        bool HasSameScreenHash(Guid scr, string hashToCompare);
        void NotifyProcedureRunners();
        Point GetMainWindowPosition();

        /// <summary>
        /// UI objects must be touched only on this dispatcher's thread. Results from background
        /// preloads have to be marshalled through it.
        /// </summary>
        System.Windows.Threading.Dispatcher UIDispatcher { get; }
        Window MainWindow { get; }

        FlowDirection ApplicationFlowDirection { get; }
        bool IsFaultedState { get; set; }
        bool IsDesignMode { get; set; }

        /// <summary>
        /// The value is nullable, so null stays distinct from every Guid, including Guid.Empty.
        /// </summary>
        Nullable<Guid> CurrentLayoutOnNexelDesigner { get; set; }

        bool IsFullScreenMode { get; set; }
        bool CheckChanges { get; set; }

        bool MustClearSLPSettings { get; set; }

        /// <summary>
        /// Each Copied member holds a single item, so setting it replaces whatever was copied
        /// before.
        /// </summary>
        ControlConfigurationProperties CopiedFormattingSettings { get; set; }
        ISimpleAction CopiedProcedureAction { get; set; }
        RowFormat CopiedBlockFormat { get; set; }

        Procedure CopiedProcedure { get; set; }

        bool IsWebEnvironment { get; }
        bool IsConnected { get; }
        CrawlerStatusEnum CrawlerStatus { get; set; }
        Guid SessionID { get; set; }
        string UserProfileCulture { get; set; }
        bool RedirectedConnection { get; set; }
        string RedirectedHostName { get; set; }

        BoardClaim Claim { get; set; }

        bool NexelEnabled { get; set; }
        bool BeamEnabled { get; set; }
        string CorporateColors { get; set; }
        string ToolboxCustomization { get; set; }
        bool AllowCorporateIdentityDesign { get; set; }

        Dictionary<string, TSECURITYACCESS> FolderAccessRights { get; set; }

        KeyController ClientLicense { get; set; }
        LicenseType AssignedLicenseType { get; set; }


        bool IsAdministrator { get; set; }

        /// <summary>
        /// dd = hostname + service + version
        /// </summary>
        string ConnectedHost { get; }

        int AvailableUserMessagesCount { get; }
        string AvailableUserMessagesDisplay { get; }
        IEnumerable<MailboxMessage> AvailableUserMessagesToDisplay { get; }

        List<MailboxMessage> AvailableUserMessages { get; set; }

        /// <summary>
        /// Adds and removes on this collection notify the views bound to it. Assigning a new
        /// collection reaches those views only through PropertyChanged.
        /// </summary>
        ObservableCollection<string> AvailableDatabases { get; set; }


        StartupParameters StartupParameters { get; set; }
        Capsule CurrentCapsule { get; set; }

        BlackBoardCapsule CurrentBlackBoardCapsule { get; set; }
        Screen CurrentScreen { get; set; }

        HostDescription SelectedHost { get; set; }

        bool RunsInWindowsDomain { get; }

        bool UseLocalDll { get; set; }

        string CurrentWindowsUser { get; }

        void SetClientLicense(KeyController license);
        HostDescription GetCurrentHostDescription();

        string GetCurrentUsername();
        string GetCurrentUsername(HostDescription hd);

        /// <summary>
        /// to be used as debug.only EXPERIMENTAL
        /// </summary>
        List<Screen> GetAllScreens();

        Capsule GetCapsuleFromScreenID(Guid screenID);

        bool DoesTheScreenExist(Guid screenID);
        Screen GetScreen(Guid screenID);


        /// <summary>
        /// For maintenance purposes, to downsize RAM used.
        /// It clears the "in-ram" dictionaries.
        /// </summary>
        void ClearRAMDictionaries();

        /// <summary>
        /// Brutally clears all memory. Keep this for when user is saving rules
        /// or does something drastical with dictionaries. it doesn't clear dateTime.tmr file.
        /// </summary>
        void ClearCache();

        /// <summary>
        /// Get a database security settings
        /// </summary>
        /// <param name="dbName"></param>
        DbSecuritySettings GetDbSecuritySettings(string dbName);

        /// <summary>
        /// Set a database security settings
        /// </summary>
        /// <param name="dbName"></param>
        /// <param name="settings"></param>
        void SetDbSecuritySettings(string dbName, DbSecuritySettings settings);

        bool AllowValet { get; set; }

        bool IsSecurityFolderProfileEnabled { get; set; }

        /// <summary>
        /// To prevent NULL items...
        /// </summary>
        /// <param name="dbName"></param>
        [MethodImpl(MethodImplOptions.Synchronized)]
        DataDictionary GetDataDictionary(string dbName);

        /// <summary>
        /// Storing a datadictionary in the local machine. Run in background and it does not care about the flag that says it it in publish or in development
        /// the idea behind this method is to try to store a dataDictionary object (which is heavyweight) only when it is heavy to construct (the constructor re-parse all the SQL rules and create table informations)
        /// the dataDictionary is stored locally to allow the application to start faster when UNCHANGED data are stored and accessed over a latent network.
        /// </summary>
        /// <param name="dbName"></param>
        /// <param name="dd"></param>
        void SetDataDictionary(string dbName, DataDictionary dd);
        /// <summary>
        /// This removes one cached dictionary. GetLoadedDictionaries returns the dictionaries
        /// currently held, keyed by string.
        /// </summary>
        void RemoveDataDictionary(string dbName);
        Dictionary<string, DataDictionary> GetLoadedDictionaries();

        /// <summary>
        /// Gets the versioning associated to the database.
        /// Used when loading a cached layout to be sure that applicationpath, timestamp and other variables are set correctly.
        /// </summary>
        /// <param name="databaseName"></param>
        string GetCacheVersion(string databaseName);

        /// <summary>
        /// Preload in background and wait while the action screen is being initialized.
        /// </summary>
        /// <param name="dbName"></param>
        /// <param name="screen"></param>
        void PreloadDataDictionaryAsync(string dbName, Screen screen, InvokeCallbackDelegate BeforeInvoke, InvokeCallbackDelegate AfterInvoke, Dispatcher UIDispatcher);
        /// <summary>
        /// This is the list form of PreloadDataDictionaryAsync. It uses the same callbacks and
        /// dispatcher, with one Screen shared by all the names.
        /// </summary>
        void PreloadDataDictionariesAsync(List<string> dbNames, Screen screen, InvokeCallbackDelegate BeforeInvoke, InvokeCallbackDelegate AfterInvoke, Dispatcher UIDispatcher);

        /// <summary>
        /// Invalidate all opened layouts
        /// </summary>
        void InvalidateLayouts();

        /// <summary>
        /// Invalidate all opened layouts bound on this screen
        /// </summary>
        /// <param name="scr"></param>
        /// <param name="doNotInvalidateThisLayout">Useful when a layout is using a paging system and is changing the rowindex</param>
        void InvalidateLayouts(Screen scr, Guid doNotInvalidateThisLayout, string invalidateOnlyThisDb);
        /// <summary>
        /// The shorter overloads take the Screen or its Guid. The longest adds one layout to skip
        /// and one database to limit the invalidation to.
        /// </summary>
        void InvalidateLayouts(Screen scr);
        void InvalidateLayouts(Guid scr);
        void InvalidateLayouts(Guid scr, Guid doNotInvalidateThisLayout);
        void InvalidateLayouts(Guid scr, Guid doNotInvalidateThisLayout, string invalidateOnlyThisDb);

        /// <summary>
        /// It has the same signature as INotifyPropertyChanged.PropertyChanged, but this interface
        /// does not extend INotifyPropertyChanged.
        /// </summary>
        event PropertyChangedEventHandler PropertyChanged;

        void ResetMe();
    }

    public interface IMasterLayout {
        Guid ID { get; }
        MasterSelection MasterSelection { get; set; }
        bool IsMasterLayout { get; set; }
        Guid OwnerScreen {get; }

        /// <summary>
        /// Executed when a layout bound to a MasterLayout finish to Layout the information.
        /// In this way, the MasterLayout has the change to inform other bound layouts that they might re-layout
        /// </summary>
        void LayoutResult();
    }
}
