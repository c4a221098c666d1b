/*
 * Defines an entity configuration object whose properties raise change notifications, and an
 * abstract base for settings files stored as XAML. Subclasses supply an opening comment and call
 * Save and Load with their own paths. Save writes to a temporary file and swaps it into place only
 * after serialization succeeds. Load falls back to a new default instance whenever the file is
 * missing, empty, unparsable or of another type. Only parse errors first get a repair attempt.
 */
using System;
using System.IO;
using System.Xml;
using System.Text;
using System.Windows.Markup;
using System.ComponentModel;
using System.Collections.Generic;

using System.Xml.Serialization;

using BoardBaseClasses;
using BoardSharedStructures;
using BoardUtilities;
using BoardUtilities.Globalization;

namespace BoardSharedStructures
{

	#region ATOEntityConfigurationStructure
	public class ATOEntityConfigurationStructure : BoardBindableClass
	{
		private int m_entityIdx;
		private string m_name;
		private string m_database;
		private int m_defaultElementIdx;
		/// <summary>
		/// Defaults to true, unlike the other flags, which start false.
		/// </summary>
		private bool m_defaultVisibility = true;

		#region Public properties

		public int EntityIdx
		{
			get { return m_entityIdx; }
			set { m_entityIdx = value; NotifyPropertyChanged("EntityIdx"); }
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Entity Entity
		{
			get
			{
				// Resolved on every read from the current context's data dictionary for Database,
				// indexed by EntityIdx. It is null while Database is null.
				return Database != null ? BoardContext.Current.GetDataDictionary(Database).Entities[EntityIdx] : null;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string Name
		{
			get { return m_name; }
			set { m_name = value; NotifyPropertyChanged("Name"); }
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string Database
		{
			get { return m_database; }
			set { m_database = value; NotifyPropertyChanged("Database"); }
		}

		public int DefaultElementIdx
		{
			get { return m_defaultElementIdx; }
			set { m_defaultElementIdx = value; NotifyPropertyChanged("DefaultElementIdx"); }
		}
		public bool DefaultVisibility
		{
			get { return m_defaultVisibility; }
			set { m_defaultVisibility = value; NotifyPropertyChanged("DefaultVisibility"); }
		}

		private bool m_insert;
		public bool Insert
		{
			get { return m_insert; }
			set { m_insert = value; NotifyPropertyChanged("Insert"); }
		}

		private bool m_edit;
		public bool Edit
		{
			get { return m_edit; }
			set { m_edit = value; NotifyPropertyChanged("Edit"); }
		}

		private bool m_Incremental;
		public bool Incremental
		{
			get { return m_Incremental; }
			set { m_Incremental = value; NotifyPropertyChanged("Incremental"); }
		}

		#endregion Public properties
	}
	#endregion

	#region BoardSettings
	public abstract class BoardSettings : INotifyPropertyChanged
	{
		#region Constructor
		protected BoardSettings() { }
		#endregion

		#region Fields
		/// <summary>
		/// Excluded from binary serialization, so subscribers are never serialized along with the
		/// settings.
		/// </summary>
		[NonSerialized]
		private PropertyChangedEventHandler m_PropertyChangedEventHandler;
		#endregion

		#region Public Properties

		protected abstract string OpeningComment { get; }

		#region BasePath
		public static string BasePath
		{
			get
			{
				// Appends a fixed subfolder path to the user's application-data folder; the
				// directory may not exist yet.
				return Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\Example Vendor\Board 7.0";
			}
		}
		#endregion
		#endregion

        #region Private Methods

		/// <summary>
		/// Creates the folder when it is missing. Only an IOException is wrapped into a
		/// BoardClientException; other exceptions pass through unchanged.
		/// </summary>
		public static string BasePathWithDirectoryCheck()
		{
			if (Directory.Exists(BasePath) == false)
			{
				try
				{
					Directory.CreateDirectory(BasePath);
				}
				catch (IOException e)
				{
					throw new BoardClientException(string.Format(Localize.Me("Cannot create the directory {0}"), BasePath), e, ExceptionTypeEnum.CanContinue);
				}
			}
			return BasePath;
		}

		protected void Save(string filePath, bool continueOnError)
		{
			//check directory
			string path = Path.GetDirectoryName(filePath);
			if (!Directory.Exists(path))
			{
				try
				{
					Directory.CreateDirectory(path);
				}
				catch (IOException e)
				{
					// With continueOnError, a failed directory creation returns silently without
					// writing anything.
					if (!continueOnError)
					{
						throw new BoardClientException(string.Format(Localize.Me("Cannot create settings directory. {0}"), e.Message), e, ExceptionTypeEnum.CanContinue);
					}
					return;
				}
			}

			//serialize
			bool success;
			Exception lastRecordedException = null;
			try
			{
				// Writing to filePath plus .tmp first leaves the existing settings file untouched
				// if serialization fails partway.
				using (FileStream outputStream = new FileStream(filePath + ".tmp", FileMode.Create))
				{
					XmlWriterSettings settings = new XmlWriterSettings();
					settings.Indent = true;
					settings.NewLineOnAttributes = true;
					settings.Encoding = Encoding.Unicode;
					XmlWriter xwriter = XmlWriter.Create(outputStream, settings);
					// Placed before the XAML content as an XML comment padded with blank lines.
					// The writer uses UTF-16 and puts each attribute on its own line.
					xwriter.WriteComment(string.Concat("\r\n\r\n", OpeningComment, "\r\n\r\n"));
					XamlDesignerSerializationManager manager = new XamlDesignerSerializationManager(xwriter);
					manager.XamlWriterMode = XamlWriterMode.Expression;
					XamlWriter.Save(this, manager);
					outputStream.Flush();
					outputStream.Close();
				}
				success = true;
			}
			catch (Exception ex)
			{
				success = false;
				lastRecordedException = ex;
			}

			//replace file
			if (success)
			{
				try
				{
					// The old file is deleted first because the two-argument File.Move fails when
					// the destination exists.
					if (File.Exists(filePath))
					{
						File.Delete(filePath);
					}
					File.Move(filePath + ".tmp", filePath);
				}
				catch (Exception ex2)
				{
					success = false;
					lastRecordedException = ex2;
				}
			}
			// Errors while deleting the temporary file are swallowed so that the original failure
			// is the one reported.
			if (!success) //delete backup file if errors
			{
				try
				{
					File.Delete(filePath + ".tmp");
				}
				catch
				{

				}
			}

			//throw exception if needed
			if (!continueOnError && !success)
			{
				throw new BoardClientException(string.Format(Localize.Me("Cannot write settings file. {0}"), lastRecordedException.Message), lastRecordedException, ExceptionTypeEnum.CanContinue);
			}
		}

		protected static object Load(Type settingsType, string filePath)
		{
			//return new values if no file
			if (!File.Exists(filePath))
			{
				// Activator.CreateInstance needs settingsType to have a public parameterless
				// constructor.
				return Activator.CreateInstance(settingsType);
			}

			//Load file into string
			string serializedObject;
			try
			{
				using (StreamReader streamReader = new StreamReader(filePath))
				{
					serializedObject = streamReader.ReadToEnd();
					if (String.IsNullOrEmpty(serializedObject)) throw new Exception();
				}
			}
			catch (Exception)
			{
				return Activator.CreateInstance(settingsType);
			}

			//Load string
			object loaded;
			try
			{
				// DTD processing is prohibited. A successful parse that yields null or another
				// type falls through to the general catch below, not to the repair path.
				loaded = XamlReader.Load(new XmlTextReader(new StringReader(serializedObject)) { DtdProcessing = DtdProcessing.Prohibit });
				if (loaded == null || loaded.GetType() != settingsType)
					throw new Exception();
			}
			catch (XamlParseException)
			{
				//try to fix the expression
				try
				{
					// Only a XamlParseException reaches this repair attempt. Deserialize is passed
					// so the repaired text is parsed with the same DTD-prohibiting reader.
					loaded = XAMLFixer.Repair(serializedObject, Deserialize);
					if (loaded == null || loaded.GetType() != settingsType)
						throw new Exception();
				}
				catch (Exception)
				{
					//if fix didn't help
					return Activator.CreateInstance(settingsType);
				}
			}
			catch (Exception)
			{
				return Activator.CreateInstance(settingsType);
			}

			return loaded;
		}
		private static object Deserialize(string serializedObject)
		{
			return XamlReader.Load(new XmlTextReader(new StringReader(serializedObject)) { DtdProcessing = DtdProcessing.Prohibit });
		}
		#endregion

		#region INotifyPropertyChanged Members
		public event PropertyChangedEventHandler PropertyChanged
		{
			// Lock-free subscription: the loop retries the combine until no other thread swapped
			// the delegate between the read and the CompareExchange. The remove accessor follows
			// the same pattern.
			add
			{
				PropertyChangedEventHandler oldHandler;
				PropertyChangedEventHandler currentHandler = m_PropertyChangedEventHandler;
				do
				{
					oldHandler = currentHandler;
					PropertyChangedEventHandler newHandler = (PropertyChangedEventHandler)Delegate.Combine(oldHandler, value);
					currentHandler = System.Threading.Interlocked.CompareExchange(ref m_PropertyChangedEventHandler, newHandler, oldHandler);
				} while (currentHandler != oldHandler);
			}
			remove
			{
				PropertyChangedEventHandler oldHandler;
				PropertyChangedEventHandler currentHandler = m_PropertyChangedEventHandler;
				do
				{
					oldHandler = currentHandler;
					PropertyChangedEventHandler newHandler = (PropertyChangedEventHandler)Delegate.Remove(oldHandler, value);
					currentHandler = System.Threading.Interlocked.CompareExchange(ref m_PropertyChangedEventHandler, newHandler, oldHandler);
				} while (currentHandler != oldHandler);
			}
		}
		/// <summary>
		/// Raises PropertyChanged with the given name only when at least one handler is subscribed.
		/// </summary>
		public void NotifyPropertyChanged(string propertyName)
		{
			if (m_PropertyChangedEventHandler != null)
			{
				m_PropertyChangedEventHandler(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		#endregion
	}
	#endregion
}
