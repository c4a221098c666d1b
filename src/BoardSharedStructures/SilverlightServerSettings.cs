/*
 * Holds the server-side settings for the mobile protocol and persists them to an XML file next to
 * the entry (or executing) assembly through the base class's Load and Save. A shared instance is
 * loaded on first access and can be replaced with OverrideDefault. Most properties store a backing
 * field and raise a change notification, and are tagged Content or Hidden for serialization. A few
 * members compute their values: the worker count comes from the auto flag or the processor count,
 * the license file is found by scanning for a .key file when none is set, and the credentials
 * password is stored as Base64 text of DPAPI-encrypted bytes. The custom path, recorded by
 * LoadFromCustomPath or SaveToCustomPath, sets the directory that the license scan searches.
 */
namespace BoardSharedStructures 
{
	using System;
	using System.Xml.Serialization;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Ink;
	using System.Windows.Media.Animation;
	using System.Windows.Shapes;
	using System.Security.Cryptography;
	using BoardUtilities;
	using System.ComponentModel;
	using System.Reflection;
	using System.IO;

	/// <summary>
	/// Handles the server side operation of the "silverlight" protocol
	/// </summary>
	public class SilverlightServerSettings : BoardSettings, ISilverlightServerSettings
	{
		/// <summary>
		/// Read once when the type initializes; NumberOfWorkers returns it unchanged whenever auto
		/// mode is on.
		/// </summary>
		private static readonly int LogicalProcessorCount = Environment.ProcessorCount;
		/// <summary>
		/// Backing store for Default; once set, later reads reuse it rather than touching the disk
		/// again.
		/// </summary>
		private static ISilverlightServerSettings _default;
		public static ISilverlightServerSettings Default
		{
			get
			{
				return _default ?? (_default = (SilverlightServerSettings)Load(typeof(SilverlightServerSettings), FilePath));
			}
		}

		/// <summary>
		/// Replaces the cached instance; passing null makes the next Default read load the file
		/// again from FilePath.
		/// </summary>
		public static void OverrideDefault(ISilverlightServerSettings @default)
		{
			_default = @default;
		}

		/// <summary>
		/// Null unless the instance was loaded or saved through a custom path; LicenseFile searches
		/// this file's directory instead of the entry assembly's.
		/// </summary>
		private string _customPath;

		public static string FilePath
		{
			get
			{
				// GetEntryAssembly can return null, for example when unmanaged code started the
				// process, so the executing assembly's folder is the fallback.
				if (Assembly.GetEntryAssembly() != null)
					return System.IO.Path.GetDirectoryName(Assembly.GetEntryAssembly().Location) + "\\silverlight_server_config.xml";
				return System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\silverlight_server_config.xml";
			}
		}

		/// <summary>
		/// Header text explaining the file's entries, which warns that edits made while the service
		/// runs are lost.
		/// </summary>
		protected override string OpeningComment
		{
			get
			{
				return "Please stop the Board 10 Mobile engine before editing this file. \r\nAny change made while the service is running will be lost. \r\n\r\n***** Settings for Board mobile application only ***** \r\nMobileLocalTempPath: absolute path, as seen by the Board Mobile Server program for storing the temporary images of charts. Usually C:\\inetpub\\wwwroot\\appname\\directory \r\nMobileRemoteTempPath: relative uri path of the MobileLocalTempPath directory, as seen by the IIS website.";
			}
		}

		/// <summary>
		/// These initializers are the values a newly constructed instance starts with.
		/// </summary>
		private int m_port = 83;
		private string m_localServerPath = @"c:\board\mobile";
		private bool m_allowPasswordSaving = true;

		private bool _logErrors = false;
		private bool _logCache = false;
		private int _capsulesRefreshTime = 30;
		private bool m_showMenu = true;
		/// <summary>
		/// The initial host already has EMC set, matching what the Host setter forces on any
		/// assigned value.
		/// </summary>
		private BoardUtilities.HostDescription m_host = new BoardUtilities.HostDescription("localhost", "localhost", 9700, true, true, false, false) { SavePassword = false, EMC = true };
		private string m_presetCapsule = null;
		private string m_presetScreen = null;
		private string _licenseFile = "";
		private int _MaxPoolSize = 15;
		private bool m_EnableSSL = false;
		private byte[] m_CertificateThumbprint;
		private bool m_IsCredentialsEncryptionPasswordRandom;
		private string m_CredentialsEncryptionPassword;
		private bool _MaxScreenExecuterWorkersAuto = true;		
		private int _MaxScreenExecuterWorkers = 8;
		private int _ScreenExecutionTimeout = 20;
		private bool m_SSO = false;
		private bool m_preferxps;
		private int _killWorkerAfterThreads = 1000;
		private bool _disableMobileCache = false;

