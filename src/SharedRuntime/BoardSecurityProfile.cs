/*
 * Holds one user security profile: permission flags, license settings, the capsule language,
 * database profile strings and capsule folder access, all serializable and raising a change
 * notification on each set. For XML output, the database profile values are replaced by hashes,
 * while data-contract serialization carries the raw values. The == operator compares the scalar
 * fields first and only then the capsule folder list and the database profile table.
 * GetFolderRights turns the folder profile ids in FolderProfiles into a case-insensitive map from
 * folder to the highest access level granted, walking capsule subdirectories on disk for rules
 * that propagate.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Xml.Serialization;

using BoardBaseClasses;
using BoardCapsuleManager;
using BoardUtilities;
using System.Runtime.Serialization;
using System.Collections.ObjectModel;
using System.IO;

namespace BoardSharedStructures.Security
{
    /// <summary>
    /// The type carries attributes for data-contract, binary and XML serialization, and KnownType
    /// registers BoardList&lt;Guid&gt; because FolderProfiles declares List&lt;Guid&gt; but its
    /// getter creates a BoardList&lt;Guid&gt;.
    /// </summary>
    [DataContract(Namespace = ServerSettings.BOARD_NAMESPACE)]
    [KnownType(typeof(BoardList<Guid>))]
    [Serializable]
    [XmlRoot(Namespace = ServerSettings.BOARD_NAMESPACE)]
    public class BoardSecurityProfile : BoardBindableClass
    {
        private string _profileName;
        private bool _isAdmin;
        private LicenseMode _licenseAssignMode;
        private LicenseType _license;

        [XmlAttribute]
        [DataMember]
        public List<Guid> FolderProfiles { 
            get {
                // Creates the list on first read, so callers such as GetFolderRights never see
                // null, although a setter can still store null and the next read replaces it.
                return _FolderProfiles ?? (_FolderProfiles = new BoardList<Guid>());
            }
            set
            {
                _FolderProfiles = value;
                NotifyPropertyChanged("FolderProfiles");
            }
        }

        [DataMember]
        [XmlAttribute]
        public string CustomBaseDN
        {
            get { return _customBaseDN; }
            set
            {
                _customBaseDN = value;
                NotifyPropertyChanged("CustomBaseDN");
            }
        }

        /// <summary>
        /// Database operation timeout
        /// </summary>
        [XmlAttribute]
        [DataMember]
        public int OperationTimeout
        {
            get { return _operationTimeout; }
            set
            {
                _operationTimeout = value;
                NotifyPropertyChanged("OperationTimeout");
            }

        }

        /// <summary>
        /// The profile name.
        /// </summary>
        [DataMember]
        [XmlAttribute]
        public string ProfileName
        {
            get { return _profileName; }
            set
            {
                _profileName = value;
                NotifyPropertyChanged("ProfileName");
            }
        }

        [DataMember]
        [XmlAttribute]
        public bool IsAdmin
        {
            get { return _isAdmin; }
            set
            {
                _isAdmin = value;
                NotifyPropertyChanged("IsAdmin");
            }
        }

        [XmlAttribute]
        [DataMember]
        public bool IsMSOfficeEnabled
        {
            get { return _IsMSOfficeEnabled; }
            set
            {
                _IsMSOfficeEnabled = value;
                NotifyPropertyChanged("IsMSOfficeEnabled");
            }
        }

        [XmlAttribute]
        [DataMember]
        public bool IsMobileEnabled
        {
            get { return _IsMobileEnabled; }
            set
            {
                _IsMobileEnabled = value;
                NotifyPropertyChanged("IsMobileEnabled");
            }
        }

        [DataMember]
        [XmlAttribute]
        public LicenseMode LicenseAssignMode
        {
            get { return _licenseAssignMode; }
            set
            {
                _licenseAssignMode = value;
                NotifyPropertyChanged("LicenseAssignMode");
            }
        }

        [XmlAttribute]
        [DataMember]
        public LicenseType License
        {
            get { return _license; }
            set
            {
                _license = value;
                NotifyPropertyChanged("License");
                // Any license other than None clears IsAdmin, and a Mobile license also clears
                // IsMobileEnabled; these run after the License notification, so listeners see
                // License change before the dependent flags do.
                if (_license != LicenseType.None)
                    IsAdmin = false;

                if (_license == LicenseType.Mobile)
                    IsMobileEnabled = false;
            }
        }

        [XmlAttribute]
        [DataMember]
        public string CapsuleLanguage
        {
            get { return _capsuleLanguage; }
            set
            {
                _capsuleLanguage = value;
                NotifyPropertyChanged("CapsuleLanguage");
            }
        }

        [XmlIgnore]
        public object CapsuleLanguageCulture
        {
            get
            {
                // An empty or null CapsuleLanguage, or a name CultureInfo rejects (the catch
                // swallows the exception), falls back to InvariantCulture, so the getter never
                // returns null.
                if (!string.IsNullOrEmpty(CapsuleLanguage))
                {
                    try
                    {
                        return new CultureInfo(CapsuleLanguage);
                    }
                    catch
                    {
                    }
                }

                return CultureInfo.InvariantCulture;
            }
            set
            {
                // Only a non-invariant CultureInfo is stored, as its name: setting it-IT stores
                // "it-IT" and reading back builds a new it-IT culture, while InvariantCulture,
                // null or any other object clears CapsuleLanguage to null, which reads back as
                // InvariantCulture.
                if (value != null && value is CultureInfo && !value.Equals(CultureInfo.InvariantCulture))
                    CapsuleLanguage = ((CultureInfo) value).Name;
                else
                    CapsuleLanguage = null;

                NotifyPropertyChanged("CapsuleLanguageCulture");
            }
        }

        /// <summary>
        /// New profiles allow the main capsules folder by default; the value also takes part in the
        /// == comparison.
        /// </summary>
        private bool _allowCapsulesMainFolder = true;

        [XmlAttribute]
        [DataMember]
        public bool DenyLayoutDesigner 
        {
            get { return _denyLayoutDesigner; }
            set
            {
                _denyLayoutDesigner = value;
                NotifyPropertyChanged("DenyLayoutDesigner");
            }


        }

        [XmlAttribute]
        [DataMember]
        public bool DenyExportAndPrint 
        {
            get { return _denyExportAndPrint; }
            set
            {
                _denyExportAndPrint = value;
                NotifyPropertyChanged("DenyExportAndPrint");
            }
        }

        [DataMember]
        [XmlAttribute]
        public bool DenySubscribeAndSendTo 
        {
            get { return _denySubscribeAndSendTo; }
            set
            {
                _denySubscribeAndSendTo = value;
                NotifyPropertyChanged("DenySubscribeAndSendTo");
            }
        }

        [XmlAttribute]
        [DataMember]
        public bool DenyProcedureEditing 
        {
            get { return _DenyProcedureEditing; }
            set
            {
                _DenyProcedureEditing = value;
                NotifyPropertyChanged("DenyProcedureEditing");
            }
        }

        [DataMember]
        [XmlAttribute]
        public bool DenySelect
        {
            get { return _denySelect; }
            set
            {
                _denySelect = value;
                NotifyPropertyChanged("DenySelect");
            }
        }

        /// <summary>
        /// License New
        /// </summary>
        [XmlAttribute]
        [DataMember]
        public bool AllowCorporateIdentityDesign
        {
            get { return _AllowCorporateIdentityDesign; }
            set
            {
                _AllowCorporateIdentityDesign = value;
                NotifyPropertyChanged("AllowCorporateIdentityDesign");
            }
        }

        /// <summary>
        /// License New
        /// </summary>
        [XmlAttribute]
        [DataMember]
        public bool AllowValet
        {
            get { return _AllowValet; }
            set 
            {
                _AllowValet = value;
                NotifyPropertyChanged("AllowValet");
            }
        }


        [DataMember]
        [XmlAttribute]
        public bool CanExecuteSecurityCriticalProcedures 
        {
            get { return _CanExecuteSecurityCriticalProcedures; }
            set
            {
                _CanExecuteSecurityCriticalProcedures = value;
                NotifyPropertyChanged("CanExecuteSecurityCriticalProcedures");
            }
        }

        /// <summary>
        /// In XML this attribute carries the result of Utils.ComputeHash on DatabaseDefaultProfile
        /// instead of the value, which is XmlIgnore. The setter discards what it is given and only
        /// raises a notification, so reading the XML back never restores DatabaseDefaultProfile.
        /// </summary>
        [XmlAttribute]
        public string DatabaseDefaultProfileHash
        {
            get { return Utils.ComputeHash(DatabaseDefaultProfile); }
            set { NotifyPropertyChanged("DatabaseDefaultProfileHash"); }
        }

        [XmlIgnore]
        [DataMember]
        public string DatabaseDefaultProfile
        {
            get { return _databaseDefaultProfile; }
            set
            {
                // Non-null values are upper-cased before storage, so "sales" is kept as "SALES"
                // and == compares upper-cased text; null is stored as is.
                if (value != null)
                    _databaseDefaultProfile = value.ToUpper();
                else
                    _databaseDefaultProfile = value;

                NotifyPropertyChanged("DatabaseDefaultProfile");
            }
        }

        [XmlElement]
        public GenericSerializableHashtable<string, string> DatabaseProfilesHashs
        {
            get
            {
                // A new table is built on every read, pairing each database profile key with the
                // hash of its value, so XML output holds no raw values. As with
                // DatabaseDefaultProfileHash, the setter ignores the incoming table.
                var ret = new GenericSerializableHashtable<string, string>();

                foreach (string k in DatabaseProfiles.Keys)
                {
                    ret.Add(k, Utils.ComputeHash(DatabaseProfiles[k]));
                }
                return ret;
            }
            set { NotifyPropertyChanged("DatabaseProfilesHashs"); }
        }

        [XmlIgnore]
        [DataMember]
        public GenericSerializableHashtable<string, string> DatabaseProfiles
        {
            get
            {
                // Lazy creation here means DatabaseProfilesHashs and DatabaseProfilesList can
                // enumerate keys without a null check, but == reads the field directly and can
                // still see null.
                if (_databaseProfiles == null)
                    _databaseProfiles = new GenericSerializableHashtable<string, string>();

                return _databaseProfiles;
            }
            set
            {
                _databaseProfiles = value;
                NotifyPropertyChanged("DatabaseProfiles");

            }
        }

        [XmlIgnore]
        public ReadOnlyCollection<TypedPair<string, string>> DatabaseProfilesList
        {
            get
            {
                // Builds a fresh read-only snapshot of key and value pairs on each read, so later
                // changes to DatabaseProfiles do not show in a list already handed out.
                var ret = new List<TypedPair<string, string>>();

                foreach (string key in DatabaseProfiles.Keys)
                {
                    ret.Add(new TypedPair<string, string>(key, DatabaseProfiles[key]));
                }

                return new ReadOnlyCollection<TypedPair<string, string>>(ret);
            }
        }

        [DataMember]
        [XmlAttribute]
        public bool AllowCapsulesMainFolder
        {
            get { return _allowCapsulesMainFolder; }
            set
            {
                _allowCapsulesMainFolder = value;
                NotifyPropertyChanged("AllowCapsulesMainFolder");
            }
        }


        [XmlAttribute]
        [DataMember]
        public CapsulesAccessMode AllowCapsulesFolders
        {
            get { return _allowCapsulesFolders; }
            set
            {
                _allowCapsulesFolders = value;
                NotifyPropertyChanged("AllowCapsulesFolders");
            }
        }

        [DataMember]
        [XmlElement]
        public List<string> CapsulesFolders
        {
            get
            {
                // Created on first read, like DatabaseProfiles; until then the field stays null,
                // and == treats a null field and an empty list as different.
                if (_capsulesFolders == null) _capsulesFolders = new List<string>();
                return _capsulesFolders;
            }
            set
            {
                _capsulesFolders = value;
                NotifyPropertyChanged("CapsulesFolders");
            }
        }

        public BoardSecurityProfile()
        {
        }

        #region euqality

        /// <summary>
        /// Compares fields directly, not through properties, so lazily created collections count as
        /// null until first read. FolderProfiles, AllowValet and AllowCorporateIdentityDesign are
        /// not part of the comparison.
        /// </summary>
        public static bool operator ==(BoardSecurityProfile a, BoardSecurityProfile b)
        {
            // If both are null, or both are same instance, return true.
            if (ReferenceEquals(a, b))
            {
                // ReferenceEquals also covers both operands being null.
                return true;
            }

            // If one is null, but not both, return false.
            if (((object)a == null) || ((object)b == null))
            {
                return false;
            }

            bool equal = a._allowCapsulesFolders == b._allowCapsulesFolders &&
                   a._allowCapsulesMainFolder == b._allowCapsulesMainFolder &&
                   a._CanExecuteSecurityCriticalProcedures == b._CanExecuteSecurityCriticalProcedures &&
                   a._capsuleLanguage == b._capsuleLanguage &&
                   a._customBaseDN == b._customBaseDN &&
                   a._databaseDefaultProfile == b._databaseDefaultProfile &&
                   a._denyLayoutDesigner == b._denyLayoutDesigner &&
                   a._denySelect == b._denySelect &&
                   a._denyExportAndPrint == b._denyExportAndPrint &&
                   a._denySubscribeAndSendTo == b._denySubscribeAndSendTo &&
                   a._DenyProcedureEditing == b._DenyProcedureEditing &&
                   a._isAdmin == b._isAdmin &&
                   a._IsMSOfficeEnabled == b._IsMSOfficeEnabled &&
                   a._IsMobileEnabled == b._IsMobileEnabled &&
                   a._license == b._license &&
                   a._licenseAssignMode == b._licenseAssignMode &&
                   a._operationTimeout == b._operationTimeout &&
                   a._profileName == b._profileName;

           // A difference in any scalar field returns at once, so the collection comparisons below
           // run only when all of these fields match.
           if (!equal)
               return false;

            // Except in both directions treats the folder lists as sets, ignoring order and
            // duplicates: ["A","B","B"] equals ["B","A"]. The string comparison is case-sensitive.
            if (a._capsulesFolders != null && b._capsulesFolders != null)
                equal = equal && (a._capsulesFolders.Except(b._capsulesFolders).Count() == 0) &&
                        (b._capsulesFolders.Except(a._capsulesFolders).Count() == 0);
            else
                equal = equal && (a._capsulesFolders == b._capsulesFolders);

            // Keys and values are compared as two separate sets, each checked in both directions
            // with Except. OfType<string> keeps only string entries from the table's key and value
            // collections.
            if (a._databaseProfiles != null && b._databaseProfiles != null)
            {
                equal = equal && a._databaseProfiles.Keys.OfType<string>().Except(b._databaseProfiles.Keys.OfType<string>()).Count() ==
                      0;
                equal = equal && b._databaseProfiles.Keys.OfType<string>().Except(a._databaseProfiles.Keys.OfType<string>()).Count() ==
                      0;
                equal = equal && a._databaseProfiles.Values.OfType<string>().Except(b._databaseProfiles.Values.OfType<string>()).Count() ==
                      0;
                equal = equal && b._databaseProfiles.Values.OfType<string>().Except(a._databaseProfiles.Values.OfType<string>()).Count() ==
                      0;
            }
            else
                equal = equal && (a._databaseProfiles == b._databaseProfiles);

            return equal;
        }

        public static bool operator !=(BoardSecurityProfile a, BoardSecurityProfile b)
        {
            return !(a == b);
        }

        #endregion

        public Dictionary<string, TSECURITYACCESS> GetFolderRights()
        {
            // Keys ignore case, so "Sales" and "SALES" from different rules merge into one entry.
            var ret = new Dictionary<string, TSECURITYACCESS>(StringComparer.OrdinalIgnoreCase);
            // Loads every folder profile, then keeps only those whose Id is listed in
            // FolderProfiles; an empty FolderProfiles gives an empty map.
            var profiles = FolderProfileManager.Load();
            foreach (FolderProfile p in profiles.Values)
            {
                if (FolderProfiles.Contains(p.Id))
                    foreach (var r in p.Rules)
                    {
                        // When several rules name the same folder, the higher TSECURITYACCESS
                        // value wins: if one profile grants a folder a lower level and another
                        // grants a higher one, the map holds the higher one whatever the order.
                        if (!ret.ContainsKey(r.Folder))
                            ret.Add(r.Folder, r.AccessLevel);
                        else
                            if (ret[r.Folder] < r.AccessLevel)
                                ret[r.Folder] = r.AccessLevel;

                        if(r.PropagateAccessLevel)
                        {
                            // A rule folder of "\\" stands for the capsule root itself; any other
                            // folder is combined with CAPSULE_DIR. A missing directory skips
                            // propagation, but the rule's own folder entry added above remains.
                            DirectoryInfo rootFolder = r.Folder == "\\" ? new DirectoryInfo(BoardCapsuleManager.BoardCapsuleManager.CAPSULE_DIR)
                                : new DirectoryInfo(Path.Combine(BoardCapsuleManager.BoardCapsuleManager.CAPSULE_DIR, r.Folder));

                             if (rootFolder.Exists)
                             {
                                 // Every descendant of the rule's folder receives the rule's
                                 // access level, merged with the same highest-level-wins rule as
                                 // direct entries.
                                 var subFolder = GetSubFolders(rootFolder, r.AccessLevel);
                                 foreach (var key in subFolder)
                                 {
                                     // Entries whose key upper-cases to "PINBOARD" are left out of
                                     // propagation.
                                     if (key.Key.ToUpper() == "PINBOARD")
                                         continue;
                                     if (!ret.ContainsKey(key.Key))
                                         ret.Add(key.Key, key.Value);
                                     else
                                         if (ret[key.Key] < key.Value)
                                             ret[key.Key] = key.Value;
                                 }
                             }
                        }
                    }
            }
            
            return ret;
        }

        /// <summary>
        /// Walks the tree depth-first and returns every descendant of dInfo, keyed by its full path
        /// with every occurrence of CAPSULE_DIR removed, each mapped to the same access level. A
        /// directory with no subdirectories returns an empty map.
        /// </summary>
        private Dictionary<string, TSECURITYACCESS> GetSubFolders(DirectoryInfo dInfo, TSECURITYACCESS securityaccess)
        {
            var subFolders = new Dictionary<string, TSECURITYACCESS>(StringComparer.OrdinalIgnoreCase);

            DirectoryInfo[] subdirectories = dInfo.GetDirectories();

            foreach (DirectoryInfo subdirectory in subdirectories)
            {

                string relativizedfolder = subdirectory.FullName.Replace(BoardCapsuleManager.BoardCapsuleManager.CAPSULE_DIR, "");

                subFolders.Add(relativizedfolder, securityaccess);
                // Union followed by ToDictionary merges the recursive result for the subdirectory;
                // ToDictionary builds the new map with the default case-sensitive comparer instead
                // of OrdinalIgnoreCase, which leaves GetFolderRights unaffected because it only
                // enumerates the result.
                subFolders = subFolders.Union(GetSubFolders(new DirectoryInfo(subdirectory.FullName), securityaccess)).ToDictionary(k => k.Key, v => v.Value);
            }

            return subFolders;
        }

        /// <summary>
        /// Returns ProfileName, which can be null for a new profile.
        /// </summary>
        public override string ToString()
        {
            return ProfileName;
        }


        /// <summary>
        /// Lets code outside this class raise a change notification for any property name, for
        /// example after changing a collection in place, which no setter would report.
        /// </summary>
        public void NotifyChanged(string propertyName)
        {
            NotifyPropertyChanged(propertyName);
        }

        private string _customBaseDN;
        private bool _denyLayoutDesigner;
        private bool _denySelect;
        private bool _denyExportAndPrint;
        private bool _denySubscribeAndSendTo;
        private bool _DenyProcedureEditing;
        private bool _AllowCorporateIdentityDesign;
        private bool _AllowValet;
        private string _capsuleLanguage;
        private bool _CanExecuteSecurityCriticalProcedures;
        private string _databaseDefaultProfile;
        private GenericSerializableHashtable<string, string> _databaseProfiles;
        private CapsulesAccessMode _allowCapsulesFolders;
        private List<string> _capsulesFolders;
        private bool _IsMSOfficeEnabled;
        private bool _IsMobileEnabled;
        /// <summary>
        /// New profiles start with an OperationTimeout of 10; the value takes part in the ==
        /// comparison.
        /// </summary>
        private int _operationTimeout = 10;// default 
        private List<Guid> _FolderProfiles;
    }

    /// <summary>
    /// Named group of folder rules; GetFolderRights matches its Id against a profile's
    /// FolderProfiles and applies every rule in Rules.
    /// </summary>
    [Serializable]
    public class FolderProfile
    {
        public string Name { get; set; }
        public Guid Id { get; set; }
        public ObservableCollection<FolderProfileRule> Rules { get; set; }
    }


    /// <summary>
    /// One folder grant. Folder is relative to CAPSULE_DIR, or "\\" for the root, and
    /// PropagateAccessLevel extends AccessLevel to every subdirectory found on disk.
    /// </summary>
    [Serializable]
    public class FolderProfileRule
    {
        public TSECURITYACCESS AccessLevel { get; set; }
        public string Folder { get; set; }
        public bool PropagateAccessLevel { get; set; }
    }
}
