/*
 * Holds startup settings as observable properties on a BoardBindableClass. Each setter stores its
 * value and then calls NotifyPropertyChanged with the property's name. That updates any
 * subscribers and, once StartTracking has run, marks the object changed.
 * UnattendedOrOpenFromCapsule has no setter, so the setters of its two inputs raise its
 * notification as well.
 */
using System.Collections.Concurrent;
using System.Windows;
using System.Windows.Markup;
using System.Xml.Serialization;
using BoardBaseClasses;
using BoardSharedStructures;
using BoardUtilities;
using Board;

namespace BoardBaseClasses {
    /// <summary>
    /// Every setting is a public property, so the base-class reflection walks in StartTracking and
    /// IsChanged visit each of them; none is marked SkipChangeTracking.
    /// </summary>
    public class StartupParameters : BoardBindableClass {
        public StartupParameters() { }

        /// <summary>
        /// Backing field for OriginalArgs.
        /// </summary>
        private string[] m_OriginalArgs;
        public bool DisableNavigation {
            get { return m_disableNavigation; }
            // Setters notify even when the new value equals the old one, so assigning an unchanged
            // value still marks the object changed while tracking is on.
            set { m_disableNavigation = value; NotifyPropertyChanged("DisableNavigation"); }
        }

        public bool NoAlphaScreen {
            get { return m_NoAlphaScreen; }
            set { m_NoAlphaScreen = value; NotifyPropertyChanged("NoAlphaScreen"); }
        }

        /// <summary>
        /// Backing fields for Hostname and Host, whose properties appear further down.
        /// </summary>
        private string m_Hostname;
        private string m_Host;

        private bool m_credentialsSSO;
        public bool CredentialsSSO {
            get { return m_credentialsSSO; }
            set { m_credentialsSSO = value; NotifyPropertyChanged("CredentialsSSO"); }
        }

        private string m_credentialsUsername;
        public string CredentialsUsername {
            get { return m_credentialsUsername; }
            set { m_credentialsUsername = value; NotifyPropertyChanged("CredentialsUsername"); }
        }

        private string m_credentialsPassword;
        public string CredentialsPassword {
            get { return m_credentialsPassword; }
            set { m_credentialsPassword = value; NotifyPropertyChanged("CredentialsPassword"); }
        }

        private bool m_credentialsSSL;
        public bool CredentialsSSL {
            get { return m_credentialsSSL; }
            set { m_credentialsSSL = value; NotifyPropertyChanged("CredentialsSSL"); }
        }

        private string m_credentialLastDnsName;
        public string CredentialLastDnsName {
            get { return m_credentialLastDnsName; }
            set { m_credentialLastDnsName = value; NotifyPropertyChanged("CredentialLastDnsName"); }
        }

        private bool m_credentialsWinEncryption;
        public bool CredentialsWinEncryption {
            get { return m_credentialsWinEncryption; }
            set { m_credentialsWinEncryption = value; NotifyPropertyChanged("CredentialsWinEncryption"); }
        }

        private bool _externalScreenFile;
        public bool ExternalScreenFile {
            get { return _externalScreenFile; }
            set { _externalScreenFile = value; NotifyPropertyChanged("ExternalScreenFile");}
        }

        public string Hostname {
            get { return m_Hostname; }
            set { m_Hostname = value; NotifyPropertyChanged("Hostname"); }
        }
        
        public string Host {
            get { return m_Host; }
            set { m_Host = value; NotifyPropertyChanged("Host"); }
        }

        private string m_Capsule;

        public string Capsule {
            get { return m_Capsule; }
            set { m_Capsule = value; NotifyPropertyChanged("Capsule"); }
        }

        private string m_UpdaterPath;

        public string UpdaterPath {
            get { return m_UpdaterPath; }
            set { m_UpdaterPath = value; NotifyPropertyChanged("UpdaterPath"); }
        }

        private string m_OpenLocalCapsule;
        public string OpenLocalCapsule {
            get { return m_OpenLocalCapsule; }
            set { m_OpenLocalCapsule = value; NotifyPropertyChanged("OpenLocalCapsule"); }
        }

        private BoardActivationParams _activationParams;
        /// <summary>
        /// The notification lets the base-class handler start tracking the new value when it
        /// derives from BoardBindableClass and this object is tracking.
        /// </summary>
        public BoardActivationParams ActivationParams {
            get { return _activationParams; }
            set { _activationParams = value; NotifyPropertyChanged("ActivationParams"); }
        }

        private string m_Screen;
        public string Screen {
            get { return m_Screen; }
            set { m_Screen = value; NotifyPropertyChanged("Screen"); }
        }

        /// <summary>
        /// Backing fields for the boolean switches, several of whose properties are declared above.
        /// </summary>
        private bool m_Unattended;
        private bool m_IsOpenFromCapsule;
        private bool m_MDX;
        private bool m_TM1;
        private bool m_NoAlphaScreen;
        private bool m_disableNavigation;
        private bool m_doStabilize;
        private bool m_HideRibbon;

        public bool DoStabilize {
            get { return m_doStabilize; }
            set { m_doStabilize = value; NotifyPropertyChanged("DoStabilize"); }
        }

        public bool HideRibbon {
            get { return m_HideRibbon; }
            set { m_HideRibbon = value; NotifyPropertyChanged("HideRibbon"); }
        }

        private bool m_multiInstance;
        public bool MultiInstance {
            get { return m_multiInstance; }
            set { m_multiInstance = value; NotifyPropertyChanged("MultiInstance"); }
        }


        public bool TM1 {
            get { return m_TM1; }
            set { m_TM1 = value; NotifyPropertyChanged("TM1"); }
        }

        public bool MDX {
            get { return m_MDX; }
            set { m_MDX = value; NotifyPropertyChanged("MDX"); } 
        }

        public bool Unattended {
            get { return m_Unattended; }
            // Raises a second notification for UnattendedOrOpenFromCapsule, which is computed from
            // this flag and has no setter of its own.
            set { m_Unattended = value; NotifyPropertyChanged("Unattended"); NotifyPropertyChanged("UnattendedOrOpenFromCapsule"); }
        }
        public bool IsOpenFromCapsule {
            get { return m_IsOpenFromCapsule; }
            // Also announces UnattendedOrOpenFromCapsule, for the same reason as Unattended.
            set { m_IsOpenFromCapsule = value; NotifyPropertyChanged("IsOpenFromCapsule"); NotifyPropertyChanged("UnattendedOrOpenFromCapsule"); }
        }

        /// <summary>
        /// True when either flag is set; for example, Unattended false and IsOpenFromCapsule true
        /// gives true.
        /// </summary>
        public bool UnattendedOrOpenFromCapsule {
            get { return Unattended || IsOpenFromCapsule; }
        }
        // Width and Heidgh of Native Board

        double m_Width = -1;
        /// <summary>
        /// Width and Height both start at -1 rather than 0 until a caller assigns them.
        /// </summary>
        double m_Height = -1;
        public double Width {
            get { return m_Width; }
            set { m_Width = value; NotifyPropertyChanged("Width"); }
        }
        public double Height {
            get { return m_Height; }
            set { m_Height = value; NotifyPropertyChanged("Height"); }
        }

        /// <summary>
        /// Stores the caller's array reference itself, so later edits to that array are visible
        /// here without any notification. IsChanged scans the array as an enumerable, but its
        /// strings are never BoardBindableClass items, so it never reports a change.
        /// </summary>
        public string[] OriginalArgs {
            get { return m_OriginalArgs; }
            set {
                m_OriginalArgs = value;
                NotifyPropertyChanged("OriginalArgs");
            }
        }
    }

}
