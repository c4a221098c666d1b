/*
 * Holds one user's session state: who they are, whether they are logged in, their last login,
 * logout and operation times, the last operation performed, and which databases they have open and
 * are currently using. Each value lives in a private field behind a plain get/set property, and no
 * property validates its input. The properties are marked for three serializers:
 * DataContractSerializer, XmlSerializer and the [Serializable] formatters.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace BoardSharedStructures.Security {
    /// <summary>
    /// Class to save user statistics
    /// </summary>
    [Serializable]
    [XmlRoot(Namespace = "http://schemas.example/Schemas/")]
    [DataContract(Namespace = "http://schemas.example/Schemas/")]
    public class UserStat {
        private string _username;
        /// <summary>
        /// [DataContract] is on the class, so DataContractSerializer writes only members marked
        /// [DataMember] and reads and writes them through these accessors rather than the fields.
        /// </summary>
        [DataMember]
        [XmlAttribute]
        public string Username {
            get {
                return _username;
            }
            set {
                _username = value;
            }
        }

        private bool _isLoggedIn;
        [DataMember]
        [XmlAttribute]
        public bool IsLoggedIn {
            get {
                return _isLoggedIn;
            }
            set {
                _isLoggedIn = value;
            }
        }

        /// <summary>
        /// A DateTime left unset stays DateTime.MinValue, so a user who has never logged out
        /// carries that value through serialization.
        /// </summary>
        private DateTime _lastLoginTime;
        [DataMember]
        [XmlAttribute]
        public DateTime LastLoginTime {
            get {
                return _lastLoginTime;
            }
            set {
                _lastLoginTime = value;
            }
        }

        private DateTime _lastLogoutTime;
        [DataMember]
        [XmlAttribute]
        public DateTime LastLogoutTime {
            get {
                return _lastLogoutTime;
            }
            set {
                _lastLogoutTime = value;
            }
        }

        private DateTime _lastOperationTime;
        [DataMember]
        [XmlAttribute]
        public DateTime LastOperationTime {
            get {
                return _lastOperationTime;
            }
            set {
                _lastOperationTime = value;
            }
        }

        private string _lastOperation;
        [DataMember]
        [XmlAttribute]
        public string LastOperation {
            get {
                return _lastOperation;
            }
            set {
                _lastOperation = value;
            }
        }

        /// <summary>
        /// The field is never initialized, so the property returns null until a list is assigned.
        /// It has no [XmlAttribute] because XmlSerializer writes only simple values as attributes,
        /// so this list is written as child elements.
        /// </summary>
        private List<string> _openedDatabases;
        [DataMember]
        public List<string> OpenedDatabases {
            get {
                return _openedDatabases;
            }
            set {
                _openedDatabases = value;
            }
        }

        /// <summary>
        /// Nothing here checks that the current database also appears in OpenedDatabases.
        /// </summary>
        private string _currentDatabase;
        [DataMember]
        [XmlAttribute]
        public string CurrentDatabase {
            get {
                return _currentDatabase;
            }
            set {
                _currentDatabase = value;
            }
        }
    }
}
