/*
 * Holds server-side configuration as change-notifying properties over private fields, and decides
 * where that configuration is read from and written to on disk. Most setters store the value and
 * then call NotifyPropertyChanged. A few setters or getters normalise values: a trailing
 * backslash, trimmed text, a floor of 1, and a timeout repaired on read. Two secrets are kept only
 * as Base64 text made by the private Encrypt helper and read back through Decrypt, with their
 * plain-text views hidden from designer serialization. Static members pick the config file beside
 * the entry assembly, preferring versioned names, and cache one loaded instance in Default until
 * ResetPendingChanges drops it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using BoardBaseClasses;
using BoardUtilities;
using System.Security.Cryptography;

namespace BoardSharedStructures
{
    /// <summary>
    /// Parameters for server side which are stored to XML file: server_config.xml
    /// </summary>
    public class ServerSettings : BoardSettings
    {
        
        /// <summary>
        /// The version number is built into the file names used by FilePathToLoad, FilePathToSave,
        /// SaveToCustomPath and LoadFromCustomPath; with the value 2, the version loops there test
        /// only the server_config_v2.xml name before any fallback.
        /// </summary>
        public const int CURRENTVERSION = 2;
        public const string BOARD_NAMESPACE = BoardDataContractNamespace.CS;

        #region start

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public bool EnableWinAuth { get { return m_WinAuth; } set { m_WinAuth = value; NotifyPropertyChanged("EnableWinAuth"); } }
        
        bool m_ForceSHA1;
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public bool ForceSHA1 { get { return m_ForceSHA1; } set { m_ForceSHA1 = value; NotifyPropertyChanged("ForceSHA1"); } }
        /// <summary>
        /// The setter appends a backslash to any non-null value that lacks one, so "d:\data" is
        /// stored as "d:\data\" while "d:\data\" is kept as is; null stays null. The field's
        /// initial "c:\" already ends in a backslash, so skipping the setter there still keeps the
        /// rule.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public string BoardPath { get { return m_BoardPath; } set { m_BoardPath = value; if (m_BoardPath != null && !m_BoardPath.EndsWith("\\")) m_BoardPath += "\\"; NotifyPropertyChanged("BoardPath"); } }
        string m_CrawlerSecurityProfile;
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public string CrawlerSecurityProfile { get { return m_CrawlerSecurityProfile; } set { m_CrawlerSecurityProfile = value; NotifyPropertyChanged("CrawlerSecurityProfile"); } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public int MaxCachedMailboxes { get { return m_MaxCachedMailboxes; } set { m_MaxCachedMailboxes = value; NotifyPropertyChanged("MaxCachedMailboxes"); } }
        /// <summary>
        /// Obsolete with the error flag set, so any compiled reference fails; the getter always
        /// answers 5, and the setter discards the value and only raises the notification.
        /// </summary>
        [Obsolete("Il caching delle procedures dava dei problemi in caso di replace del DB", true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int MaxCachedDBProcedures { get { return 5; } set { NotifyPropertyChanged("MaxCachedDBProcedures"); } }

        List<String> m_DBToPreload;

        /// <summary>
        /// The getter creates an empty list on first access when the field is null, so callers
        /// never receive null. The returned list is the stored one, so adding to it changes the
        /// settings without any notification.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public List<String> DBToPreload { get { return m_DBToPreload ?? (m_DBToPreload = new List<string>()); } set { m_DBToPreload = value; NotifyPropertyChanged("DBToPreload"); } }

        

        /// <summary>
        /// Array mirror of DBToPreload: reading copies the list, so edits to the returned array are
        /// not kept, and writing replaces the list with a new one built from the array. The write
        /// goes through the DBToPreload setter, so the "DBToPreload" notification is raised twice
        /// per assignment.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public string[] SerializableDBToPreload { get { return DBToPreload.ToArray(); } set { DBToPreload = new List<string>(value); NotifyPropertyChanged("DBToPreload"); } }

        string _backupDirectory;
        string _customPath;
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public string BackupDirectory
        {
            get { return _backupDirectory; }
            set
            {
                // Leading and trailing whitespace is removed before storing, so " D:\Backup "
                // becomes "D:\Backup"; null is stored unchanged.
                if (value != null)
                    value = value.Trim();
                _backupDirectory = value;
                NotifyPropertyChanged("BackupDirectory");
            }
        }

        /// <summary>
        /// Number of days to wait before deleting and/or moving files of backups older than N days.
        /// To disable simply specify 0
        /// </summary>
        int _backupToArchive;
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public int BackupExpirationDays { get { return _backupToArchive; } set { _backupToArchive = value; NotifyPropertyChanged("BackupExpirationDays"); } }
        /// <summary>
        /// Unlike its neighbours, this setter stores the value without calling
        /// NotifyPropertyChanged.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public string AvoidIndexingDBs { get { return m_AvoidIndexingDBs; } set { m_AvoidIndexingDBs = value; } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public bool DisableRAMCubes { get { return m_DisableRAMCubes; } set { m_DisableRAMCubes = value; NotifyPropertyChanged("DisableRAMCubes"); } }

        bool m_DisableRAMCubes;

        /// <summary>
        /// Obsolete with the error flag set: reads always return null, and writes are discarded
        /// apart from raising the notification.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Obsolete("", true)]
        [SkipChangeTracking]
        public TheobaldSettings TheobaldSettings { get { return null; } set { NotifyPropertyChanged("TheobaldSettings"); } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public bool UseLDAP { get { return m_UseLDAP; } set { m_UseLDAP = value; NotifyPropertyChanged("UseLDAP"); } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public string LDAP_Path { get { return m_LDAP_Path; } set { m_LDAP_Path = value; NotifyPropertyChanged("LDAP_Path"); } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public bool LDAP_UseSearchFilter { get { return m_LDAP_UseSearchFilter; } set { m_LDAP_UseSearchFilter = value; NotifyPropertyChanged("LDAP_UseSearchFilter"); } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public string LDAP_SearchFilter { get { return m_LDAP_SearchFilter; } set { m_LDAP_SearchFilter = value; NotifyPropertyChanged("LDAP_SearchFilter"); } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public bool LDAP_IsAnonymous { get { return m_LDAP_IsAnonymous; } set { m_LDAP_IsAnonymous = value; NotifyPropertyChanged("LDAP_IsAnonymous"); } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public string LDAP_User { get { return m_LDAP_User; } set { m_LDAP_User = value; NotifyPropertyChanged("LDAP_User"); } }
        /// <summary>
        /// Holds the Base64 text produced by Encrypt, never the plain password; LDAP_Password is
        /// the plain-text view and writes through this property.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public string LDAP_Encp { get { return m_LDAP_Encp; } set { m_LDAP_Encp = value; NotifyPropertyChanged("LDAP_Encp"); } }

        bool m_UseLDAP;
        string m_LDAP_Path;
        bool m_LDAP_UseSearchFilter;
        string m_LDAP_SearchFilter;
        string m_LDAP_User;
        string m_LDAP_Encp;

        /// <summary>
        /// The LogEncryptionPassword setter increments this counter on every assignment, before it
        /// stores the new encrypted value, so each password change moves it up by one.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public int LogEncryptionFileCounter { get { return m_LogEncryptionFileCounter; } set { m_LogEncryptionFileCounter = value; NotifyPropertyChanged("LogEncryptionFileCounter"); } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public string LogEncryptionPassword_Encp { get { return m_LogEncryptionPassword_Encp; } set { m_LogEncryptionPassword_Encp = value; NotifyPropertyChanged("LogEncryptionPassword_Encp"); } }
        /// <summary>
        /// Reading decrypts LogEncryptionPassword_Encp. If that throws CryptographicException, the
        /// stored text is cleared to null, raising its notification, and "" is returned, so from
        /// then on the value reads as "". Writing bumps LogEncryptionFileCounter first and then
        /// stores Encrypt(value), which is null for null or "" input.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string LogEncryptionPassword { get { string result = String.Empty; try { result = Decrypt(LogEncryptionPassword_Encp); } catch (CryptographicException) { LogEncryptionPassword_Encp = null; result = String.Empty; } return result; } set { LogEncryptionFileCounter += 1; LogEncryptionPassword_Encp = Encrypt(value); NotifyPropertyChanged("LogEncryptionPassword"); } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string LDAP_Password
        {
            get
            {
                string result = String.Empty;
                try
                {
                    // An empty or null LDAP_Encp takes Decrypt's early path and yields "" without
                    // touching the decryption call.
                    result = Decrypt(LDAP_Encp);
                }
                catch (CryptographicException)
                {
                    // Clearing the stored text makes the next read take Decrypt's empty-input path
                    // instead of failing again; the assignment raises the LDAP_Encp notification.
                    LDAP_Encp = null; result = String.Empty;
                }
                return result;
            }
            set
            {
                // A null or empty password becomes a null LDAP_Encp, which later reads back as "";
                // unlike the log password, no counter is changed here.
                LDAP_Encp = Encrypt(value);
                NotifyPropertyChanged("LDAP_Password");
            }
        }



        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public string LDAP_BaseDN { get { return m_LDAP_BaseDN; } set { m_LDAP_BaseDN = value; NotifyPropertyChanged("LDAP_BaseDN"); } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public bool EnableWindowsEncryption { get { return m_EnableWindowsEncryption; } set { m_EnableWindowsEncryption = value; NotifyPropertyChanged("EnableWindowsEncryption"); } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public bool EnableExternalAccess { get { return m_EnableExternalAccess; } set { m_EnableExternalAccess = value; NotifyPropertyChanged("EnableExternalAccess"); } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public bool EnableSSL { get { return m_EnableSSL; } set { m_EnableSSL = value; NotifyPropertyChanged("EnableSSL"); } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public string AzureSAS { get { return m_AzureSAS; } set { m_AzureSAS = value; NotifyPropertyChanged("AzureSAS"); } }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public byte[] CertificateThumbprint { get { return m_CertificateThumbprint; } set { m_CertificateThumbprint = value; NotifyPropertyChanged("CertificateThumbprint"); } }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public bool ManagePassword { get { return _managePassword; } set { _managePassword = value; NotifyPropertyChanged("ManagePassword"); } }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public int PasswordHistory { get { return _passwordHistory; } set { _passwordHistory = value; NotifyPropertyChanged("PasswordHistory"); } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public int PasswordExpirationDays { get { return _passwordExpirationDays; } set { _passwordExpirationDays = value; NotifyPropertyChanged("PasswordExpirationDays"); } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public int MaxPasswordFails { get { return _maxPasswordFails; } set { _maxPasswordFails = value; NotifyPropertyChanged("MaxPasswordFails"); } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public int RetryAfterMinutes { get { return _retryAfterMinutes; } set { _retryAfterMinutes = value; NotifyPropertyChanged("RetryAfterMinutes"); } }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public bool EnableAutoUpdater { get { return m_EnableAutoUpdater; } set { m_EnableAutoUpdater = value; NotifyPropertyChanged("EnableAutoUpdater"); } }
     

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public bool EnableMaster { get { return m_EnableMaster; } set { m_EnableMaster = value; NotifyPropertyChanged("EnableMaster"); } }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public bool EnableWebService { get { return m_EnableWebService; } set { m_EnableWebService = value; NotifyPropertyChanged("EnableWebService"); } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public bool WebServiceSSL { get { return m_WebServiceSSL; } set { m_WebServiceSSL = value; NotifyPropertyChanged("WebServiceSSL"); } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public int WebServicePort { get { return m_WebServicePort; } set { m_WebServicePort = value; NotifyPropertyChanged("WebServicePort"); } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public bool CloudEnabled { get { return m_cloud; } set { m_cloud = value; NotifyPropertyChanged("CloudEnabled"); } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public bool EnableWebServiceMetadata { get { return m_EnableWebServiceMetadata; } set { m_EnableWebServiceMetadata = value; NotifyPropertyChanged("EnableWebServiceMetadata"); } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public byte[] WebServiceCertificateThumbprint { get { return m_WebServiceCertificateThumbprint; } set { m_WebServiceCertificateThumbprint = value; NotifyPropertyChanged("WebServiceCertificateThumbprint"); } }
        /// <summary>
        /// Values below 1 are raised to 1, so 0 or -5 is stored as 1, while 64 is kept as is.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public int MaxConcurrentCalls { get { return m_MaxConcurrentCalls; } set { m_MaxConcurrentCalls = Math.Max(value, 1); NotifyPropertyChanged("MaxConcurrentCalls"); } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public int BasePort { get { return m_BasePort; } set { m_BasePort = value; NotifyPropertyChanged("BasePort"); } }
        
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public int MaxRowsUpperLimit { get { return m_MaxRowsUpperLimit; } set { m_MaxRowsUpperLimit = value; NotifyPropertyChanged("MaxRowsUpperLimit"); } }
        /// <summary>
        /// Obsolete with the error flag set and excluded by XmlIgnore; the getter is fixed at 3 and
        /// the setter is empty, so not even a notification is raised.
        /// </summary>
        [SkipChangeTracking]
        [Obsolete("", true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [XmlIgnore]
        public int MaxCachedDB { get { return 3; } set { } }
        /// <summary>
        /// The getter repairs values below 20: a stored 10, or 0, is overwritten with 480 and 480
        /// is returned, without a change notification; 20 and above come back unchanged. The setter
        /// accepts any value, so the correction happens only on the next read.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public int WriteTimeout { get { if (m_WriteTimeout < 20) return m_WriteTimeout = 480; else return m_WriteTimeout; } set { m_WriteTimeout = value; NotifyPropertyChanged("WriteTimeout"); } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public bool KeepAlive { get { return m_KeepAlive; } set { m_KeepAlive = value; NotifyPropertyChanged("KeepAlive"); } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public bool MinimizeDTBCache { get { return m_MinimizeDTBCache; } set { m_MinimizeDTBCache = value; NotifyPropertyChanged("MinimizeDTBCache"); } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public int MDXMaxChunkSize { get { return _mdxMaxChunkSize; } set { _mdxMaxChunkSize = value; NotifyPropertyChanged("MDXMaxChunkSize"); } }
        int _mdxMaxChunkSize = 200000;

        string _licenseFile = "";
        /// <summary>
        /// Exposes the raw _licenseFile value, which is empty when no file was chosen; LicenseFile
        /// below adds the directory search. Setting through here raises only this property's
        /// notification, not those of the two license flags.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public string LicenseFileSerialize { get { return _licenseFile; } set { _licenseFile = value; NotifyPropertyChanged("LicenseFileSerialize"); } }

        /// <summary>
        /// When _licenseFile is null or empty, the getter looks for a *.key file and returns the
        /// first path that GetFiles yields. The search runs in the folder of _customPath when
        /// SaveToCustomPath or LoadFromCustomPath has set it, and otherwise in the entry assembly's
        /// folder. It returns null when there is no match, and any exception during the search is
        /// swallowed, also giving null. An explicitly set value is returned without checking that
        /// the file exists.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string LicenseFile {
            get {
                if (String.IsNullOrEmpty(_licenseFile))
                {
                    try
                    {
                        // The entry-assembly check comes before _customPath is consulted, so with
                        // no entry assembly the search ends with null even if a custom path is
                        // known.
                        var asm = Assembly.GetEntryAssembly();
                        if (asm == null)
                            return null;
                        // _customPath holds a config file path, so GetDirectoryName below yields
                        // the folder that the config was last saved to or loaded from.
                        var location = _customPath;
                        if (string.IsNullOrEmpty(location))
                            location = asm.Location;

                        var files = System.IO.Directory.GetFiles(Path.GetDirectoryName(location), "*.key");
                        if (files != null && files.Length > 0)
                            return files[0];
                    }
                    catch { }
                    return null;
                }
                else
                    return _licenseFile;
            }
            // Three notifications are raised because IsLicenseFileSet and IsLicenseFilePresent are
            // both computed from the same field.
            set { _licenseFile = value; NotifyPropertyChanged("LicenseFile"); NotifyPropertyChanged("IsLicenseFileSet"); NotifyPropertyChanged("IsLicenseFilePresent"); } 
        }
        /// <summary>
        /// True only for an explicit non-empty value; a .key file found by the directory search
        /// does not count.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsLicenseFileSet { get { return !String.IsNullOrEmpty(_licenseFile); } }
        /// <summary>
        /// Goes through the LicenseFile getter, so it is true for either an explicit value or a
        /// discovered .key file, and it repeats the directory search on every read.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsLicenseFilePresent { get { return !String.IsNullOrEmpty(this.LicenseFile); } }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public bool BetaFeaturesEnabled { get { return m_betaFeaturesEnabled; } set {  m_betaFeaturesEnabled = value; NotifyPropertyChanged("BetaFeaturesEnabled"); } }

        
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public bool EnablePerformanceCounters { get { return m_EnablePerformanceCounters; } set { m_EnablePerformanceCounters = value; NotifyPropertyChanged("EnablePerformanceCounters"); } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public bool EnableLoggingEncryption { get { return m_EnableLoggingEncryption; } set { m_EnableLoggingEncryption = value; NotifyPropertyChanged("EnableLoggingEncryption"); } }

        /// <summary>
        /// InMemory, MultiCore and MultiCoreOnLoadingCubes start as true on a new instance.
        /// </summary>
        bool _inMemory = true;
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public bool InMemory { get { return _inMemory; } set { _inMemory = value; NotifyPropertyChanged("InMemory"); } }

        bool _multiCore = true;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public bool MultiCore { get { return _multiCore; } set { _multiCore = value; NotifyPropertyChanged("MultiCore"); } }

        bool _multiCoreOnLoadingCubes = true;
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public bool MultiCoreOnLoadingCubes { get { return _multiCoreOnLoadingCubes; } set { _multiCoreOnLoadingCubes = value; NotifyPropertyChanged("MultiCoreOnLoadingCubes"); } }

        #region saving policy

        BoardUtilities.SavingPolicyEnum _savingPolicy;
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public BoardUtilities.SavingPolicyEnum SavingPolicy { get { return _savingPolicy; } set { _savingPolicy = value; NotifyPropertyChanged("SavingPolicy"); } }

        int _savingPolicyChangesNR = 10;
        /// <summary>
        /// Reads never report less than 1: a stored 0 or a negative value reads as 1, while the raw
        /// value stays in the field; the initial value is 10.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public int SavingPolicyChangesNR { get { return Math.Max(1, _savingPolicyChangesNR); } set { _savingPolicyChangesNR = value; NotifyPropertyChanged("SavingPolicyChangesNR"); } }

        #endregion

        #region Loading policy


        int _maxItemNrSaturationPct;
        /// <summary>
        /// How many RAM the RAMDB must consume, so that the following action is triggered
        /// These 2 settings are combined as they depends on each other
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public int MaxItemNrSaturationPct { get { return _maxItemNrSaturationPct; } set { _maxItemNrSaturationPct = value; NotifyPropertyChanged("MaxItemNrSaturationPct"); } }
        /// <summary>
        /// How many years should the MaxItemNrYearsRange span 
        /// These 2 settings are combined as they depends on each other
        /// </summary>
        int _maxItemNrYearsRange = 50;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public int MaxItemNrYearsRange { get { return _maxItemNrYearsRange; } set { _maxItemNrYearsRange = value; NotifyPropertyChanged("MaxItemNrYearsRange"); } }

        /// <summary>
        /// Retired flag, obsolete with the error flag set: it always reads true and ignores writes
        /// without notifying.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [SkipChangeTracking]
        [Obsolete("", true)]
        public bool MaxItemNrMaximize { get { return true; } set { } }

        /// <summary>
        /// Retired flag, obsolete with the error flag set: it always reads false and ignores writes
        /// without notifying.
        /// </summary>
        [SkipChangeTracking]
        [Obsolete("", true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool MaxItemNrSetOnConvertingDb { get { return false; } set { } }

        #endregion

        
        /// <summary>
        /// The maximum number of DBs loaded in memory. 
        /// Only MaxItemNr is setted by user
        /// </summary>
        int _maxDbInMemoryNR = 5;
        /// <summary>
        /// As with SavingPolicyChangesNR, reads are floored at 1, so a stored 0 reads as 1; the
        /// initial value is 5.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public int MaxDbInMemoryNr { get { return Math.Max(1, _maxDbInMemoryNR); } set { _maxDbInMemoryNR = value; NotifyPropertyChanged("MaxDbInMemoryNr"); } }

        /// <summary>
        /// Determine the MaxColNumber in many situations
        /// </summary>
        BoardUtilities.PageSize _pageSize;
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public BoardUtilities.PageSize PageSize { get { return _pageSize; } set { _pageSize = value; NotifyPropertyChanged("PageSize"); } }

        /// <summary>
        /// TRUE if DBs must be saved each midnight. Only for DBs with SavingPolicy not disk or none
        /// </summary>
        bool _saveAtMidnight;
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public bool SaveAtMidnight { get { return _saveAtMidnight; } set { _saveAtMidnight = value; NotifyPropertyChanged("SaveAtMidnight"); } }

        bool _saveOnBoardIdle;
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public bool SaveOnBoardIdle { get { return _saveOnBoardIdle; } set { _saveOnBoardIdle = value; NotifyPropertyChanged("SaveOnBoardIdle"); } }


        /// <summary>
        /// if it's set to false a default profile is generated with pratically disabled security
        /// </summary>
        bool _IsSecurityFolderProfileEnabled;
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public bool IsSecurityFolderProfileEnabled { get { return _IsSecurityFolderProfileEnabled; } set { _IsSecurityFolderProfileEnabled = value; NotifyPropertyChanged("IsSecurityFolderProfileEnabled"); } }
        
        #endregion

        #region end

        /// <summary>
        /// Returns null for null or empty input, so no ciphertext is stored for a blank secret.
        /// Otherwise the bytes from DPAPI.Encrypt are Base64-encoded so they can be stored as text.
        /// That call uses a fixed string and the flag true, and Decrypt must pass the same pair for
        /// the round trip to work.
        /// </summary>
        private string Encrypt(string pwd)
        {
            if (String.IsNullOrEmpty(pwd))
                return null;
            var result = Convert.ToBase64String(DPAPI.Encrypt(pwd, "<DPAPI_ENTROPY_PLACEHOLDER>", true));
            return result;
        }

        /// <summary>
        /// Mirror of Encrypt: null or empty input yields "", and anything else is Base64-decoded
        /// and handed to DPAPI.Decrypt with the same fixed string and flag. Text that is not valid
        /// Base64 makes Convert.FromBase64String throw FormatException, which passes through the
        /// password getters because they catch only CryptographicException.
        /// </summary>
        private string Decrypt(string encPwd)
        {
            if (String.IsNullOrEmpty(encPwd))
                return String.Empty;
            return DPAPI.Decrypt(Convert.FromBase64String(encPwd), "<DPAPI_ENTROPY_PLACEHOLDER>", true);
        }


        /// <summary>
        /// Initial values for a new instance. They are assigned directly to the fields, so no
        /// setter normalisation or notification runs for them.
        /// </summary>
        bool m_WinAuth = true;

        string m_BoardPath = @"c:\";
        int m_MaxCachedMailboxes = 20;

        string m_AvoidIndexingDBs = string.Empty;
        bool m_LDAP_IsAnonymous = true;
        bool m_EnableWindowsEncryption = true;
        bool m_EnableExternalAccess = true;
        string m_AzureSAS = String.Empty;
        bool m_EnableSSL;
        byte[] m_CertificateThumbprint;

        bool _managePassword;
        int _passwordHistory = 5;
        int _passwordExpirationDays = 90;
        int _maxPasswordFails = 5;
        int _retryAfterMinutes = 30;

        bool m_EnableAutoUpdater = true;

        bool m_EnableMaster;
        bool m_EnableWebService;
        bool m_WebServiceSSL;
        int m_WebServicePort = 8080;
        bool m_cloud;
        bool m_EnableWebServiceMetadata = true;
        byte[] m_WebServiceCertificateThumbprint;
        int m_MaxConcurrentCalls = 64;
        int m_BasePort = 9700;

        int m_MaxRowsUpperLimit = 100000;

        /// <summary>
        /// 480 matches the value that the WriteTimeout getter substitutes for anything below 20.
        /// </summary>
        int m_WriteTimeout = 480;
        bool m_KeepAlive = true;
        bool m_MinimizeDTBCache;

        /// <summary>
        /// Process-wide cache behind Default; null means the next Default read loads the file
        /// again.
        /// </summary>
        static ServerSettings _default;

        bool m_betaFeaturesEnabled;
        int m_LogEncryptionFileCounter;
        string m_LogEncryptionPassword_Encp;

        bool m_EnablePerformanceCounters = false;
        bool m_EnableLoggingEncryption = false;
        string m_LDAP_BaseDN;

        #region Static Path

        /// <summary>
        /// Loads from FilePathToLoad through the inherited Load on first access and caches the
        /// result. Later calls reuse that same instance, so changes made to the file on disk are
        /// not seen until ResetPendingChanges clears the cache.
        /// </summary>
        public static ServerSettings Default { get { return _default ?? (_default = (ServerSettings)Load(typeof(ServerSettings), FilePathToLoad)); } }

        // prefer config V2 when present to config V1
        public static string FilePathToLoad
        {
            get
            {
                // Counts down from CURRENTVERSION to 2 and returns the first versioned file that
                // exists, so the newest version wins; with CURRENTVERSION at 2, only
                // server_config_v2.xml is checked.
                for (int version = CURRENTVERSION; version >= 2; version--)
                {
                    var candidate = GetFilePath(String.Concat(@"\server_config_v", version, @".xml"));
                    if (File.Exists(candidate))
                        return candidate;
                }
                // With no versioned file present, the unversioned name is returned whether or not
                // that file exists, and handling a missing file is left to Load.
                return GetFilePath(String.Concat(@"\server_config.xml"));
            }
        }

        /// <summary>
        /// Prefixes the folder of the entry assembly, or of this assembly when there is no entry
        /// assembly. The filename must therefore start with a backslash: for example, folder C:\Srv
        /// plus \server_config_v2.xml gives C:\Srv\server_config_v2.xml.
        /// </summary>
        static string GetFilePath(string filename)
        {
            if (Assembly.GetEntryAssembly() != null)
            {
                return Path.GetDirectoryName(Assembly.GetEntryAssembly().Location) + filename;
            }
            else
                return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + filename;
        }

        /// <summary>
        /// Saving always targets the current version's name. A configuration loaded from
        /// server_config.xml is therefore written back as server_config_v2.xml beside it, and the
        /// next FilePathToLoad picks up that new file.
        /// </summary>
        public static string FilePathToSave { get { return GetFilePath(String.Concat(@"\server_config_v", CURRENTVERSION, @".xml")); } }


        public void SaveToCustomPath(string customPath, bool continueOnError)
        {
            // Only the folder of customPath is kept and the file name is replaced, so
            // D:\Cfg\anything.xml becomes D:\Cfg\server_config_v2.xml. _customPath is set before
            // saving, so LicenseFile's search moves to that folder even if the save then fails.
            _customPath = Path.GetDirectoryName(customPath) + "\\server_config_v" + CURRENTVERSION + ".xml";
            this.Save(_customPath, continueOnError);
        }


        public static ServerSettings LoadFromCustomPath(string customPath)
        {
            var dirName = Path.GetDirectoryName(customPath);
            // Each versioned file that exists overwrites customPath as the loop counts down, so
            // when several exist, the one found last, the lowest version, is used; with
            // CURRENTVERSION at 2, only v2 is tested. When none exists, customPath is used exactly
            // as given, including its file name.
            for (int version = CURRENTVERSION; version >= 2; version--)
            {
                var candidate = dirName+String.Concat(@"\server_config_v", version, @".xml");
                if (File.Exists(candidate))
                    customPath = candidate;
            }
            // The as-cast yields null instead of throwing if Load returns some other type; in that
            // case _customPath is left unset and null is returned.
            var serverSetting = Load(typeof(ServerSettings), customPath) as ServerSettings;
            if (serverSetting!=null)
                serverSetting._customPath = customPath;
            return serverSetting;
        }
        #endregion

        /// <summary>
        /// Fixed warning text supplied to BoardSettings through this override; it asks editors to
        /// stop the service first, because edits made while it runs are lost.
        /// </summary>
        protected override string OpeningComment { get { return "Please stop the Board 10 service before editing this file. \r\nAny change made while the service is running will be lost."; } }

        /// <summary>
        /// Writes to FilePathToSave, not to any custom path used earlier; continueOnError is passed
        /// on unchanged.
        /// </summary>
        public void Save(bool continueOnError)
        {
            this.Save(FilePathToSave, continueOnError);
        }

        /// <summary>
        /// Only drops the cached Default instance, and this object keeps its values. The next
        /// Default read loads a fresh instance from disk, so unsaved edits made through the old
        /// Default instance are not carried over.
        /// </summary>
        public void ResetPendingChanges()
        {
            _default = null;
        }

        #endregion
    }
}
