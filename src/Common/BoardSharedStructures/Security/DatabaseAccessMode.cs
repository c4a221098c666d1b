/*
 * Describes a database access profile: its name, whether it grants profile-manager rights, an
 * access mode, per-cube access modes, user selections and a custom selection script. It can be
 * serialized as a data contract or as XML, with ProfileName and DbAccessMode written as XML
 * attributes, and each setter calls NotifyPropertyChanged for the property it changes.
 */
using System;
using System.Collections.Generic;
using BoardUtilities.Globalization;
using System.Runtime.Serialization;
using BoardUtilities;
using BoardBaseClasses;
using System.Xml.Serialization;

namespace BoardSharedStructures.Security
{
    [DataContract(Namespace = "http://jalmenia.example/Schemas/")]
    [System.Xml.Serialization.XmlRoot(Namespace="http://jalmenia.example/Schemas/")]
    [Serializable]
    public class BoardDbProfile : BoardBindableClass
    {
        private string _profileName;
        private bool _IsProfileManager;
        private DatabaseAccessMode _dbAccessMode;
        /// <summary>
        /// Per-cube access modes keyed by string; created empty on first read.
        /// </summary>
        private GenericSerializableHashtable<string, CubeAccessMode> _cubesProfiles;
        private List<UserSelection> _userSelection;
        private string _customSelectionScript;

        [DataMember]
        [System.Xml.Serialization.XmlAttribute]
        public string ProfileName
        {
            get
            {
                return _profileName;
            }
            set
            {
                _profileName = value;
                NotifyPropertyChanged("ProfileName");
            }
        }

        [DataMember]
        public bool IsProfileManager
        {
            get
            {
                return _IsProfileManager;
            }
            set
            {
                _IsProfileManager = value;
                NotifyPropertyChanged("IsProfileManager");
                // IsProfileManagerString is derived from this flag, so it is notified as well.
                NotifyPropertyChanged("IsProfileManagerString");
            }
        }

        /// <summary>
        /// Display text for the flag, left out of XML and not a data member. Get returns
        /// Localize.Me("Builder") when true, else Localize.Me("Access denied"); set yields true
        /// only for text equal to the "Builder" text, and any other string yields false.
        /// </summary>
        [XmlIgnore]
        public string IsProfileManagerString
        {
            get
            {
                if (IsProfileManager)
                {
                    return Localize.Me("Builder");
                }
                return Localize.Me("Access denied");
            }
            set
            {
                IsProfileManager = value == Localize.Me("Builder");
            }
        }

        [DataMember]
        [System.Xml.Serialization.XmlAttribute]
        public DatabaseAccessMode DbAccessMode
        {
            get
            {
                return _dbAccessMode;
            }
            set
            {
                _dbAccessMode = value;
                NotifyPropertyChanged("DbAccessMode");
            }
        }

        [DataMember]
        public GenericSerializableHashtable<string, CubeAccessMode> CubesProfiles
        {
            // Never returns null; a null assigned through the setter is replaced by an empty table
            // on the next read.
            get
            {
                if (_cubesProfiles == null)
                {
                    _cubesProfiles = new GenericSerializableHashtable<string, CubeAccessMode>();
                }
                return _cubesProfiles;
            }
            set
            {
                _cubesProfiles = value;
                NotifyPropertyChanged("CubesProfiles");
            }
        }

        [DataMember]
        public List<UserSelection> UserSelection
        {
            // Not created on demand, so it can be null.
            get { return _userSelection; }
            set 
            { 
                _userSelection = value;
                NotifyPropertyChanged("UserSelection");
            }
        }

        [DataMember]
        public string CustomSelectionScript
        {
            get { return _customSelectionScript; }
            set 
            { 
                _customSelectionScript = value;
                NotifyPropertyChanged("CustomSelectionScript");
            }
        }

        public BoardDbProfile()
        {
        }

        public BoardDbProfile(string profileName)
        {
            // Assigned through the setter, so a ProfileName notification is raised.
            ProfileName = profileName;
        }
    }
}
