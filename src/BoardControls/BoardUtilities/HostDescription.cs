using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Security.Cryptography;
using BoardBaseClasses;

namespace BoardUtilities
{
	/// <summary>
	/// Bindable, serializable connection settings for one host. Credentials are held only as a
	/// Base64 string produced by Encrypt, never as plain text.
	/// </summary>
	[Serializable]
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "safe")]
	public class HostDescription : BoardBindableClass
	{
		private string _title;

		private string _host;

		private int _basePort = 9700;

		private string _username;

		private bool _isDefault;

		private bool _isConnected;

		private string _encUserData; // encrypted username and password

		private bool _emc; //emc

		private bool _providesPassword; //password

		private bool _useSSL = false; //flag to indicate wether to use SSL

        private string _lastDnsName = null; //for evaluating if the cert needs to be re-selected...set when manually connecting

		private bool _useSAML = false;

		private bool _savePassword;

		private bool _useWinEncryption = true;	// default value is true

		public HostDescription()
		{
		}

		/// <summary>
		/// Setters run in this order and each raises change notifications. Passing providesPassword
		/// = false clears Username and EncUserData as a side effect.
		/// </summary>
		public HostDescription(string title, string host, int basePort, bool providesPassword, bool isDefault, bool useSSL, bool useWinEncryption)
		{
			Title = title;
			Host = host;
			BasePort = basePort;
			ProvidesPassword = providesPassword;
			IsDefault = isDefault;
			UseSSL = useSSL;
			UseWinEncryption = useWinEncryption;
		}

		/// <summary>
		/// Gets the Title of this host description.
		/// </summary>
		/// <value>The host's title.</value>
		/// this needs to be savable, since user created host entry
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public string Title
		{
			get { return _title; }
			set
			{
				_title = value;
				NotifyPropertyChanged("Title");
				// IsRemoteHost is derived from _title, so bindings to it are refreshed here.
				NotifyPropertyChanged("IsRemoteHost"); 
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public bool IsRemoteHost
		{
			// Culture-aware, case-insensitive match. A null title is not equal, so it counts as
			// remote.
			get { return !String.Equals(_title, "Local Engine", StringComparison.CurrentCultureIgnoreCase); }
		}	

		/// <summary>
		/// Gets the host name.
		/// </summary>
		/// <value>The host.</value>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public string Host
		{
			get { return _host; }
			set
			{
				_host = value;
				NotifyPropertyChanged("Host");
			}
		}

		/// <summary>
		/// Gets the port number of the first data port (web services) of the host.
		/// </summary>
		/// <value>The base port.</value>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public int BasePort
		{
			get { return _basePort; }
			set
			{
				_basePort = value;
				NotifyPropertyChanged("BasePort");
			}
		}

		/// <summary>
		/// Gets the username used to connect to this host.
		/// </summary>
		/// <value>The username.</value>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public string Username
		{
			get { return _username; }
			set
			{
				_username = value;
				NotifyPropertyChanged("Username");
			}
		}

		/// <summary>
		/// Gets the encrypted user data (username/password).
		/// </summary>
		/// <value>The encrypted userdata.</value>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public string EncUserData
		{
			get { return _encUserData; }
			set
			{
				_encUserData = value;
				NotifyPropertyChanged("EncUserData");
			}
		}

		/// <summary>
		/// Gets whether this is a EMC host.
		/// </summary>
		/// <value><c>true</c> if EMC; otherwise, <c>false</c>.</value>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public bool EMC
		{
			get { return _emc; }
			set
			{
				_emc = value;
				NotifyPropertyChanged("EMC");
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public bool ProvidesPassword //contains 'encrypted userdata' as opposed to plain text that needs to be encrypted?
		{
			get { return _providesPassword; }
			set
			{
				_providesPassword = value;
				NotifyPropertyChanged("ProvidesPassword");

				// Turning the flag off also discards the stored username and encrypted data.
				// Turning it back on does not restore them.
				if (!_providesPassword) //if not, then by logic, empty the user and data
				{
					this.Username = string.Empty;
					this.EncUserData = null;
				}
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public bool UseSSL //Should Board connect to this host using SSL for the service access
		{
			get { return _useSSL; }
			set
			{
				_useSSL = value;
				NotifyPropertyChanged("UseSSL");
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public string LastDnsName
		{ //last 'unique' name called to contact this host directly via web services mechinism
			get { return _lastDnsName; }
			set
			{
				_lastDnsName = value;
				NotifyPropertyChanged("LastDnsName");
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public bool UseSAML //Should Board connect to this host using SAML authentication
		{
			get { return _useSAML; }
			set
			{
				_useSAML = value;
				// Enabling SAML forces ProvidesPassword off, which wipes the stored credentials
				// before UseSAML is announced. Disabling SAML leaves ProvidesPassword unchanged.
				if (_useSAML) //SAML currently mutually exclusive
				{
					this.ProvidesPassword = false;
				}
				NotifyPropertyChanged("UseSAML");
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public bool UseWinEncryption // Do we use advanced encrytion
		{
			get { return _useWinEncryption; }
			set
			{
				_useWinEncryption = value;
				NotifyPropertyChanged("UseWinEncryption");
			}
		}

		/// <summary>
		/// Gets whether this host name is the default (i.e. not user created) host.
		/// </summary>
		/// <value><c>true</c> if this instance is default; otherwise, <c>false</c>.</value>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public bool IsDefault
		{
			get { return _isDefault; }
			set
			{
				_isDefault = value;
				NotifyPropertyChanged("IsDefault");
			}
		}

		/// <summary>
		/// Gets if we are currently connected to this host.
		/// </summary>
		/// <value><c>true</c> if this instance is connected; otherwise, <c>false</c>.</value>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool IsConnected
		{
			get { return _isConnected; }
			set
			{
				_isConnected = value;
				NotifyPropertyChanged("IsConnected");
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public bool SavePassword
		{
			get { return _savePassword; }
			set
			{
				_savePassword = value;
				NotifyPropertyChanged("SavePassword");
			}
		}

		/// <summary>
		/// Returns a <see cref="T:System.String"/> that represents the current <see cref="T:System.Object"/>.
		/// </summary>
		/// <returns>
		/// A <see cref="T:System.String"/> that represents the current <see cref="T:System.Object"/>.
		/// </returns>
		public override string ToString()
		{
			return Title;
		}

		/// <summary>
		/// Returns an empty string when nothing is stored. Only CryptographicException is handled:
		/// the stored value is dropped, so later calls return empty until a new password is set.
		/// </summary>
		public string GetPassword()
		{
			string password = string.Empty;
			try
			{
				password = Decrypt(EncUserData);
			}
			catch (CryptographicException)
			{
				EncUserData = null;
				password = string.Empty;
			}
			return password;
		}

		/// <summary>
		/// A null or empty pwd stores null, which clears any saved password.
		/// </summary>
		public void SetPassword(string pwd)
		{
			EncUserData = Encrypt(pwd);
		}

		/// <summary>
		/// Decrypt must pass the same purpose string and EMC flag. Whatever EMC holds when
		/// decrypting is what is used, so changing EMC after encrypting changes the decryption
		/// input.
		/// </summary>
		public string Encrypt(string pwd)
		{
			if (string.IsNullOrEmpty(pwd))
				return null;

			//encrypt password
			string encryptedPwd = Convert.ToBase64String(DPAPI.Encrypt(pwd, "BoardLab", EMC));
			return encryptedPwd;
		}

		/// <summary>
		/// Decrypt a string
		/// </summary>
		/// <param name="encPwd">Encrypted text</param>
		/// <returns>Plain text</returns>
		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		private string Decrypt(string encPwd)
		{
			// Null and "" both read as no password.
			if (encPwd == null || encPwd.Length == 0)
				return string.Empty;
			return DPAPI.Decrypt(Convert.FromBase64String(encPwd), "BoardLab", EMC);
		}

	}
}