		public SilverlightServerSettings()
			: base()
		{

		}

		/// <summary>
		/// Writes to the standard FilePath and leaves _customPath as it is, so an earlier custom
		/// location still steers the license lookup.
		/// </summary>
		public void Save(bool continueOnError)
		{
			Save(FilePath, continueOnError);
		}

		/// <summary>
		/// Saves the server settings to a custom path
		/// </summary>
		/// <param name="customPath">the file</param>
		/// <param name="continueOnError">true if continue on error</param>
		public void SaveToCustomPath(string customPath, bool continueOnError)
		{
			// Set before saving, so the license lookup follows the new location even if Save then
			// fails.
			_customPath = customPath;
			Save(customPath, continueOnError);
		}


		/// <summary>
		/// Loads the server settings from a custom path
		/// </summary>
		/// <param name="customPath"></param>
		/// <returns></returns>
		public static SilverlightServerSettings LoadFromCustomPath(string customPath)
		{
			// The as cast gives null when Load returns null or another type; the custom path is
			// then not recorded and null is returned.
			SilverlightServerSettings result = Load(typeof(SilverlightServerSettings), customPath) as SilverlightServerSettings;
			if (result != null)
				result._customPath = customPath;
			return result;
		}

		/// <summary>
		/// With auto off the manual value is clamped to at least 1: 0 or -3 gives 1, and 8 gives 8.
		/// With auto on the manual value is ignored and the processor count is returned.
		/// </summary>
		public int NumberOfWorkers
		{
			get
			{
				if (!MaxScreenExecuterWorkersAuto)
					return Math.Max(1, MaxScreenExecuterWorkers);
				return LogicalProcessorCount;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public int Port
		{
			get
			{
				return m_port;
			}
			set
			{
				m_port = value;
				NotifyPropertyChanged("Port");
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public string LocalServerPath
		{
			get
			{
				return m_localServerPath;
			}
			set
			{
				m_localServerPath = value;
				NotifyPropertyChanged("LocalServerPath");
			}
		}

		public string GetMobileCachePath()
		{
			// The trailing separator makes the result a directory path: "c:\board\mobile" becomes
			// "c:\board\mobile\MobileCache\".
			return System.IO.Path.Combine(LocalServerPath, "MobileCache\\");
		}


		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public bool AllowPasswordSaving
		{
			get
			{
				return m_allowPasswordSaving;
			}
			set
			{
				m_allowPasswordSaving = value;
				NotifyPropertyChanged("AllowPasswordSaving");
			}
		}


		/// <summary>
		/// The DefaultValue attributes here and below match the field initializers.
		/// </summary>
		[DefaultValue( false)]
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Content)]
		public bool LogErrors
		{
			get
			{
				return _logErrors;
			}
			set
			{
				_logErrors = value;
				NotifyPropertyChanged("LogErrors");
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[DefaultValue( 30)]
		public int CapsulesRefreshTime
		{
			get
			{
				return _capsulesRefreshTime;
			}
			set
			{
				_capsulesRefreshTime = value;
				NotifyPropertyChanged("CapsulesRefreshTime");
			}
		}

		/// <summary>
		/// indicates whether the cache file logs is on
		/// </summary>		
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Content)]
		[DefaultValue( false)]
		public bool LogCache
		{
			get
			{
				return _logCache;
			}
			set
			{
				_logCache = value;
				NotifyPropertyChanged("LogCache");
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public bool ShowMenu
		{
			get
			{
				return m_showMenu;
			}
			set
			{
				m_showMenu = value;
				NotifyPropertyChanged("ShowMenu");
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public string PresetCapsule
		{
			get
			{
				return m_presetCapsule;
			}
			set
			{
				m_presetCapsule = value;
				NotifyPropertyChanged("PresetCapsule");
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public string PresetScreen
		{
			get
			{
				return m_presetScreen;
			}
			set
			{
				m_presetScreen = value;
				NotifyPropertyChanged("PresetScreen");
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public BoardUtilities.HostDescription Host
		{
			get
			{
				return m_host;
			}
			set
			{
				// The caller's object is stored by reference and then changed in place. A null
				// value is stored without adjustment but still raises the notification.
				m_host = value;
				if (value != null)
				{
					value.EMC = true;
					// SavePassword follows the username: an empty or null username turns it off,
					// and any other username turns it on.
					if (string.IsNullOrEmpty(value.Username))
						value.SavePassword = false;
					else
						value.SavePassword = true;
				}
				NotifyPropertyChanged("Host");
			}
		}


		/// <summary>
		/// Exposes the raw field shared with LicenseFile, without the directory scan. Setting it
		/// raises only its own notification, not the IsLicenseFile ones.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)] 
		public string LicenseFileSerialize 
		{ 
			get
			{
				return _licenseFile;
			}
			set
			{
				_licenseFile = value;
				NotifyPropertyChanged("LicenseFileSerialize");
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string LicenseFile
		{
			get
			{
				// When no file is set explicitly, the getter searches for a key file instead of
				// returning an empty string.
				if (string.IsNullOrEmpty(_licenseFile))
				{
					try
					{
						// _customPath is a file path, so the search uses its directory. Without
						// one it uses the entry assembly's location.
						string assemblyPath = _customPath;
						if (string.IsNullOrEmpty(assemblyPath))
							assemblyPath = Assembly.GetEntryAssembly().Location;
						// If several .key files exist, the one Directory.GetFiles lists first is
						// returned; that order is not guaranteed.
						string[] files = Directory.GetFiles(System.IO.Path.GetDirectoryName(assemblyPath), "*.key");
						if (files != null && files.Length > 0)
							return files[0];
					}
					catch
					{ }
					// Reached both when the scan finds nothing and when it throws (for example, a
					// null entry assembly or a missing directory), because the catch swallows
					// every exception.
					return null;
				}
				return _licenseFile;
			}
			set
			{
				// Writes the same field as LicenseFileSerialize and raises notifications for both
				// derived flags, since their values depend on this field.
				_licenseFile = value;
				NotifyPropertyChanged("LicenseFile");
				NotifyPropertyChanged("IsLicenseFileSet");
				NotifyPropertyChanged("IsLicenseFilePresent");
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool IsLicenseFileSet
		{
			get
			{
				// True only for an explicitly stored value. IsLicenseFilePresent is also true when
				// the scan finds a key file.
				return !string.IsNullOrEmpty(_licenseFile);
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool IsLicenseFilePresent
		{
			get
			{
				return !string.IsNullOrEmpty(LicenseFile);
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public bool EnableSSL
		{
			get
			{
				return m_EnableSSL;
			}
			set
			{
				m_EnableSSL = value;
				NotifyPropertyChanged("EnableSSL");
			}
		}

		/// <summary>
		/// The array is stored by reference; changing its contents afterward raises no
		/// notification.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public byte[] CertificateThumbprint
		{
			get
			{
				return m_CertificateThumbprint;
			}
			set
			{
				m_CertificateThumbprint = value;
				NotifyPropertyChanged("CertificateThumbprint");
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public bool IsCredentialsEncryptionPasswordRandom
		{
			get
			{
				return m_IsCredentialsEncryptionPasswordRandom;
			}
			set
			{
				m_IsCredentialsEncryptionPasswordRandom = value;
				NotifyPropertyChanged("IsCredentialsEncryptionPasswordRandom");
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public string CredentialsEncryptionPassword
		{
			get
			{
				return m_CredentialsEncryptionPassword;
			}
			set
			{
				m_CredentialsEncryptionPassword = value;
				NotifyPropertyChanged("CredentialsEncryptionPassword");
			}
		}
		/// <summary>
		/// Returns the Credentials Encryption Password. Return null if not password is set yet.
		/// </summary>
		/// <returns>the decrypted password, null if not set or invalid</returns>
		public string GetCredentialsEncryptionPassword()
		{
			// Null or empty means not set. Only CryptographicException is caught, so a value that
			// is not valid Base64 still throws FormatException from the decode.
			if (string.IsNullOrEmpty(CredentialsEncryptionPassword))
				return null;
			try
			{
				return Decrypt(CredentialsEncryptionPassword);
			}
			catch (CryptographicException)
			{
				return null;
			}
		}

		/// <summary>
		/// This sets the Encrypted Password.
		/// </summary>
		/// <param name="pwd">the password to set</param>
		public void SetCredentialsEncryptionPassword(string pwd)
		{
			// An empty input clears the stored value instead of encrypting it.
			if (string.IsNullOrEmpty(pwd))
			{
				CredentialsEncryptionPassword = null;
				return;
			}
			CredentialsEncryptionPassword = Encrypt(pwd);

		}

		/// <summary>
		/// This method tells whether the credentials password stored is valid or have to be reset. Happens when switching from one computer to another in manual mode
		/// </summary>
		/// <returns></returns>
		public bool IsCredentialsEncryptionPasswordValid()
		{
			// An unset password counts as valid, because Decrypt returns an empty string for null
			// or empty input without throwing.
			try
			{
				Decrypt(CredentialsEncryptionPassword);
				return true;
			}
			catch (CryptographicException)
			{
				return false;
			}
		}

		public string Encrypt(string pwd)
		{
			if (string.IsNullOrEmpty(pwd))
				return null;
			// Encrypt and Decrypt pass the same extra arguments to the DPAPI helper; changing them
			// on one side stops earlier stored values from decrypting.
			string result = Convert.ToBase64String(DPAPI.Encrypt(pwd, "BoardLab", true));
			return result;
		}

		/// <summary>
		/// Returns an empty string for empty input, which GetCredentialsEncryptionPassword never
		/// reaches because it returns null first.
		/// </summary>
		private string Decrypt(string encPwd)
		{
			if (encPwd == null || encPwd.Length == 0)
				return string.Empty;
			return DPAPI.Decrypt(Convert.FromBase64String(encPwd), "BoardLab", true);
		}

		/// <summary>
		/// Obsolete with error set to true, so any reference in code fails to compile. The getter
		/// returns null and the setter discards its value.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Obsolete("", true)]
		public string MobileLocalTempPath
		{
			get
			{
				return null;
			}
			set
			{
			}
		}

		/// <summary>
		/// Same retired pattern as MobileLocalTempPath: compile-time error on use, null getter and
		/// a setter that does nothing.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Obsolete("", true)]
		public string MobileRemoteTempPath
		{
			get
			{
				return null;
			}
			set
			{
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public int MaxPoolSize
		{
			get
			{
				return _MaxPoolSize;
			}
			set
			{
				_MaxPoolSize = value;
				NotifyPropertyChanged("MaxPoolSize");
			}
		}

		/// <summary>
		/// When true, NumberOfWorkers ignores MaxScreenExecuterWorkers and uses the processor
		/// count.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public bool MaxScreenExecuterWorkersAuto
		{
			get
			{
				return _MaxScreenExecuterWorkersAuto;
			}
			set
			{
				_MaxScreenExecuterWorkersAuto = value;
				NotifyPropertyChanged("MaxScreenExecuterWorkersAuto");
			}
		}

		/// <summary>
		/// Read only when auto mode is off, and then clamped to at least 1 by NumberOfWorkers.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public int MaxScreenExecuterWorkers
		{
			get
			{
				return _MaxScreenExecuterWorkers;
			}
			set
			{
				_MaxScreenExecuterWorkers = value;
				NotifyPropertyChanged("MaxScreenExecuterWorkers");
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public int ScreenExecutionTimeout
		{
			get
			{
				return _ScreenExecutionTimeout;
			}
			set
			{
				_ScreenExecutionTimeout = value;
				NotifyPropertyChanged("ScreenExecutionTimeout");
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public bool SSO
		{
			get
			{
				return m_SSO;
			}
			set
			{
				m_SSO = value;
				NotifyPropertyChanged("SSO");
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public bool PreferXPS
		{
			get
			{
				return m_preferxps;
			}
			set
			{
				m_preferxps = value;
				NotifyPropertyChanged("PreferXPS");
			}
		}

		[DesignerSerializationVisibility( DesignerSerializationVisibility.Content)] 
		public int KillWorkerAfterThreads 
		{ 
			get
			{
				return _killWorkerAfterThreads;
			}
			set
			{
				_killWorkerAfterThreads = value;
				NotifyPropertyChanged("KillWorkerAfterThreads");
			}
		}

		[DesignerSerializationVisibility( DesignerSerializationVisibility.Content)]
		[DefaultValue(false)]
		public bool DisableMobileCache
		{
			get
			{
				return _disableMobileCache;
			}
			set
			{
				_disableMobileCache = value;
				NotifyPropertyChanged("DisableMobileCache");
			}
		}
	}
}
