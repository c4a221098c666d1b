/*
 * Holds the client-side settings kept in client_config.xml: the last database opened on each host,
 * remembered screen data and print settings. Default loads the file once through the base Load and
 * then reuses that instance, and Save writes back to the same path. The host-to-database map is
 * kept in a case-insensitive dictionary. It is persisted only as an array of "host|database"
 * strings, so every change to the map raises a change notice for that array property.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using BoardUtilities;

namespace BoardSharedStructures
{
	/// <summary>
	/// Parameters for the client side which are stored to XML file: client_config.xml
	/// </summary>
	public class ClientSettings : BoardSettings
	{
		static ClientSettings _default;

		Dictionary<string, string> m_LastDatabases;
		List<string> m_ScreensUserData;
		BoardPrintJobSettings m_PrintSettings;

		/// <summary>
		/// Loaded from FilePath on first access; later calls return the same instance.
		/// </summary>
		public static ClientSettings Default { get { return _default ?? (_default = (ClientSettings)Load(typeof(ClientSettings), FilePath)); } }

		public static string FilePath { get { return BasePathWithDirectoryCheck() + @"\client_config.xml"; } }

		protected override string OpeningComment { get { return "Board client settings."; } }

		/// <summary>
		/// The last database opened on each host.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public string[] SerializableLastDatabases
		{
			// Each entry becomes "host|database": key "Srv1" with value "Sales" gives
			// "Srv1|Sales".
			get { return LastDatabases.Select(p => p.Key + "|" + p.Value).ToArray(); }
			set
			{
				m_LastDatabases = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
				foreach (string item in value)
				{
					// Splits at the first '|', so "a|b|c" gives host "a" and database "b|c". Items
					// with no '|' or starting with '|' are skipped. A later item for the same
					// host, in any letter case, replaces an earlier one.
					int separator = item.IndexOf('|');
					if (separator > 0)
						m_LastDatabases[item.Substring(0, separator)] = item.Substring(separator + 1);
				}
				NotifyPropertyChanged("SerializableLastDatabases");
			}
		}

		Dictionary<string, string> LastDatabases { get { return m_LastDatabases ?? (m_LastDatabases = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)); } }

		/// <summary>
		/// The encrypted passwords of the screens the user chose to remember.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public List<string> ScreensUserData { get { return m_ScreensUserData ?? (m_ScreensUserData = new List<string>()); } }

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public BoardPrintJobSettings PrintSettings
		{
			get { return m_PrintSettings ?? (m_PrintSettings = new BoardPrintJobSettings()); }
			set { m_PrintSettings = value; NotifyPropertyChanged("PrintSettings"); }
		}

		public string GetLastDatabase(string host)
		{
			string db;
			// A null host returns null before the dictionary is reached, because the dictionary
			// rejects null keys. Hosts match case-insensitively.
			return host != null && LastDatabases.TryGetValue(host, out db) ? db : null;
		}

		public void SetLastDatabase(string db, string host)
		{
			if (host == null)
				return;
			LastDatabases[host] = db;
			// The map is persisted only through SerializableLastDatabases, so that property is the
			// one reported as changed.
			NotifyPropertyChanged("SerializableLastDatabases");
		}

		public void Save(bool continueOnError)
		{
			this.Save(FilePath, continueOnError);
		}
	}
}
