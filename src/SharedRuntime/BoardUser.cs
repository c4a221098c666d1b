/*
 * BoardUser adds password-based login state on top of the base authentication object, and WinGroup
 * is a named Windows group with no extra state. Setting BoardUser.PasswordHash records the change,
 * clears the forced-change flag, zeroes the failed count and appends to a bounded history.
 * PasswordHashData and ForceOnNextLoginData let serializers load stored values without those side
 * effects. Lockout, expiry and forced-change checks read ServerSettings.Default and report nothing
 * while ManagePassword is off. CheckPassword compares against the base class's SHA-512 hash and
 * upgrades a matching SHA-1 hash in place.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using BoardUtilities;

namespace BoardSharedStructures.Security
{
    [DataContract(Namespace = ServerSettings.BOARD_NAMESPACE)]
    [Serializable]
    [XmlRoot(Namespace = ServerSettings.BOARD_NAMESPACE)]
    public class BoardUser : BoardAuthenticationObject
    {
        private string _passwordHash;
 
        private bool _passwordEnabled;

        private string _windowsGroup;

        [DataMember]
        [XmlAttribute]
        public bool PasswordNeverExpires
        {
            get { return _passwordNeverExpires; }
            set { _passwordNeverExpires = value; }
        }

        [XmlAttribute]
        [DataMember]
        public DateTime LastPasswordChange
        {
            get { return _lastPasswordChange; }
            set { _lastPasswordChange = value; }
        }

        [DataMember]
        [XmlAttribute]
        public List<string> LastPasswords
        {
            get
            {
                return _lastPasswords ?? (_lastPasswords = new List<string>());
            }
            set { _lastPasswords = value; }
        }


        [XmlIgnore]
        public bool ForceOnNextLogin
        {
            // Reads as false whenever ManagePassword is off, whatever is stored. Setting it also
            // zeroes FailedLoginCount.
            get { return ServerSettings.Default.ManagePassword && _forceOnNextLogin; }
            set
            {
                _forceOnNextLogin = value;
                FailedLoginCount = 0;
            }
        }

        /// <summary>
        /// Stored value of <see cref="ForceOnNextLogin"/>, loaded without side effects.
        /// </summary>
        [XmlAttribute("ForceOnNextLogin")]
        [DataMember(Name = "ForceOnNextLogin")]
        public bool ForceOnNextLoginData
        {
            // The getter goes through ForceOnNextLogin, so a user saved while ManagePassword is
            // off is written with false. The setter stores the raw flag without resetting
            // FailedLoginCount.
            get { return ForceOnNextLogin; }
            set { _forceOnNextLogin = value; }
        }

        [XmlAttribute]
        [DataMember]
        public int FailedLoginCount
        {
            get { return _failedLoginCount; }
            set
            {
                _failedLoginCount = value;
            }
        }

        [DataMember]
        [XmlAttribute]
        public DateTime LastFailedTime
        {
            get { return _lastFailedTime; }
            set
            {
                _lastFailedTime = value;
            }
        }

        /// <summary>
        /// Ultimo login effettuato
        /// </summary>
        [XmlAttribute]
        [DataMember]
        public DateTime LastLogin
        {
            get { return _lastLogin; }
            set { _lastLogin = value; }
        }

        [XmlIgnore]
        public string PasswordHash
        {
            get { return _passwordHash; }
            set
            {
                _passwordHash = value;
                // Every assignment, even of the same hash, runs UpdatePasswords. Serializers use
                // PasswordHashData instead, so loading a user does not rewrite its history.
                UpdatePasswords(value);
            }
        }

        /// <summary>
        /// Stored value of <see cref="PasswordHash"/>, loaded without side effects.
        /// </summary>
        [DataMember(Name = "PasswordHash")]
        [XmlAttribute("PasswordHash")]
        public string PasswordHashData
        {
            get { return _passwordHash; }
            set { _passwordHash = value; }
        }

        [DataMember]
        [XmlAttribute]
        public bool PasswordEnabled
        {
            get { return _passwordEnabled; }
            set { _passwordEnabled = value; }
        }

        //////////////////////////////////////////////////////////////// Windows Group
         [XmlAttribute]
        [DataMember]
        public override string WindowsGroup
        {
            get { return _windowsGroup; }
            set
            {
                _windowsGroup = value;
            }
        }

        /// <summary>
        /// Empty constructor needed for serialization.
        /// </summary>
        public BoardUser()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BoardUser"/> class.
        /// </summary>
        /// <param name="username">The username.</param>
        public BoardUser(string username)
        {
            Name = username;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BoardUser"/> class.
        /// </summary>
        /// <param name="username">The username.</param>
        /// <param name="providesPassword">if set to <c>true</c> [provides password].</param>
        public BoardUser(string username, bool providesPassword)
        {
            Name = username;
            PasswordEnabled = providesPassword;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BoardUser"/> class.
        /// </summary>
        /// <param name="username">The username.</param>
        /// <param name="password">The password.</param>
        public BoardUser(string username, string password)
            : this(username)
        {
            // The argument is stored as given, not hashed. CheckPassword compares it with the
            // output of ComputePasswordHash, so it matches only if it already holds such a digest.
            PasswordHash = password;
            PasswordEnabled = true;
        }


        /// <summary>
        /// Runs after each PasswordHash write. It clears ForceOnNextLogin, which zeroes
        /// FailedLoginCount, stamps LastPasswordChange, and appends the hash, dropping the oldest
        /// entries until no more than PasswordHistory remain. With a history of 3 and [h1, h2, h3],
        /// adding h4 leaves [h2, h3, h4].
        /// </summary>
        private void UpdatePasswords(string password)
        {
            ForceOnNextLogin = false;
            LastPasswordChange = DateTime.Now;    
            LastPasswords.Add(password);

            while (LastPasswords.Count > ServerSettings.Default.PasswordHistory)
                LastPasswords.RemoveAt(0);
        }
        #region IsPasswordExpired

        public bool ForcePasswordAfterLogin()
        {
            return ServerSettings.Default.ManagePassword && ForceOnNextLogin;
        }

        public bool IsPasswordExpired()
        {
            // PasswordNeverExpires takes precedence over every server setting.
            if (PasswordNeverExpires) return false;

            // The password is expired once now is strictly later than LastPasswordChange plus
            // PasswordExpirationDays. With a change at noon and 30 days, it expires just after
            // noon thirty days later.
            if (ServerSettings.Default.ManagePassword)               
                    return DateTime.Now.CompareTo(
                        LastPasswordChange.AddDays(ServerSettings.Default.PasswordExpirationDays))> 0;
            return false;

        }

        /// <summary>
        /// Returns 0 when login is allowed, otherwise the minutes left, rounded up. Lockout starts
        /// only once FailedLoginCount exceeds MaxPasswordFails, so with a limit of 3 the fourth
        /// failure locks the account. With RetryAfterMinutes 15 and the last failure 10 minutes 20
        /// seconds ago, 4 minutes 40 seconds remain and 5 is returned.
        /// </summary>
        public int IsAccountTemporaryDisabled()
        {
            if (!ServerSettings.Default.ManagePassword) return 0;

            if (FailedLoginCount > ServerSettings.Default.MaxPasswordFails)
            {
                if (LastFailedTime.AddMinutes(ServerSettings.Default.RetryAfterMinutes) < DateTime.Now)
                {
                    return 0;
                }

                else
                {
                    return (int)Math.Ceiling(LastFailedTime.
                           AddMinutes(ServerSettings.Default.RetryAfterMinutes).Subtract(DateTime.Now).TotalMinutes);
                }


            }
            return 0;
        }

        /// <summary>
        /// Each failure refreshes LastFailedTime, so failing again during a lockout restarts the
        /// wait.
        /// </summary>
        public void LoginFailed()
        {
            FailedLoginCount++;
            LastFailedTime = DateTime.Now;
        }

        /// <summary>
        /// Zeroing the counter ends any lockout at once.
        /// </summary>
        public void LoginSucceeded()
        {
            FailedLoginCount = 0;
            LastLogin = DateTime.Now;
        }

        public void CheckConditionsAndThrowIfNecessary()
        {
            // The minutes shown in the message come from a second call, computed a moment after
            // the check.
            if (IsAccountTemporaryDisabled() != 0)
                throw new BoardSecurityException(
                    string.Format("You have used up your failed login quota! Please wait {0} minutes before trying again.",
                    IsAccountTemporaryDisabled()),
                    BoardErrorCodes.AccountTemporaryDisabled);
        }

        /// <summary>
        /// Check provided password with the securitycontroller password.
        /// </summary>
        /// <param name="pwd">Property clear password.</param>
        public CheckPasswordResult CheckPassword(string pwd)
        {
            // Any exception while hashing or comparing counts as a failed login. A null or empty
            // pwd hashes to an empty string under both methods.
            try
            {

                /* The stored hash is SHA512; an older SHA1 hash is still
                 * accepted for compatibility and migrated to SHA512.
                */
                if (PasswordHash == ComputePasswordHash(pwd))
                    return CheckPasswordResult.LoginSucceded;
                else if (PasswordHash == ComputePasswordHashSHA1(pwd))
                {
                    // This goes through the PasswordHash setter, so migration also resets
                    // LastPasswordChange, clears the forced-change flag and adds the new hash to
                    // the history.
                    PasswordHash = ComputePasswordHash(pwd);
                    return CheckPasswordResult.UserPwdMigrated;
                }
                else
                    return CheckPasswordResult.LoginFailed;

            }
            catch { }

            return CheckPasswordResult.LoginFailed;
        }

        #endregion


        [XmlIgnore]
        public override string TypeDescription
        {
            get
            {
                // Users with PasswordEnabled are labelled as password users; every other user gets
                // the external-login label.
                if (PasswordEnabled) return "User (Password)";
                return "User (Windows/LDAP/SAML)"; 
            }
        }

        private bool _forceOnNextLogin;
        private int _failedLoginCount;
        private bool _passwordNeverExpires;
        private DateTime _lastPasswordChange;
        private DateTime _lastFailedTime;
        private DateTime _lastLogin;
        private List<string> _lastPasswords;
    }




    /// <summary>
    /// A group principal with no state beyond the base class. Its TypeDescription distinguishes it
    /// from BoardUser in listings.
    /// </summary>
    [DataContract(Namespace = ServerSettings.BOARD_NAMESPACE)]
    [Serializable]
    [XmlRoot(Namespace = ServerSettings.BOARD_NAMESPACE)]
    public class WinGroup : BoardAuthenticationObject
     {

        [XmlIgnore]
        public override string TypeDescription
        {
            get { return "Windows Group"; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="WinGroup"/> class.
        /// </summary>
        public WinGroup()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="WinGroup"/> class.
        /// </summary>
        /// <param name="groupName">The group name.</param>
        public WinGroup(string groupName)
        {
            Name = groupName;
        }

     }
}
