/*
 * Declares the serializable response objects and one display-settings struct. ServerResponse holds
 * fields shared by responses: crawler status, security settings, a machine cookie and a data
 * dictionary. ConnectResponse and DataBaseMaintenanceResponse extend it, and ConnectResponse holds
 * a list of BlockStatisticalFunctionsEnablingProperties. Every property on these classes stores
 * its value in a backing field, then raises NotifyPropertyChanged from BoardBindableClass, and
 * carries DataMember, most also XmlAttribute, so the same objects pass through both
 * DataContractSerializer and XmlSerializer. DataViewPropertiesStruct copies brushes and flags from
 * a configuration object, or uses white brushes when none is given.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using BoardBaseClasses;
using System.Xml;

namespace BoardSharedStructures
{
    /// <summary>
    /// The KnownType and XmlInclude lists name the derived responses that DataContractSerializer
    /// and XmlSerializer must recognise when a value is declared as ServerResponse.
    /// </summary>
    [KnownType(typeof(LayoutResponse))]
    [KnownType(typeof(ActionResponse))]
    [KnownType(typeof(NewElementIdxServerResponse))]
    [KnownType(typeof(SelectResponse))]

    [XmlRoot(Namespace = Constants.BoardDataContractNamespace)]
    [XmlInclude(typeof(LayoutResponse))]
    [XmlInclude(typeof(ActionResponse))]
    [XmlInclude(typeof(SelectResponse))]
    [XmlInclude(typeof(NewElementIdxServerResponse))]
    [DataContract(Namespace = Constants.BoardDataContractNamespace)]
    [System.Serializable]
    public class ServerResponse : BoardBindableClass, IServerActionResponse, IResponse
    {
        /// <summary>
        /// Backing fields; each setter below writes its field first and only then raises the
        /// notification, so handlers see the new value.
        /// </summary>
        DataDictionary m_dd;
        DbSecuritySettings m_SecuritySettings;
        private string m_MachineCookie;
        BoardUtilities.CrawlerStatusEnum m_CrawlerStats;

        #region Properties
        /// <summary>
        /// Marked for both serializers, so the enum travels as an XML attribute with XmlSerializer
        /// and as a data member with DataContractSerializer.
        /// </summary>
        [XmlAttribute]
        [DataMember]
        public BoardUtilities.CrawlerStatusEnum CrawlerStatus
        {
            get { return m_CrawlerStats; }
            set
            {
                m_CrawlerStats = value;
                NotifyPropertyChanged("CrawlerStatus");
            }
        }
        [DataMember]
        [XmlAttribute]
        public DbSecuritySettings DbSecuritySettings
        {
            get { return m_SecuritySettings; }
            set
            {
                m_SecuritySettings = value;
                NotifyPropertyChanged("DbSecuritySettings");
            }
        }
        /// <summary>
        /// Plain string passed through unchanged; null until assigned.
        /// </summary>
        [DataMember]
        [XmlAttribute]
        public string MachineCookie
        {
            get { return m_MachineCookie; }
            set
            {
                m_MachineCookie = value;
                NotifyPropertyChanged("MachineCookie");
            }
        }
        /// <summary>
        /// Only DataMember is applied, so XmlSerializer writes the data dictionary as a child
        /// element of the public property, not as an attribute.
        /// </summary>
        [DataMember]
        public DataDictionary DD
        {
            get { return m_dd; }
            set { m_dd = value; NotifyPropertyChanged("DD"); }
        }
        #endregion
    }

    /// <summary>
    /// Carries the offered databases, the licence type, culture and language strings, a timeout,
    /// per-user deny flags, feature switches, password settings, folder rights and
    /// statistical-function settings, on top of the base response fields.
    /// </summary>
    [DataContract(Namespace = Constants.BoardDataContractNamespace)]
    [XmlRoot(Namespace = Constants.BoardDataContractNamespace)]
    [System.Serializable]
    public class ConnectResponse : ServerResponse
    {
        List<string> _availableDatabases;
        string _serverCultureInfo;
        string m_userCapsuleLanguage;
        BoardSharedStructures.Security.LicenseType _license;
        bool m_IsAdmin;
        /// <summary>
        /// Raw timeout value; the OperationTimeout getter treats zero as unset.
        /// </summary>
        int m_OperationTimeout;
        #region [Security - Layout related]
        /// <summary>
        /// Layout security flags; each stays false unless set through its property or a
        /// constructor.
        /// </summary>
        bool m_DenyLayout;
        bool m_DenySelect;
        bool m_DenyExportAndPrint;
        bool m_DenyProcedureEditing;
        bool m_DenySubscribeAndSendTo;

        bool m_IsBigBeng;
        bool m_IsBroadcastingEnabled;
        #endregion
        #region BoardlLab v5
        string _BackupDirectory;
        bool _forceNewPasswordAfterLogin;
        List<string> _oldPasswords;
        bool _managePassword;
        #endregion

        #region BoardtLab v6
        bool _beamEnabled;
        #endregion

        #region BoardtLab v7
        bool _clusteringEnabled;
        #endregion

        #region BoardtLab v9
        bool _nexelEnabled;
        string _corporateColors;
        string _toolboxCustomization;
        #endregion

        #region CorporateIdentityDesign
        bool m_AllowCorporateIdentityDesign;
        bool m_AllowValet;
        #endregion

        #region Internet Security profiles
        bool m_IsSecurityFolderProfileEnabled;
        /// <summary>
        /// Keyed by string; stays null until assigned, so readers must allow for null.
        /// </summary>
        Dictionary<string, TSECURITYACCESS> m_FolderRights;
        string m_AuthenticatedUserName;
        #endregion Internet Security profiles

        /// <summary>
        /// Per-function settings list; null until assigned.
        /// </summary>
        List<BlockStatisticalFunctionsEnablingProperties> _BlockStatisticalFunctionsEnablingProp;
        #region properties

        #region Internet Security profiles

        /// <summary>
        /// Name of the authenticated user as sent; no checks are made on set.
        /// </summary>
        [DataMember][XmlAttribute]
        public string AuthenticatedUserName
        {
            get { return m_AuthenticatedUserName; }
            set { m_AuthenticatedUserName = value; this.NotifyPropertyChanged("AuthenticatedUserName"); }
        }
        /// <summary>
        /// Folder-profile switch that goes with the FolderRights map below; the two are set
        /// independently.
        /// </summary>
        [DataMember]
        [XmlAttribute]
        public bool IsSecurityFolderProfileEnabled
        {
            get { return m_IsSecurityFolderProfileEnabled; }
            set { m_IsSecurityFolderProfileEnabled = value; this.NotifyPropertyChanged("IsSecurityFolderProfileEnabled"); }
        }

        [DataMember]
        [XmlAttribute]
        public Dictionary<string, TSECURITYACCESS> FolderRights
        {
            get { return m_FolderRights; }
            set { m_FolderRights = value; this.NotifyPropertyChanged("FolderRights"); }
        }
        #endregion Internet Security profiles
        #region BoardtLab v9

        /// <summary>
        /// Colour settings kept as an opaque string; nothing here parses it.
        /// </summary>
        [XmlAttribute]
        [DataMember]
        public string CorporateColors
        {
            get { return _corporateColors; }
            set { _corporateColors = value; NotifyPropertyChanged("CorporateColors"); }
        }

        [DataMember]
        [XmlAttribute]
        public string ToolboxCustomization //Json string representing the toolbox custom items (layout and properties in [Name|Parameters] format respectively)
        {
            get { return _toolboxCustomization; }
            set { _toolboxCustomization = value; NotifyPropertyChanged("ToolboxCustomization"); }
        }
        #endregion

        [XmlAttribute]
        [DataMember]
        public int OperationTimeout
        {
            get
            {
                // Zero maps to 15: storing 0 reads back 15, storing 30 reads 30, and negative
                // values pass through unchanged. Both serializers read through this getter, so 15
                // is also what is written when the field was never set.
                if (m_OperationTimeout == 0)
                    return 15;
                else
                    return m_OperationTimeout;
            }
            set
            {
                m_OperationTimeout = value;
                NotifyPropertyChanged("OperationTimeout");
            }
        }
        /// <summary>
        /// Culture name as a string; nothing here turns it into a CultureInfo.
        /// </summary>
        [XmlAttribute]
        [DataMember]
        public string ServerCultureInfo
        {
            get
            {
                return _serverCultureInfo;
            }

            set
            {
                _serverCultureInfo = value;
                NotifyPropertyChanged("ServerCultureInfo");
            }
        }
        [XmlAttribute]
        [DataMember]
        public string UserCapsuleLanguage
        {
            get
            {
                return m_userCapsuleLanguage;
            }

            set
            {
                m_userCapsuleLanguage = value;
                NotifyPropertyChanged("UserCapsuleLanguage");
            }
        }
        /// <summary>
        /// Without XmlAttribute, XmlSerializer writes this list as child elements; null until
        /// assigned.
        /// </summary>
        [DataMember]
        public List<string> AvailableDatabases
        {
            get
            {
                return _availableDatabases;
            }

            set
            {
                _availableDatabases = value;
                NotifyPropertyChanged("AvailableDatabases");
            }
        }
        /// <summary>
        /// Licence type from the Security namespace; defaults to that enum's zero value when not
        /// set.
        /// </summary>
        [DataMember]
        [XmlAttribute]
        public BoardSharedStructures.Security.LicenseType License
        {
            get
            {
                return _license;
            }

            set
            {
                _license = value;
                NotifyPropertyChanged("License");
            }
        }
        /// <summary>
        /// Plain flag, false unless set.
        /// </summary>
        [XmlAttribute]
        [DataMember]
        public bool IsAdmin
        {
            get
            {
                return m_IsAdmin;
            }

            set
            {
                m_IsAdmin = value;
                NotifyPropertyChanged("IsAdmin");
            }
        }
        #region security

        #region layoutsecurity

        /// <summary>
        /// Deny flags: the four-argument-plus constructor sets this one and the next three, while
        /// DenySubscribeAndSendTo is only set through its property.
        /// </summary>
        [XmlAttribute]
        [DataMember]
        public bool DenyLayout
        {
            get
            {
                return m_DenyLayout;
            }
            set
            {
                m_DenyLayout = value;
                NotifyPropertyChanged("DenyLayout");
            }
        }
        [DataMember]
        [XmlAttribute]
        public bool DenySelect
        {
            get
            {
                return m_DenySelect;
            }
            set
            {
                m_DenySelect = value;
                NotifyPropertyChanged("DenySelect");
            }
        }
        [XmlAttribute]
        [DataMember]
        public bool DenyExportAndPrint
        {
            get
            {
                return m_DenyExportAndPrint;
            }
            set
            {
                m_DenyExportAndPrint = value;
                NotifyPropertyChanged("DenyExportAndPrint");
            }
        }
        [XmlAttribute]
        [DataMember]
        public bool DenyProcedureEditing
        {
            get
            {
                return m_DenyProcedureEditing;
            }
            set
            {
                m_DenyProcedureEditing = value;
                NotifyPropertyChanged("DenyProcedureEditing");
            }
        }
        [DataMember]
        [XmlAttribute]
        public bool DenySubscribeAndSendTo
        {
            get
            {
                return m_DenySubscribeAndSendTo;
            }
            set
            {
                m_DenySubscribeAndSendTo = value;
                NotifyPropertyChanged("DenySubscribeAndSendTo");
            }
        }
        /// <summary>
        /// These two attributes still attach to AllowCorporateIdentityDesign, because a #region
        /// line has no effect on the code that follows.
        /// </summary>
        [DataMember]
        [XmlAttribute]
		#region Corporate Identity Design
		public bool AllowCorporateIdentityDesign
		{
			get { return m_AllowCorporateIdentityDesign; }
			set { m_AllowCorporateIdentityDesign = value; NotifyPropertyChanged("AllowCorporateIdentityDesign"); }

		}
		[DataMember]
		[XmlAttribute]
		public bool AllowValet
		{
			get { return m_AllowValet; }
			set { m_AllowValet = value; NotifyPropertyChanged("AllowValet"); }

        }
		#endregion
		#endregion
		/// <summary>
		/// Broadcasting switch; false by default like the other flags.
		/// </summary>
		[DataMember]
        [XmlAttribute]
        public bool IsBroadcastingEnabled
        {
            get
            {
                return m_IsBroadcastingEnabled;
            }
            set
            {
                m_IsBroadcastingEnabled = value;
                NotifyPropertyChanged("IsBroadcastingEnabled");
            }
        }
        [XmlAttribute]
        [DataMember]
        public bool IsBigBeng
        {
            get
            {
                return m_IsBigBeng;
            }
            set
            {
                m_IsBigBeng = value;
                NotifyPropertyChanged("IsBigBeng");
            }
        }
        #endregion




        #region BoardlLab v5
        /// <summary>
        /// Directory path kept as a string; no path check happens on set.
        /// </summary>
        [XmlAttribute]
        [DataMember]
        public string BackupDirectory
        {
            get
            {
                return _BackupDirectory;
            }

            set
            {
                _BackupDirectory = value;
                NotifyPropertyChanged("BackupDirectory");
            }
        }
        /// <summary>
        /// Password-policy settings follow: a flag, a list of earlier passwords and a management
        /// switch, all set independently.
        /// </summary>
        [XmlAttribute]
        [DataMember]
        public bool ForceNewPasswordAfterLogin
        {
            get
            {
                return _forceNewPasswordAfterLogin;
            }

            set
            {
                _forceNewPasswordAfterLogin = value;
                NotifyPropertyChanged("ForceNewPasswordAfterLogin");
            }
        }
        /// <summary>
        /// List of strings, null until assigned; the setter stores the reference it is given.
        /// </summary>
        [DataMember]
        [XmlAttribute]
        public List<string> OldPasswords
        {
            get
            {
                return _oldPasswords;
            }

            set
            {
                _oldPasswords = value;
                NotifyPropertyChanged("OldPasswords");
            }
        }
        [DataMember]
        [XmlAttribute]
        public bool ManagePassword
        {
            get
            {
                return _managePassword;
            }

            set
            {
                _managePassword = value;
                NotifyPropertyChanged("ManagePassword");
            }
        }
        #endregion

        #region BoardtLab v6
        /// <summary>
        /// Feature switches from here on are plain booleans that default to false and raise a
        /// notification named after the property.
        /// </summary>
        [XmlAttribute]
        [DataMember]
        public bool BeamEnabled
        {
            get
            {
                return _beamEnabled;
            }

            set
            {
                _beamEnabled = value;
                NotifyPropertyChanged("BeamEnabled");
            }
        }
        #endregion

        #region BoardlLab v7
        [XmlAttribute]
        [DataMember]
        public bool ClusteringEnabled
        {
            get
            {
                return _clusteringEnabled;
            }

            set
            {
                _clusteringEnabled = value;
                NotifyPropertyChanged("ClusteringEnabled");
            }
        }
        #endregion

        #region BoardlLab v9
        [XmlAttribute]
        [DataMember]
        public bool NexelEnabled
        {
            get
            {
                return _nexelEnabled;
            }

            set
            {
                _nexelEnabled = value;
                NotifyPropertyChanged("NexelEnabled");
            }
        }
        #endregion
        #region Block statistical functions
        /// <summary>
        /// Each entry describes one statistical function; null until assigned.
        /// </summary>
        [DataMember]
        [XmlAttribute]
        public List<BlockStatisticalFunctionsEnablingProperties> BlockStatisticalFunctionsEnablingProp
        {
            get
            {
                return _BlockStatisticalFunctionsEnablingProp;
            }

            set
            {
                _BlockStatisticalFunctionsEnablingProp = value;
                NotifyPropertyChanged("BlockStatisticalFunctionsEnablingProp");
            }
        }
        #endregion
        #endregion

        /// <summary>
        /// XmlSerializer needs a public parameterless constructor; every field keeps its default,
        /// so OperationTimeout reads 15.
        /// </summary>
        public ConnectResponse()
            : base() { }

        /// <summary>
        /// Sets only the database list and licence, through the properties so notifications fire;
        /// every deny flag stays false.
        /// </summary>
        public ConnectResponse(List<string> availableDatabases, BoardSharedStructures.Security.LicenseType license)
        {
            AvailableDatabases = availableDatabases;
            License = license;
        }

        /// <summary>
        /// Also sets four deny flags; DenySubscribeAndSendTo and the remaining switches keep false.
        /// </summary>
        public ConnectResponse(List<string> availableDatabases, BoardSharedStructures.Security.LicenseType license, bool denyLayout, bool denySelect, bool denyExportAndPrint, bool denyProcedureEditing)
        {
            AvailableDatabases = availableDatabases;
            License = license;
            DenyLayout = denyLayout;
            DenySelect = denySelect;
            DenyExportAndPrint = denyExportAndPrint;
            DenyProcedureEditing = denyProcedureEditing;
        }
    }

    /// <summary>
    /// One entry of ConnectResponse.BlockStatisticalFunctionsEnablingProp: a named, categorised
    /// function with a short ID and a set of boolean options, using the same field-then-notify
    /// setters as the response classes.
    /// </summary>
    [DataContract(Namespace = Constants.BoardDataContractNamespace)]
    [XmlRoot(Namespace = Constants.BoardDataContractNamespace)]
    [System.Serializable]

    public class BlockStatisticalFunctionsEnablingProperties : BoardBindableClass
    {
        string _Name;
        string _Category;
        /// <summary>
        /// Stored as short, so IDs must fit between -32768 and 32767.
        /// </summary>
        short _ID;
        bool _TimeRange;
        bool _IgnorePeriods;
        #region
        bool _Cycle;
        bool _RelatedBlocks;
        bool _Covariates;
        bool _IdsiARX;
        #endregion
        /// <summary>
        /// Sent as an attribute in XML; null until assigned.
        /// </summary>
        [DataMember][XmlAttribute]
        public string Name
        {
            get
            {
                return _Name;
            }

            set
            {
                _Name = value;
                NotifyPropertyChanged("Name");
            }
        }

        [XmlAttribute]
        [DataMember]
        public string Category
        {
            get
            {
                return _Category;
            }

            set
            {
                _Category = value;
                NotifyPropertyChanged("Category");
            }
        }
        [DataMember]
        [XmlAttribute]
        public short ID
        {
            get
            {
                return _ID;
            }

            set
            {
                _ID = value;
                NotifyPropertyChanged("ID");
            }
        }
        [XmlAttribute]
        [DataMember]
        public bool TimeRange
        {
            get
            {
                return _TimeRange;
            }
            set
            {
                _TimeRange = value;
                NotifyPropertyChanged("TimeRange");
            }
        }
        [DataMember]
        [XmlAttribute]
        public bool IgnorePeriods
        {
            get
            {
                return _IgnorePeriods;
            }
            set
            {
                _IgnorePeriods = value;
                NotifyPropertyChanged("IgnorePeriods");
            }
        }

        #region
        /// <summary>
        /// Option flags in this region default to false when not sent.
        /// </summary>
        [XmlAttribute]
        [DataMember]
        public bool Cycle
        {
            get
            {
                return _Cycle;
            }

            set
            {
                _Cycle = value;
                NotifyPropertyChanged("Cycle");
            }
        }
        [XmlAttribute]
        [DataMember]
        public bool RelatedBlocks
        {
            get
            {
                return _RelatedBlocks;
            }

            set
            {
                _RelatedBlocks = value;
                NotifyPropertyChanged("RelatedBlocks");
            }
        }
        [XmlAttribute]
        [DataMember]
        public bool Covariates
        {
            get
            {
                return _Covariates;
            }

            set
            {
                _Covariates = value;
                NotifyPropertyChanged("Covariates");
            }
        }
        [XmlAttribute]
        [DataMember]
        public bool IdsiARX
        {
            get
            {
                return _IdsiARX;
            }

            set
            {
                _IdsiARX = value;
                NotifyPropertyChanged("IdsiARX");
            }
        }
        #endregion

    }

    /// <summary>
    /// Derives straight from ServerResponse and adds only its own database list, separate from the
    /// one in ConnectResponse.
    /// </summary>
    [DataContract(Namespace = Constants.BoardDataContractNamespace)]
    [XmlRoot(Namespace = Constants.BoardDataContractNamespace)]
    [System.Serializable]
    public class DataBaseMaintenanceResponse : ServerResponse
    {
        List<string> _availableDatabases;

        [DataMember]
        public List<string> AvailableDatabases
        {
            get
            {
                return _availableDatabases;
            }

            set
            {
                _availableDatabases = value;
                NotifyPropertyChanged("AvailableDatabases");
            }
        }
    }

    /// <summary>
    /// Flat copy of a data-view configuration: sixteen brushes and three flags. Copying the struct
    /// copies brush references, not the brushes.
    /// </summary>
    public struct DataViewPropertiesStruct
    {
        /// <summary>
        /// Static and shared by every instance; the fallback branch points each brush at this one
        /// object.
        /// </summary>
        public static System.Windows.Media.SolidColorBrush White = System.Windows.Media.Brushes.White;

        public System.Windows.Media.Brush FOREGROUND;
        public System.Windows.Media.Brush CELLBACKGROUND;
        public System.Windows.Media.Brush BORDER;
        public System.Windows.Media.Brush HIGHLIGHTEDBACKGROUND;
        public System.Windows.Media.Brush EDITABLEBACKGROUND;
        public System.Windows.Media.Brush HEADERFOREGROUND;
        public System.Windows.Media.Brush HEADERBACKGROUND;
        public System.Windows.Media.Brush GROUPBYFOREGROUND;
        public System.Windows.Media.Brush GROUPBYBACKGROUND;
        public System.Windows.Media.Brush TOTALFOREGROUND;
        public System.Windows.Media.Brush TOTALBACKGROUND;
        public System.Windows.Media.Brush GRANDTOTALFOREGROUND;
        public System.Windows.Media.Brush GRANDTOTALBACKGROUND;
        public System.Windows.Media.Brush DATAENTRYCELLFOREGROUND;
        public System.Windows.Media.Brush DATAENTRYTOTALFOREGROUND;
        public System.Windows.Media.Brush DATAENTRYGRANDTOTALFOREGROUND;
        
        public Boolean ALTERNATEROWHIGHLIGHTING;
        public Boolean DISABLEGROUPBYALERTS;
        public Boolean ENABLEALERTSDESATURATION;
        
        /// <summary>
        /// A struct constructor has to assign every field, so both branches fill all nineteen;
        /// default(DataViewPropertiesStruct) skips this constructor and leaves every brush null and
        /// every flag false.
        /// </summary>
        public DataViewPropertiesStruct(BoardUtilities.IDataViewConfigurationProperties p)
        {
            // Reads each value once, so replacing a property on p later does not change this
            // struct.
            if (p != null)
            {
                FOREGROUND = p.Foreground;
                BORDER = p.Border;
                CELLBACKGROUND = p.CellBackground;
                HIGHLIGHTEDBACKGROUND = p.HighlightedBackground;
                EDITABLEBACKGROUND = p.EditingEnabledBackground;
                HEADERFOREGROUND = p.HeaderForeground;
                HEADERBACKGROUND = p.HeaderBackground;
                GROUPBYBACKGROUND = p.GroupByBackground;
                GROUPBYFOREGROUND = p.GroupByForeground;
                TOTALBACKGROUND = p.TotalBackground;
                TOTALFOREGROUND = p.TotalForeground;
                GRANDTOTALBACKGROUND = p.GrandTotalBackground;
                GRANDTOTALFOREGROUND = p.GrandTotalForeground;
                DATAENTRYCELLFOREGROUND = p.DataEntryCellForeground;
                DATAENTRYTOTALFOREGROUND = p.DataEntryTotalForeground;
                DATAENTRYGRANDTOTALFOREGROUND = p.DataEntryGrandTotalForeground;
                ALTERNATEROWHIGHLIGHTING = p.AlternateRowHighlightingDisabled;
                DISABLEGROUPBYALERTS = p.DisableGroupByAlerts;
                ENABLEALERTSDESATURATION = p.EnableAlertsDesaturation;
            }
            else
            {
                // With no configuration, every brush is white and all three flags are false.
                FOREGROUND = White;
                CELLBACKGROUND = White;
                BORDER = White;
                HIGHLIGHTEDBACKGROUND = White;
                EDITABLEBACKGROUND = White;
                HEADERFOREGROUND = White;
                HEADERBACKGROUND = White;
                GROUPBYBACKGROUND = White;
                GROUPBYFOREGROUND = White;
                TOTALBACKGROUND = White;
                TOTALFOREGROUND = White;
                GRANDTOTALBACKGROUND = White;
                GRANDTOTALFOREGROUND = White;
                DATAENTRYCELLFOREGROUND = White;
                DATAENTRYTOTALFOREGROUND = White;
                DATAENTRYGRANDTOTALFOREGROUND = White;
                ALTERNATEROWHIGHLIGHTING = false;
                DISABLEGROUPBYALERTS = false;
                ENABLEALERTSDESATURATION = false;
            }
        }
    }
}
