/*
 * Defines the serializable base for security principals, a user or a group, holding a name, a
 * common profile, a cloud flag and per-key lists of user selections. Every setter raises
 * PropertyChanged so that bound views refresh. Subclasses override WindowsGroup and
 * TypeDescription. The KnownType and XmlInclude attributes let the DataContract and XML
 * serializers round-trip either subclass through a reference typed as this base. The static hash
 * helpers turn a plain-text password into the Base64 digest that subclasses store and compare.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Serialization;
using BoardBaseClasses;
using BoardUtilities;

namespace BoardSharedStructures.Security
{
    [KnownType(typeof(WinGroup))]
    [KnownType(typeof(BoardUser))]
    [XmlInclude(typeof(WinGroup))]
    [XmlInclude(typeof(BoardUser))]
    [DataContract(Namespace = ServerSettings.BOARD_NAMESPACE)]
    [Serializable]
    [XmlRoot(Namespace = ServerSettings.BOARD_NAMESPACE)]
    public abstract class BoardAuthenticationObject : INotifyPropertyChanged
    {
        private string _name;
        private string _commonProfile;
        private bool _cloudUser = false;

        private GenericSerializableHashtable<string, List<UserSelection>> _userSelections;

        [DataMember]
        [XmlElement]
        public GenericSerializableHashtable<string, List<UserSelection>> UserSelections
        {
            get
            {
                // Created on first read, so callers never see null. Assigning null is allowed, and
                // the next read replaces it with an empty table.
                if (_userSelections == null)
                    _userSelections = new GenericSerializableHashtable<string, List<UserSelection>>();
                return _userSelections;
            }
            set
            {
                _userSelections = value;
                NotifyPropertyChanged("UserSelections");
            }
        }

        [XmlIgnore]
        public virtual string WindowsGroup { get { return null; } set { } }

        [XmlAttribute]
        [DataMember]
        public virtual string Name
        {
            get { return _name == null ? null : _name; }
            set
            {
                _name = value;
                NotifyPropertyChanged("Name");
            }
        }

        /// <summary>
        /// The common profile.
        /// </summary>
        [XmlAttribute]
        [DataMember]
        public string CommonProfile
        {
            get { return _commonProfile; }
            set
            {
                _commonProfile = value;
                NotifyPropertyChanged("CommonProfile");
            }
        }

        [XmlAttribute]
        [DataMember]
        public bool CloudUser
        {
            get { return _cloudUser; }
            set
            {
                _cloudUser = value;
                NotifyPropertyChanged("CloudUser");
            }
        }

        #region euqality

        /// <summary>
        /// Equality is by value on the common profile and the name only, compared ordinally and
        /// case-sensitively. CloudUser, UserSelections and the runtime type are ignored, so a
        /// BoardUser and a WinGroup with the same name and profile compare equal.
        /// </summary>
        public static bool operator ==(BoardAuthenticationObject a, BoardAuthenticationObject b)
        {
            // If both are null, or both are same instance, return true.
            if (ReferenceEquals(a, b))
            {
                return true;
            }

            // If one is null, but not both, return false.
            if (((object)a == null) || ((object)b == null))
            {
                return false;
            }

            return a._commonProfile == b._commonProfile && a._name == b._name; }



        public static bool operator !=(BoardAuthenticationObject a, BoardAuthenticationObject b)
        {
            return !(a == b);
        }


        #endregion
        #region Public Method 

        /// <summary>
        /// Computes the password hash.
        /// </summary>
        /// <param name="plainTextPassword">The plain text password.</param>
        /// <returns></returns>
        public static string ComputePasswordHash(string plainTextPassword)
        {
            // Null or empty input yields an empty string rather than a digest.
            if (string.IsNullOrEmpty(plainTextPassword))
                return string.Empty;
            SHA512 sha512Controller = SHA512.Create();

            // Hashes the UTF-16 little-endian bytes of the text (Encoding.Unicode) and
            // Base64-encodes the 64-byte SHA-512 digest, which gives an 88-character string.
            return Convert.ToBase64String(sha512Controller.ComputeHash(Encoding.Unicode.GetBytes(plainTextPassword)));
        }

        public static string ComputePasswordHashSHA1(string plainTextPassword)
        {
            if (string.IsNullOrEmpty(plainTextPassword))
                return string.Empty;
            SHA1 sha1Controller = SHA1.Create();

            // Uses the same encoding as ComputePasswordHash, but the 20-byte SHA-1 digest gives a
            // 28-character Base64 string, so the two kinds of stored hash can be told apart by
            // length.
            return Convert.ToBase64String(sha1Controller.ComputeHash(Encoding.Unicode.GetBytes(plainTextPassword)));
        }

        /// <summary>
        /// Gets the type description.
        /// </summary>
        /// <value>
        /// The type description.
        /// </value>
        [XmlIgnore]
        public virtual string TypeDescription
        {
            get { return "BoardAuthenticationObject"; }
        }

        #endregion 

        #region MVVM INotifyPropertyChanged

        /// <summary>
        /// Backing delegate for PropertyChanged. NonSerialized keeps subscribers out of binary
        /// serialization, so a deserialized copy starts with no listeners.
        /// </summary>
        [NonSerialized]
        PropertyChangedEventHandler np;

        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                // Lock-free subscribe: it combines the handler with the current list and publishes
                // only if np is unchanged. If another thread swapped np in the meantime,
                // CompareExchange returns the newer value and the loop retries with it.
                PropertyChangedEventHandler wp, wp2 = np;
                do
                {
                    wp = wp2;
                    PropertyChangedEventHandler wp3 = (PropertyChangedEventHandler)Delegate.Combine(wp, value);
                    wp2 = System.Threading.Interlocked.CompareExchange(ref np, wp3, wp);
                }
                while (wp2 != wp);
            }
            remove
            {
                // Unsubscribe mirrors add, using Delegate.Remove and retrying until the swap
                // succeeds against an unchanged np.
                PropertyChangedEventHandler wp, wp2 = np;
                do
                {
                    wp = wp2;
                    PropertyChangedEventHandler wp3 = (PropertyChangedEventHandler)Delegate.Remove(wp, value);
                    wp2 = System.Threading.Interlocked.CompareExchange(ref np, wp3, wp);
                }
                while (wp2 != wp);
            }
        }

        public void NotifyPropertyChanged(String property)
        {
            // With no listeners, no event args are allocated.
            if (np != null)
            {
                np(this, new PropertyChangedEventArgs(property));
            }
        }
        #endregion

    }

}
