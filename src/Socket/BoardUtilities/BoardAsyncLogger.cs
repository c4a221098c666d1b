/*
 * Writes text lines and XML-serialized objects to one cached NLog logger per file, optionally
 * encrypting each line, and reads them back. Every entry point resolves its name through
 * DetermineFileName, which may add an encrypted-file prefix and a monthly suffix. SetUpLog then
 * fetches or creates the logger for that resolved path. Each logger owns a LogFactory with an
 * asynchronous file target, so reads call FlushLog first.
 */
using System;
using System.Linq;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Concurrent;
using System.Collections.Generic;
using NLog;

namespace BoardUtilities
{
	public static class BoardAsyncLogger
	{
		#region Encryption json
		/// <summary>
		/// Encrypts whatever EnableLoggingEncryption says, so callers check that flag. It uses the
		/// configured password when set, otherwise the built-in key, the same choice DescryptString
		/// makes, so lines round-trip.
		/// </summary>
		public static string EncryptString(string inString)
		{
			string logKey = "LOG_ENCRYPTION_KEY_PLACEHOLDER";

			if (!string.IsNullOrEmpty(BoardSharedStructures.ServerSettings.Default.LogEncryptionPassword))
			{
				logKey = BoardSharedStructures.ServerSettings.Default.LogEncryptionPassword;
			}

			return Utils.Encrypt(inString, logKey);
		}
		public static string DescryptString(string crypted)
		{
			// Returns the input unchanged when encryption is off or the line is empty, so plain
			// logs and blank lines pass through.
			if (!BoardSharedStructures.ServerSettings.Default.EnableLoggingEncryption || string.IsNullOrEmpty(crypted)) return crypted;
            
			string logKey = "LOG_ENCRYPTION_KEY_PLACEHOLDER";

			if (!string.IsNullOrEmpty(BoardSharedStructures.ServerSettings.Default.LogEncryptionPassword))
			{
				logKey = BoardSharedStructures.ServerSettings.Default.LogEncryptionPassword;
			}
            
			return Utils.Decrypt(crypted, logKey);
		}
		#endregion Encryption json
		/// <summary>
		/// Cache keyed by the resolved file name, so every write to the same path reuses one
		/// factory and file target.
		/// </summary>
		private static readonly ConcurrentDictionary<string, LoggerWrapper> _loggers = new ConcurrentDictionary<string, LoggerWrapper>();
		private class LoggerWrapper
		{
			public Logger Logger { get; set; }
			public DateTime LastUsed { get; set; }
			public LoggerWrapper(Logger l)
			{
				this.Logger = l;
				this.LastUsed = DateTime.Now;
			}
		}
		/// <summary>
		/// Held as a delegate for GetOrAdd; under contention it may run more than once for one key,
		/// with only one result kept.
		/// </summary>
		private static Func<string, LoggerWrapper> OnCreateNewLogger = new Func<string, LoggerWrapper>(CreateNewLogger);
		private static LoggerWrapper CreateNewLogger(string filename)
		{
			//elimino i vecchi

			Console.WriteLine("Creato " + filename);

			NLog.Config.LoggingConfiguration config = new NLog.Config.LoggingConfiguration();

			NLog.Targets.FileTarget file = new NLog.Targets.FileTarget();

			file.FileName = filename;
			file.Layout = "${message}";
			file.Encoding = UTF8Encoding.UTF8;

			NLog.Targets.Wrappers.AsyncTargetWrapper asyncLogger = new NLog.Targets.Wrappers.AsyncTargetWrapper(file);

			config.AddTarget("async", asyncLogger);

			// The layout writes only the message text, and the rule sends every level from Trace
			// upward to the async target.
			config.LoggingRules.Add(new NLog.Config.LoggingRule("*", LogLevel.Trace, asyncLogger));

			// The sweep runs only when a new file is first requested; Days counts whole days, so
			// an entry idle for 23 hours survives.
			foreach (var w in _loggers)
			{
				if (DateTime.Now.Subtract(w.Value.LastUsed).Days >= 1) //se non è usato da più di un giorno cancello
				{
					LoggerWrapper removed;
					_loggers.TryRemove(w.Key, out removed);
				}
			}

			LogFactory lFactory = new LogFactory(config);
			var audit = lFactory.GetLogger(filename);
			return new LoggerWrapper(audit);

		}
		/// <summary>
		/// Writes Message as one line, then the indented XML for obj's runtime type as another; obj
		/// must be non-null because its GetType picks the serializer.
		/// </summary>
		public static void Log<ObjType>(string fileName, string Message, ObjType obj, bool preserveFileName = false)
		{
			SetUpLog(fileName, preserveFileName);

			Log(fileName, preserveFileName, Message);

			string resultingXML = null;
			// Serialize the object, and close the TextWriter
			XmlSerializer serializer1 = new XmlSerializer(obj.GetType());
			using (StringWriter textWriter1 = new StringWriter())
			{
				using (XmlTextWriter writer1 = new XmlTextWriter(textWriter1))
				{
					writer1.Formatting = Formatting.Indented;
					serializer1.Serialize(writer1, obj);

					resultingXML = textWriter1.GetStringBuilder().ToString();
				}
			}

			Log(fileName, preserveFileName, resultingXML);
		}
		public static void Log(string fileName, params string[] textItems)
		{
			Log(fileName, false, textItems);
		}
		public static void Log(string fileName, bool preserveFileName, params string[] textItems)
		{
			string textLine = string.Empty;

			// No items means nothing is written and no logger is created.
			if (textItems.Count() == 0) return;

			// Several items become one tab-separated line, e.g. "a","b","c" gives a, tab, b, tab,
			// c; a single item is cleaned with the other flag of ReplaceInvalidCharsForLogging.
			if (textItems.Count() > 1)
			{
				for (int i = 0; i < textItems.Length; i++)
				{
					textLine += BoardUtilities.Utils.ReplaceInvalidCharsForLogging(textItems[i], false) + ((i == textItems.Length - 1) ? string.Empty : "\t");
				}
			}
			else textLine = BoardUtilities.Utils.ReplaceInvalidCharsForLogging(textItems[0], true);

			var log = SetUpLog(fileName, preserveFileName);

			// SetUpLog returns null when the cache rejects the name, and the line is then dropped
			// silently.
			if (log != null)
			{
				log.LastUsed = DateTime.Now;
				// Each line is encrypted on its own so GetLogLines can decrypt the file line by
				// line; preserved names are always written plain.
				if (BoardSharedStructures.ServerSettings.Default.EnableLoggingEncryption && !preserveFileName)
				{
					log.Logger.Trace(BoardAsyncLogger.EncryptString(textLine));
				}
				else log.Logger.Trace(textLine);
			}
		}
		public static void Log(string fileName, string text, bool preserveFileName = false)
		{
			Log(fileName, preserveFileName, new string[] { text });
		}
		public static bool LogFileExists(string fileName, bool preserveFileName = false)
		{
			string determinedFileName = DetermineFileName(fileName, preserveFileName);
			return File.Exists(determinedFileName);
		}
		public static void KillLogFile(string fileName, bool preserveFileName = false)
		{
			string determinedFileName = DetermineFileName(fileName, preserveFileName);
			File.Delete(determinedFileName);
		}
		public static string[] GetLogLines(string fileName, bool preserveFileName = false)
		{
			// Flushing first makes pending async writes visible in the file before it is read.
			FlushLog(fileName, preserveFileName);
            
			if (BoardSharedStructures.ServerSettings.Default.EnableLoggingEncryption && !preserveFileName)
			{
				var logLines = new List<string>();
				fileName = DetermineFileName(fileName, preserveFileName);
				foreach (string crypt in System.IO.File.ReadAllLines(fileName))
				{
					logLines.Add(BoardAsyncLogger.DescryptString(crypt));
				}
				return logLines.ToArray();
			}
			else return System.IO.File.ReadAllLines(DetermineFileName(fileName, preserveFileName));
		}
		public static string GetLogText(string fileName)
		{
			var lines = GetLogLines(fileName);

			var lBuilder = new StringBuilder();
			foreach (string s in lines)
			{
				lBuilder.AppendLine(s);
			}
			return lBuilder.ToString();
		}
		/// <summary>
		/// Resolves the name first so cache keys match the real path; an ArgumentException from
		/// GetOrAdd yields null instead of propagating.
		/// </summary>
		private static LoggerWrapper SetUpLog(string fileName, bool preserveFileName)
		{
			LoggerWrapper logger = null;

			fileName = DetermineFileName(fileName, preserveFileName);

			try
			{
				logger = _loggers.GetOrAdd(fileName, OnCreateNewLogger);
			}
			catch (ArgumentException)
			{
			}

			return logger;
		}
		public static string DetermineFileName(string fileName, bool preserveFileName = false)
		{
			if (!preserveFileName)
			{
				if (BoardSharedStructures.ServerSettings.Default.EnableLoggingEncryption)
				{
					string countString = string.Empty;
					if (BoardSharedStructures.ServerSettings.Default.LogEncryptionFileCounter > 0)
						countString = "-" + BoardSharedStructures.ServerSettings.Default.LogEncryptionFileCounter + "-";
					// Puts the prefix before the file name in the same folder, e.g. logs\app.log
					// with counter 2 becomes logs\Encrypted-2-app.log.
					fileName = System.IO.Path.GetDirectoryName(fileName)
								+ "\\" + "Encrypted" + countString + System.IO.Path.GetFileName(fileName);
				}

				string dateExtension = "_" + String.Format("{0:yyyyMM}", DateTime.Now) + ".log";
				// A trailing .log in any case becomes _yyyyMM.log for the current month unless
				// already present; other names get no suffix, and a new month gives a new cache
				// key and file.
				if (fileName.ToLower().EndsWith(".log") && !fileName.ToLower().EndsWith(dateExtension))
				{
					fileName = fileName.Remove(fileName.Length - 4, 4) + dateExtension;
				}
			}

			return fileName;
		}
		public static void FlushLogAsync(string fileName, bool preserveFileName = false)
		{
			LoggerWrapper wrapper = SetUpLog(fileName, preserveFileName);

			wrapper.Logger.Factory.Flush();
		}
		public static void FlushLog(string fileName, bool preserveFileName = false)
		{
			System.Threading.ManualResetEvent evnt = new System.Threading.ManualResetEvent(false);

			LoggerWrapper wrapper = SetUpLog(fileName, preserveFileName);

			System.Threading.Tasks.Task.Run(delegate
			{
				// The continuation sets the event whether the flush finished or reported an error,
				// so WaitOne returns after completion or the 10-second limit.
				NLog.Common.AsyncContinuation asyncCont = new NLog.Common.AsyncContinuation((ex) => { evnt.Set(); return; });
				wrapper.Logger.Factory.Flush(asyncCont, TimeSpan.FromSeconds(10));
			});

			evnt.WaitOne();
		}
	}
}
