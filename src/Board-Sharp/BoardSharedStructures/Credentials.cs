/*
 * Serializable holder for a username, password, license and claim, exposed as get/set properties
 * over private fields with no checks.
 */
using System;
using KeyFileController;

namespace BoardSharedStructures
{
    [Serializable]
    public class Credentials
    {
        private string m_username;
        private string m_password;
        private LicenseEnum m_clientLicense;

        private BoardClaim m_Claim;

        public string Username
        {
            get { return m_username; }
            set { m_username = value; }
        }

        public string Password
        {
            get { return m_password; }
            set { m_password = value; }
        }

        public LicenseEnum ClientLicense
        {
            get { return m_clientLicense; }
            set { m_clientLicense = value; }
        }

        public BoardClaim Claim
        {
            get { return m_Claim; }
            set { m_Claim = value; }
        }

        public Credentials()
        {}

        /// <summary>
        /// SetNewCredentials in the shared structures calls this with LicenseEnum.Wpf and a null
        /// claim.
        /// </summary>
        public Credentials(string username, string password, LicenseEnum license, BoardClaim claim)
        {
            Username = username;
            Password = password;
            ClientLicense = license;
            Claim = claim;
        }
    }
}
