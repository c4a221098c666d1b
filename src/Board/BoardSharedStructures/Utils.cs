#region using

using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Xps.Packaging;
using System.Xml;
using System.Xml.Serialization;

using BoardBaseClasses;

using BoardSharedStructures;

#endregion using

namespace BoardUtilities
{
	/// <summary>
	/// This class contains pieces of code used alot around BOARD but doesn't fit in anywhere of their own.
	/// </summary>
	public static class Utils
	{
		#region Fields

		/// <summary>
		/// The x coordinates of the DPI that we use when generating images for reports
		/// </summary>
		public const double Reporting_DPIx = 600.0;
				/// <summary>
		/// The y coordinates of the DPI that we use when generating images for reports
		/// </summary>
		public const double Reporting_DPIy = 600.0;

		/// <summary>
		/// The width of images used when previewing in the workbookviewer (when not custom).
		/// </summary>
		public const double ImagePreviewWidth = 300.0;

		/// <summary>
		///  The prefix for the preview images.
		/// </summary>
		public const string PreviewFilePrefix = "S_";

		//Default margins in order Left,Top,Right,Bottom
		public static System.Windows.Thickness DefaultPrintMarginsPortrait = new Thickness(60, 20, 60, 0);
		public static System.Windows.Thickness DefaultPrintMarginsLandscape = new Thickness(60, 20, 20, 50);

		private static Binding m_EditModeMenuItemBinding;
		private static readonly object editModeMenuItemBindingLock = new object();

		#endregion


		public static Binding EditModeMenuItemBinding
		{
			get
			{
				lock(Utils.editModeMenuItemBindingLock)
				{
					if (m_EditModeMenuItemBinding == null)
					{
						// One Binding instance is shared by every caller. WPF forbids changing a
						// Binding once it is in use, so callers must not modify it.
						m_EditModeMenuItemBinding = new Binding("IsDesignMode");
						// The source is whatever BoardContext.Current is on first access. A later
						// change of Current is not followed.
						m_EditModeMenuItemBinding.Source = BoardContext.Current;

						m_EditModeMenuItemBinding.Converter = new BoolVisibilityCollapsedConverter();
					}
				}
				return m_EditModeMenuItemBinding;
			}
		}

		#region SplitCSVQuoted
		/// <summary>
		/// Splits the string, taking quoting into account (from MSDN)
		/// </summary>
		/// <param name="line">the line to split</param>
		/// <param name="delimeter">The delimeter sign, for example ; and space</param>
		/// <returns>a string array</returns>
		public static string[] SplitCSVQuoted(string line, char delimeter)
		{
			//if delimeter is not '\t', then we assume csv file. There is potential
			//issue for app to specify '\t' as one of quotes. Currently, we expect quote here.

			List<string> strings = new List<string>();
		    // Tab-separated input is split plainly; quotes are not interpreted here.
		    if (delimeter == '\t')
		    {
		        return line.Split(delimeter);
		    }

		    do
		    {
		        if (line.StartsWith("\""))
		        {
		            line = line.Substring(1);
		            // Doubled quotes inside a quoted field are escapes, so the scan jumps past
		            // each pair to find the real closing quote. For example, with `a""b",c` left
		            // after the opening quote, the pair at 1 is skipped, the closing quote is
		            // found at 4, and the field becomes `a"b`.
		            int index = line.IndexOf("\"");
		            while (line.IndexOf("\"", index) != -1 && line.IndexOf("\"", index) == line.IndexOf("\"\"", index))
		            {
		                index = line.IndexOf("\"\"", index) + 2;
		            }
		            index = line.IndexOf("\"", index);
		            // An unterminated quoted field takes the rest of the line.
		            if (index == -1) index = line.Length;
		            AddString(strings, line.Substring(0, index).Replace("\"\"", "\""));
		            // The +2 consumes the closing quote and the delimiter after it. Math.Min keeps
		            // Substring in range when the quoted field ends the line.
		            line = line.Substring(Math.Min(index + 2, line.Length));
		        }
		        else
		        {
		            // The last unquoted field has no delimiter after it. Breaking here leaves it
		            // for the tail step below instead of adding it twice.
		            if (line.IndexOf(delimeter) == -1 && line.Length > 0) break;
		            // Math.Max covers the empty-line case, where IndexOf is -1. An empty line
		            // therefore yields one empty field.
		            strings.Add(line.Substring(0, Math.Max(line.IndexOf(delimeter), 0)).Replace("\"\"", "\""));
		            line = line.Substring(line.IndexOf(delimeter) + 1);
		        }
		    }
		    while (line.IndexOf(delimeter) != -1);
            // Text after the last delimiter is the final field. A line ending in a delimiter adds
            // no trailing empty field, so "a," gives just "a".
            if (line.Length > 0)
            {
                AddString(strings, line.Replace("\"\"", "\""));
            }

            var arr = new string[strings.Count];
		    strings.CopyTo(arr);
		    return arr;
		}
		private static void AddString(List<string> list, string string2Add)
		{
			// A value that still starts with a quote loses its first and last characters. A lone
			// quote becomes empty.
			if (string2Add.StartsWith("\""))
			{
				if (string2Add.Length > 1)
				{
					string2Add = string2Add.Substring(1, string2Add.Length - 2);
				}
				else
				{
					string2Add = string.Empty;
				}
			}
			list.Add(string2Add);
		}
        #endregion SplitCSVQuoted

		#region StartServerWorkers

		private static readonly List<Process> _processes = new List<Process>();


		public static void StartNewServerWorker(string slaveName, int slavePort)
		{

			//Get the proper file name
			var exeName = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location) + @"\BoardServerSlave.exe";

			//Check if it exists
			if (File.Exists(exeName))
			{
				var p = new ProcessStartInfo(exeName);
				// The worker receives the name and port as two space-separated arguments.
				p.Arguments = slaveName + " " + slavePort;
				Process proc = Process.Start(p);
				// Processes are tracked so StopServerWorkers can end them.
				_processes.Add(proc);
			}
		}
		#endregion StartServerWorkers


		#region SetConnectResponse / HasInvalidPath
		/// <summary>
		/// Setups the connection response according to the security profile.
		/// </summary>
		/// <param name="userName">Name of the user.</param>
		/// <param name="profile">The profile.</param>
		/// <param name="connResp">The conn resp.</param>
		public static ConnectResponse SetConnectResponse(string userName, BoardSharedStructures.Security.BoardSecurityProfile profile, ConnectResponse connResp)
		{
			// Only the subscribe/send-to denial is copied. The instance passed in is changed and
			// returned.
			connResp.DenySubscribeAndSendTo = profile.DenySubscribeAndSendTo;
			return (connResp);
		}
		#endregion SetConnectResponse / HasInvalidPath


        #region IsExeFile
		/// <summary>
		/// Determines whether the file is an .exe file or not.
		/// </summary>
		/// <param name="path">The file path.</param>
		/// <returns>
		/// 	<c>true</c> if the specified path is an Exe file; otherwise, <c>false</c>.
		/// </returns>
		public static bool IsExeFile(string path)
		{
			var data = new byte[2];
			using (FileStream file = File.Open(path, FileMode.Open, FileAccess.Read))
				file.Read(data, 0, 2);
			// Executables start with the "MZ" signature. Files shorter than two bytes leave zeros
			// in the buffer and return false.
			return Encoding.UTF8.GetString(data) == "MZ";
		}
		#endregion IsExeFile

		#region GetFirstPermittedDb
		public static string GetFirstPermittedDb(IList<string> availableDatabases)
		{
			// The last database used on this host wins if it is still offered.
			if(availableDatabases.Contains(ClientSettings.Default.GetLastDatabase(BoardContext.Current.ConnectedHost)))
			{
				return (ClientSettings.Default.GetLastDatabase(BoardContext.Current.ConnectedHost));
			}

			foreach (string db in availableDatabases)
			{
				// Otherwise the first database whose data dictionary loads without throwing is
				// remembered for this host and returned. A failure counts as not permitted, and
				// null means none loaded.
				try
				{
					BoardContext.Current.GetDataDictionary(db);
					ClientSettings.Default.SetLastDatabase( db , BoardContext.Current.ConnectedHost);
					return db;
				}
				catch
				{
				}
			}

			return null;
		}
		#endregion GetFirstPermittedDb

		#region StopServerWorkers
		public static void StopServerWorkers()
		{
			foreach (var proc in _processes)
			{
				// Only running workers are killed, but every handle is disposed. The list is
				// cleared so they are not touched again.
				if (!proc.HasExited) proc.Kill();
				proc.Dispose();
			}

			_processes.Clear();
		}
		#endregion //StopServerWorkers

		#region CheckGCServerMode
		public static void CheckGCServerMode()
		{
			if (!GCSettings.IsServerGC)
			{
				// The GC mode is read from the .config beside the entry executable when the
				// process starts. The whole file is replaced, and the change only takes effect
				// after a restart, hence the exception.
				var configPath = System.Reflection.Assembly.GetEntryAssembly().Location + ".config";
				if (File.Exists(configPath))
					File.Delete(configPath);
				File.AppendAllText(configPath, @"<?xml version=""1.0"" encoding=""utf-8"" ?><configuration><runtime><gcServer enabled=""true"" /><gcConcurrent enabled=""false"" /></runtime></configuration>");

				throw new BoardServerException(Globalization.Localize.Me("The .NET Framework Garbage Collector is not running in Server mode. Configuration file created") + ". Please restart the process.");					
			}
		}
		#endregion //CheckGCServerMode

		#region IsInfocubeTextCube

		/// <summary>
		/// Tells whether the block is a textcube block.
		/// </summary>
		/// <param name="block"></param>
		/// <returns></returns>
		public static bool IsTextCubeBlock(this Block block)
		{
			var infoCubeBlock = block as InfocubeBlock;
			return (infoCubeBlock != null) && (infoCubeBlock.Cube != null) && (infoCubeBlock.Cube.IsText());
		}
		#endregion

		/// <summary>
		/// Gets the actual display mode from a <see cref="CodeDesc"/>.
		/// </summary>
		public static DisplayEnum GetRealDisplayMode(this CodeDesc codeDesc, Entity ent)
		{
			switch (codeDesc)
			{
				// Default defers to the entity's own display mode. Unknown values fall back to
				// Desc.
				case CodeDesc.Default:
					return ent.CoreEntity.Display;
				case CodeDesc.Code:
					return DisplayEnum.Code;
				case CodeDesc.Desc:
					return DisplayEnum.Desc;
				case CodeDesc.CodeDesc:
					return DisplayEnum.Both;
				default:
						return DisplayEnum.Desc;
				
			}
		}

		#region ReplaceString
		/// <summary>
		/// Replaces the specified items, could be obsolete now du
		/// </summary>
		/// <param name="str">The string.</param>
		/// <param name="oldValue">The old value.</param>
		/// <param name="newValue">The new value.</param>
		/// <param name="comparison">how to compare the values</param>
		/// <returns></returns>
		public static string ReplaceString(this string str, string oldValue, string newValue, StringComparison comparison)
		{
			var sb = new StringBuilder();

			int previousIndex = 0;
			int index = str.IndexOf(oldValue, comparison);
			while (index != -1)
			{
				sb.Append(str.Substring(previousIndex, index - previousIndex));
				sb.Append(newValue);
				// Searching resumes after the inserted text's source, so matches never overlap.
				// For example, "aXbx" with "x" to "-" under OrdinalIgnoreCase gives "a-b-".
				index += oldValue.Length;

				previousIndex = index;
				index = str.IndexOf(oldValue, index, comparison);
			}
			sb.Append(str.Substring(previousIndex));

			return sb.ToString();
		}
		#endregion

		#region GetDrillScreen

		/// <summary>
		/// Gets the drill screen.
		/// </summary>
		/// <param name="lyt">The lyt.</param>
		/// <returns></returns>
		public static Guid GetDrillScreen(Layout lyt)
		{
			// The first GotoScreen action in dictionary order decides. Guid.Empty means none.
			foreach (GotoScreenDrillDownAction action in lyt.DrillDownActions.Values.OfType<GotoScreenDrillDownAction>())
			{
				return action.ScreenGuid;
			}
			return Guid.Empty;
		}
		#endregion GetDrillScreen

		#region IsPasswordSaved
		/// <summary>
		/// Determines whether [is password saved] [the specified current capsule].
		/// </summary>
		/// <param name="currentCapsule">The current capsule.</param>
		/// <returns>
		/// 	<c>true</c> if [is password saved] [the specified current capsule]; otherwise, <c>false</c>.
		/// </returns>
		public static bool IsPasswordSaved(Capsule currentCapsule)
		{
			var deviatingItems = new List<string>();
			var found = false;
			foreach (var s in ClientSettings.Default.ScreensUserData)
			{
				try
				{
					var Pwd = Decrypt(s);
					// Decryption still runs for the remaining entries after a match, so every
					// entry that fails to decrypt is collected for removal. The found check must
					// stay after Decrypt.
					if (found) continue;
					var hash = ComputeHash(Pwd);
					if (currentCapsule.EditingSecurityToken == hash)
					{
						found = true;
					}
				}
				catch (System.Security.Cryptography.CryptographicException)
				{
					//There might have been some problem with the decryption because the salt has changed.
					//The item is removed, so the ScreensUserData is cleaned.
					deviatingItems.Add(s);
				}
			}
			// Removal waits until enumeration ends, because changing ScreensUserData during the
			// foreach would throw.
			foreach (var deviatingItem in deviatingItems)
			{
				ClientSettings.Default.ScreensUserData.Remove(deviatingItem);


			}
			// Settings are saved on every call, whether or not anything was removed.
			ClientSettings.Default.Save(true);
			return found;
		}
		#endregion IsPasswordSaved

		#region IsPwdOk
		public static BoardSharedStructures.Security.CheckPasswordResult isPwdOk(string promptedPwd, string correctPasswordHash)
		{
			// ComputeHash uses a fixed salt, so equal passwords give equal strings and a plain
			// string compare is enough.
			if (Utils.ComputeHash(promptedPwd) != correctPasswordHash)
			{
				
				// A stored hash in the SHA1 form is still accepted, but reported as
				// UserPwdMigrated so the caller can tell it apart from the SHA512 form.
				if (Utils.ComputeHashSHA1(promptedPwd) == correctPasswordHash)
				{
					return BoardSharedStructures.Security.CheckPasswordResult.UserPwdMigrated;
				}

				return BoardSharedStructures.Security.CheckPasswordResult.LoginFailed;
			}

			return BoardSharedStructures.Security.CheckPasswordResult.LoginSucceded;
		}

		#endregion IsPwdOk


		#region Parsefilepath
		/// <summary>
		/// Parses a file path with respecht to for example @date.
		/// </summary>
		/// <param name="path">The path.</param>
		/// <returns></returns>
		public static string ParseFilePath(string path, Procedures.ProcedureContext context)
		{
			if (path == null)
			{
				return null;
			}
			// @DateMonth and @DateTime must be replaced before @Date, or @Date would match their
			// prefix and leave "Month" or "Time" behind.
			path = Regex.Replace(path, "@DateMonth", string.Format("{0:yyyyMM}", DateTime.Now), RegexOptions.IgnoreCase);
			path = Regex.Replace(path, "@DateTime", string.Format("{0:yyyy-MM-dd-hh-mm-ss}", DateTime.Now), RegexOptions.IgnoreCase);
			path = Regex.Replace(path, "@Date", string.Format("{0:yyyy-MM-dd}", DateTime.Now), RegexOptions.IgnoreCase);

		    string user = string.Empty;

		    if (!BoardContext.Current.IsServer)
		    {
                //Client
		        user = BoardContext.Current.GetCurrentUsername();
		    }
		    else
		    {
                //Server
                if (context != null)
		        {
		            user = context.User;
		        }
		    }

		    if (!string.IsNullOrEmpty(user))
		    {
		        // Only the part after the first backslash is kept: "DOMAIN\name" becomes "name",
		        // and "a\b\c" becomes "b".
		        if (user.IndexOf('\\') >= 0)
		        {
		            user = user.Split('\\')[1];
		        }

		        // @UserName goes before @User for the same prefix reason as the dates. Without a
		        // user, both tokens stay in the path.
		        path = Regex.Replace(path, "@UserName", user, RegexOptions.IgnoreCase);
		        path = Regex.Replace(path, "@User", user, RegexOptions.IgnoreCase);

		    }

		    if (context != null && context.Procedure != null)
			{
				// @DataBase is replaced only when a procedure context is given.
				path = Regex.Replace(path, "@DataBase", context.Procedure.DefaultDatabase, RegexOptions.IgnoreCase);
			}
			// Environment variables are expanded last, so %VAR% text coming from substituted
			// values is expanded too.
			return Environment.ExpandEnvironmentVariables(path);
		}
		#endregion Parsefilepath

		#region InvalidFileNames
		private static object lck = new object();
		private static Regex invalidCharsRegex = null;
		private static Regex invalidCharsRegexWithoutTab = null;

		private static Regex GetInvalidCharRegex(bool skipTab)
		{
			// Each regex is built once, on first use. The check is repeated inside the lock so two
			// threads cannot both build it.
			if ((skipTab ? invalidCharsRegexWithoutTab == null : invalidCharsRegex == null))
			{
				lock (lck)
				{
					if ((skipTab ? invalidCharsRegexWithoutTab == null : invalidCharsRegex == null))
					{
						char[] invalidChars = new char[32];
						for (int i = 0; i < 32; i++)
						{
							// The two comparisons are the same test. When skipTab is set, slot 9
							// stays '\0', which is already in the set at index 0, so tab is left
							// out of the class.
							if ((skipTab && i == '\t' && i == 9)) continue;

							invalidChars[i] = (char)i;
						}
						string invalidString = new string(invalidChars);

						var re = new Regex(string.Format("[{0}]", Regex.Escape(invalidString)));
						if (skipTab)
						{
							invalidCharsRegexWithoutTab = re;
						}
						else
						{
							invalidCharsRegex = re;
						}
					}
				}
			}
			return skipTab ? invalidCharsRegexWithoutTab : invalidCharsRegex;
		}

		public static string ReplaceInvalidCharsForLogging(this string str, bool keepTab)
		{
			// The flag is passed as skipTab, so keepTab true keeps tabs. For example, "a\tb\nc"
			// with keepTab true gives "a\tb?c".
			return GetInvalidCharRegex(keepTab).Replace(str, "?");
		}


		/// <summary>
		/// Replaces invalid fil path chars with an underscore.
		/// </summary>
		/// <param name="str">The STR.</param>
		/// <returns></returns>
		public static string ReplaceInvalidFileNameChars(this string str)
		{
			//Everytime c# is changed, this should maybe also be updated.:)
			var invalidStr =  new string(Path.GetInvalidFileNameChars()) + new string(Path.GetInvalidPathChars());


			// Every character that is invalid in file names or paths becomes '_', so "a/b:c" gives
			// "a_b_c". The regex is rebuilt on each call.
			var r = new Regex(String.Format("[{0}]", Regex.Escape(invalidStr)));
			return r.Replace(str, "_");

		}

		/// <summary>
		/// Tells whether the parameter string param contains illegal filename chars.
		/// </summary>
		/// <param name="str"></param>
		/// <param name="invalidString"></param>
		/// <returns></returns>
		public static bool StringContainsInvalidChars(string str, out string invalidString)
		{
			bool invalid = false;
			invalidString = string.Empty;
			if (str == null)
			{
				str = string.Empty;
			}

			// When several invalid characters occur, the last one in GetInvalidFileNameChars order
			// is reported. "€" overrides them all. Null counts as empty and gives false.
			foreach (char chr in Path.GetInvalidFileNameChars())
			{
				if (str.Contains(chr.ToString()))
				{
					invalid = true;
					invalidString = chr.ToString();
				}

			}

			if (str.Contains("€"))
			{
				invalid = true;
				invalidString = "€";
			}

			return invalid;
		}
		#endregion

		#region BrushToString
		/// <summary>
		/// Converts the brush to string (and formats it for xaml if needed).
		/// </summary>
		/// <param name="brush">The color.</param>
		/// <returns></returns>
		public static string ConvertBrushToString(Brush brush)
		{
			var br = new BrushConverter();
			return br.ConvertToString(brush);
		}
		#endregion BrushToString

		#region ConvertStringToBrush
		/// <summary>
		/// Converts the string to brush.
		/// </summary>
		/// <param name="str">The STR.</param>
		/// <returns></returns>
		public static Brush ConvertStringToBrush(string str)
		{
			var br = new BrushConverter();

			// Text that BrushConverter cannot parse throws.
			return (Brush)br.ConvertFromString(str);
		}

		#endregion ConvertStringToBrush

		#region IsNumericType

		/// <summary>
		/// Determines whether this type is a numeric type.
		/// </summary>
		/// <param name="o">The object.</param>
		/// <returns>
		/// 	<c>true</c> if the specified o is numeric type; otherwise, <c>false</c>.
		/// </returns>
		public static bool IsNumeric(this Type o)
		{
			// Boolean, Char and Nullable types such as int? are not numeric here.
			switch (Type.GetTypeCode(o))
			{
				case TypeCode.SByte:
				case TypeCode.Byte:
				case TypeCode.Int16:
				case TypeCode.UInt16:
				case TypeCode.Int32:
				case TypeCode.UInt32:
				case TypeCode.Int64:
				case TypeCode.UInt64:
				case TypeCode.Single:
				case TypeCode.Double:
				case TypeCode.Decimal:
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// Determines whether this instance is numeric.
		/// </summary>
		/// <param name="o">The object.</param>
		/// <returns>
		/// 	<c>true</c> if the specified o is numeric; otherwise, <c>false</c>.
		/// </returns>
		public static bool IsNumericType(this Object o)
		{
			// o must not be null, since GetType is called on it.
			return (IsNumeric(o.GetType()));
		}

		#endregion

		#region Find Children

		/// <summary>
		/// Gets all children from uielements of any level.
		/// </summary>
		/// <param name="uIElementCollection">The collection.</param>
		/// <returns></returns>
		public static List<UIElement> GetAllChildrenForPrinting(IEnumerable uIElementCollection)
		{
			var list = new List<UIElement>();
			GetAllChildren(uIElementCollection, list, true);

			return list;
		}

		/// <summary>
		/// Gets all children from uielements of any level.
		/// </summary>
		/// <param name="uIElementCollection">The collection.</param>
		/// <returns></returns>
		public static List<UIElement> GetAllChildren(IEnumerable uIElementCollection)
		{
			var list = new List<UIElement>();
			GetAllChildren(uIElementCollection, list, false);

			return list;
		}

		private static void GetAllChildren(IEnumerable uIElementCollection, ICollection<UIElement> list, bool print)
		{
			foreach (UIElement element in uIElementCollection)
			{
				// For printing, trellis controls and objects printing WYSIWYG are taken whole
				// instead of being expanded. Containers themselves are never added, only their
				// leaves.
				if (print && element is IBoardTrellisControl)
				{
					list.Add(element);
					continue;
				}

				if (print && element is IBoardWYSIWYGPrintingObject && ((IBoardWYSIWYGPrintingObject)element).GetWYSIWYGPrinting())
				{
					list.Add(element);
					continue;
				}

				var container = element as IBoardBaseContainerControl;
				if (container != null)
				{
					GetAllChildrenFromContainer(list, container, print);
				}
				else
				{
					list.Add(element);
				}
			}
		}

        private static void GetAllChildrenFromContainer(ICollection<UIElement> list, IBoardBaseContainerControl container, bool print)
		{
			IList itemsCollection = container.GetControlList();

			foreach (UIElement parentElement in itemsCollection)
			{
				// Items of a container must be FrameworkElements. Items without a user-dropped
				// object are skipped.
				var element = container.GetUserDroppedObject((FrameworkElement)parentElement);
				if (element != null)
				{
					//print instead of local trellis control
					if (print && element is IBoardWYSIWYGPrintingObject && ((IBoardWYSIWYGPrintingObject)element).GetWYSIWYGPrinting())
					{
						list.Add(element);
						continue;
					}
					else if (element is IBoardBaseContainerControl)
					{
						GetAllChildrenFromContainer(list, (IBoardBaseContainerControl)element, print);
					}
					else
					{
						list.Add(element);
					}
				}
			}
		}


		/// <summary>
		/// Gets all children from container of children from uielements of any level.
		/// </summary>
		/// <param name="uIElementCollection">The collection.</param>
		/// <returns></returns>
		public static List<UIElement> GetAllContainers(IEnumerable uIElementCollection)
		{
			var list = new List<UIElement>();
			GetAllContainers(uIElementCollection, list);
			return list;
		}

		private static void GetAllContainers(IEnumerable uIElementCollection, ICollection<UIElement> list)
		{
			foreach (UIElement element in uIElementCollection)
			{
				if (element is IBoardBaseContainerControl)
				{
					// Nested containers are added before the container that holds them.
					// Non-container elements are ignored.
					GetAllContainersFromContainer(list, (IBoardBaseContainerControl)element);
					list.Add(element);
				}
			}
		}

		private static void GetAllContainersFromContainer(ICollection<UIElement> list, IBoardBaseContainerControl container)
		{
			IList itemsCollection = container.GetControlList();

			foreach (UIElement parentElement in itemsCollection)
			{
				var element = container.GetUserDroppedObject((FrameworkElement)parentElement);

				if (element is IBoardBaseContainerControl)
				{
					GetAllContainersFromContainer(list, (IBoardBaseContainerControl)element);
					list.Add(element);
				}
			}
		}
		#endregion Find Children

		#region GetSystemVersion
		private static Version cachedVersion = null;
		/// <summary>
		/// Gets the system version as a System.Version object. If the entry assembly is null (usually Excel),
		/// we look for another assembly that has an "AddIn" in its name to get the version.
		/// </summary>
		/// <returns></returns>
		public static Version GetSystemVersion()
		{
			// Only a found version is cached. A null result is looked up again on the next call.
			if (cachedVersion != null)
			{
				return cachedVersion;
			}
			Assembly a = Assembly.GetEntryAssembly();
			Version result;
			if (a == null)
			{
				Assembly[] assemblies = Thread.GetDomain().GetAssemblies();
				foreach (Assembly assembly in assemblies)
				{
					// With no entry assembly, the first loaded assembly whose name contains
					// "addin" in any case supplies the version.
					if (assembly.GetName().Name.ToLower().Contains("addin"))
					{
						cachedVersion = assembly.GetName().Version;
						return result = cachedVersion;
					}
				}
			}
			if (a == null)
			{
				return null;
			}
			cachedVersion = a.GetName().Version;
			return a.GetName().Version;
		}

		/// <summary>
		/// Gets the system version as a string (uses GetSystemVersion).
		/// </summary>
		/// <returns>System version as a string, null otherwise</returns>
		public static string GetSystemVersionString()
		{
			if (GetSystemVersion() != null)
			{
				return GetSystemVersion().ToString();
			}
			else
			{
				return null;
			}
		}
		#endregion GetSystemVersion

		#region GenerateScreenShot

		/// <summary>
		/// Gets the file hash.
		/// </summary>
		/// <param name="pathName">Name of the path.</param>
		/// <returns></returns>
		public static string GetFileHash(string  pathName)
		{
			try
			{
			using (HashAlgorithm hash = new SHA1CryptoServiceProvider())
			{
					using (Stream s = new FileStream(pathName, FileMode.Open, FileAccess.Read))
					{
				byte[] hashBytes = hash.ComputeHash(s);
				// The digest is written as dash-separated hex pairs, 59 characters for SHA1. Any
				// failure, such as a missing file, gives an empty value.
				return BitConverter.ToString(hashBytes);
					}
				}
			}
			catch { }

			return string.Empty;
		}

		#endregion GenerateScreenShot

		#region ComputeHash

		/// <summary>
		/// Computes the hash.
		/// </summary>
		/// <param name="str">The STR.</param>
		/// <returns></returns>
		public static string ComputeHash(string str)
		{
			if(string.IsNullOrEmpty(str))
			{
				return string.Empty;
			}

			// Output is base64 of the 64-byte SHA512 digest followed by the salt bytes. The salt
			// is fixed, so the result is the same for the same input.
			return ComputeHash( str , "SHA512" , Encoding.Unicode.GetBytes("SALT_PLACEHOLDER"));
		}

		/// <summary>
		/// Computes the SHA1 hash of the input string.
		/// </summary>
		/// <param name="str"></param>
		/// <returns></returns>
		public static string ComputeHashSHA1(string str)
		{
			if (string.IsNullOrEmpty(str))
			{
				return string.Empty;
			}

			return ComputeHash(str, "SHA1", Encoding.Unicode.GetBytes("SALT_PLACEHOLDER"));
		}

		/// <summary>
		/// Computes the SHA1 hash of the input string.
		/// </summary>
		/// <param name="str"></param>
		/// <returns></returns>
		public static byte[] ComputeHashBytes(string str)
		{
			if (string.IsNullOrEmpty(str))
			{
				return null;
			}

			// Unlike ComputeHash, empty input gives null here, not an empty value. Result is the
			// 20-byte SHA1 digest followed by the salt.
			return ComputeHashBytes(str, "SHA1", Encoding.Unicode.GetBytes("SALT_PLACEHOLDER"));
		}

		#endregion ComputeHash

		#region Encrypt and Decrypt

		/// <summary>
		/// Encrypts the specified password.
		/// </summary>
		/// <param name="pwd">The password.</param>
		/// <returns></returns>
		public static string Encrypt(string pwd)
		{
			if(string.IsNullOrEmpty(pwd))
			{
				return string.Empty;
			}

			// The same entropy string must be passed to Decrypt. Empty input maps to an empty
			// result in both directions.
			return Convert.ToBase64String(DPAPI.Encrypt(pwd, "ENTROPY_PLACEHOLDER"));
		}

		/// <summary>
		/// Decrypts the password.
		/// </summary>
		/// <param name="encPwd">The enc PWD.</param>
		/// <returns></returns>
		public static string Decrypt(string encPwd)
		{
			if (string.IsNullOrEmpty(encPwd))
			{
				return string.Empty;
			}

			return DPAPI.Decrypt(Convert.FromBase64String(encPwd), "ENTROPY_PLACEHOLDER");
		}

		private static byte[] Encrypt(byte[] clearData, byte[] Key, byte[] IV)
		{
			// Create a MemoryStream to hold the output.
			var ms = new MemoryStream();

			// Create an algorithm for encryption.
			Rijndael alg = Rijndael.Create();
			alg.Key = Key;
			alg.IV = IV;

			// Create a CryptoStream for performing the encryption.
			var cs = new CryptoStream(ms, alg.CreateEncryptor(), CryptoStreamMode.Write);

			// Write the data to these streams.
			cs.Write(clearData, 0, clearData.Length);

			//Close the cs.
			cs.Close();

			// And return the ciphered data.
			var encryptedData = ms.ToArray();
			return (encryptedData);
		}

		private static byte[] EncryptFIPS(byte[] clearData, byte[] Key, byte[] IV)
		{
			// Create a MemoryStream to hold the output.
			var ms = new MemoryStream();

			// Create an algorithm for encryption.
			var alg = new AesCryptoServiceProvider();
			alg.Key = Key;
			alg.IV = IV;

			// Create a CryptoStream for performing the encryption.
			var cs = new CryptoStream(ms, alg.CreateEncryptor(), CryptoStreamMode.Write);

			// Write the data to these streams.
			cs.Write(clearData, 0, clearData.Length);

			//Close the cs.
			cs.Close();

			// And return the ciphered data.
			var encryptedData = ms.ToArray();
			return (encryptedData);
		}


		/// <summary>
		/// This method encrypts the input by first hashing the encrypted password.
		/// </summary>
		/// <param name="clearText">The clear text.</param>
		/// <param name="Password">The password.</param>
		/// <returns></returns>
		public static string Encrypt(string clearText, string Password)
		{
			// First we need to turn the clearText and Password into array of bytes.
			var clearBytes = Encoding.Unicode.GetBytes(clearText);

			//32 bytes and 16 bytes
			var pdb = new PasswordDeriveBytes(Password, new byte[] { 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08, 0x09, 0x0a, 0x0b, 0x0c, 0x0d });
            byte[] encryptedBytes = null;
            //Plain base64, simpler and causes less problems.
		    var keyBytes = pdb.GetBytes(32);
            var ivBytes = pdb.GetBytes(16);
		    try
		    {
                // Rijndael with its default 128-bit block, a 32-byte key and a 16-byte IV is
                // AES-256-CBC. That makes the AES provider fallback produce interchangeable
                // ciphertext.
                encryptedBytes = Encrypt(clearBytes, keyBytes, ivBytes);
            }
		    catch 
		    {
				// Reached when Rijndael.Create or the managed encryption throws, for example under
				// an enforced FIPS policy.
				encryptedBytes = EncryptFIPS(clearBytes, keyBytes, ivBytes);
		    }

		    return Convert.ToBase64String(encryptedBytes);
		}

		private static byte[] Decrypt(byte[] cipherData, byte[] Key, byte[] IV)
		{
			// Create a MemoryStream that is going to accept the
			var ms = new MemoryStream();

			// Create an algorithm for decryption.
			Rijndael alg = Rijndael.Create();
			alg.Key = Key;
			alg.IV = IV;

			// Create a CryptoStream for performing the decryption.
			var cs = new CryptoStream(ms, alg.CreateDecryptor(), CryptoStreamMode.Write);

			// Write the decrypted data to these streams.
			cs.Write(cipherData, 0, cipherData.Length);

			//Close the cs.
			cs.Close();

			// And return the ciphered data.
			var decryptedData = ms.ToArray();
			return (decryptedData);
		}

		private static byte[] DecryptFIPS(byte[] cipherData, byte[] Key, byte[] IV)
		{
			// Create a MemoryStream that is going to accept the
			var ms = new MemoryStream();

			// Create an algorithm for decryption.
			var alg = new AesCryptoServiceProvider();
			alg.Key = Key;
			alg.IV = IV;

			// Create a CryptoStream for performing the decryption.
			var cs = new CryptoStream(ms, alg.CreateDecryptor(), CryptoStreamMode.Write);

			// Write the decrypted data to these streams.
			cs.Write(cipherData, 0, cipherData.Length);

			//Close the cs.
			cs.Close();

			// And return the ciphered data.
			var decryptedData = ms.ToArray();
			return (decryptedData);
		}


		/// <summary>
		/// This method decrypts the encrypted input by first hashing the encrypted password.
		/// </summary>
		/// <param name="cipherText">The cipher text.</param>
		/// <param name="Password">The password.</param>
		/// <returns></returns>
		public static string Decrypt(string cipherText, string Password)
		{
			// First we need to turn the clearText and Password into array of bytes.
			var cipherBytes = Convert.FromBase64String(cipherText);

			var pdb = new PasswordDeriveBytes(Password, new byte[] { 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08, 0x09, 0x0a, 0x0b, 0x0c, 0x0d });

            byte[] decryptedBytes;
            //Plain base64 encoding makes it easier, the byte version of this encryption causes problems.
            var keyBytes = pdb.GetBytes(32);
            var ivBytes = pdb.GetBytes(16);

		    try
		    {
                decryptedBytes = Decrypt(cipherBytes, keyBytes, ivBytes);
            }
		    catch 
		    {
				// Any failure of the Rijndael path, including a wrong password or corrupt data,
				// retries with the AES provider. If that fails too, its exception reaches the
				// caller.
				decryptedBytes = DecryptFIPS(cipherBytes, keyBytes, ivBytes);
		    }

		    // Text is UTF-16 in both directions, matching Encrypt.
		    return Encoding.Unicode.GetString(decryptedBytes);
		}
		#endregion

		#region HashValueComputation

		/// <summary>
		/// Computes the hash.
		/// </summary>
		/// <param name="plainText">Plain text to be hashed.</param>
		/// <param name="hashAlgorithm">Hash algorithm (supported: SHA1, SHA256, SHA384 and MD5).</param>
		/// <param name="saltBytes">Salt (if any).</param>
		/// <returns></returns>
		public static string ComputeHash(string plainText, string hashAlgorithm,
										byte[] saltBytes)
		{
			byte[] hashValue = ComputeHashBytes(plainText, hashAlgorithm, saltBytes);

			// Return the result.
			string hashValueString = Convert.ToBase64String(hashValue);
			return hashValueString;
		}

		/// <summary>
		/// Computes the hash.
		/// </summary>
		/// <param name="plainText">Plain text to be hashed.</param>
		/// <param name="hashAlgorithm">Hash algorithm (supported: SHA1, SHA256, SHA384 and MD5).</param>
		/// <param name="saltBytes">Salt (if any).</param>
		/// <returns></returns>
		public static byte[] ComputeHashBytes(string plainText, string hashAlgorithm, byte[] saltBytes)
		{
			if (saltBytes == null)
			{
				// Define min and max salt sizes.
				int minSaltSize = 4;
				int maxSaltSize = 8;

				// Generate a random number for the size of the salt.
				var random = new Random();
				// Next's upper bound is exclusive, so a generated salt is 4 to 7 bytes. A
				// generated salt makes every call return a different value.
				int saltSize = random.Next(minSaltSize, maxSaltSize);

				// Allocate a byte array, which will hold the salt.
				saltBytes = new byte[saltSize];

				// Initialize a random number generator.
				var rng = new RNGCryptoServiceProvider();

				// Fill the salt with cryptographically strong byte values.
				rng.GetNonZeroBytes(saltBytes);
			}

			// Convert plain text into a byte array.
			byte[] plainTextBytes = Encoding.Unicode.GetBytes(plainText);

			// Allocate array, which will hold plain text and salt.
			var plainTextWithSaltBytes = new byte[plainTextBytes.Length + saltBytes.Length];

			// Copy plain text bytes into resulting array.
			for (int i = 0; i < plainTextBytes.Length; i++) plainTextWithSaltBytes[i] = plainTextBytes[i];

			// Append salt bytes to the resulting array.
			for (int i = 0; i < saltBytes.Length; i++) plainTextWithSaltBytes[plainTextBytes.Length + i] = saltBytes[i];

			// Because we support multiple hashing algorithms, we must define
			// hash object as a common (abstract) base class. We will specify the
			// actual hashing algorithm class later during object creation.
			HashAlgorithm hash;

			// Make sure hashing algorithm name is specified.
			if (hashAlgorithm == null)
				hashAlgorithm = "";

			// Initialize appropriate hashing algorithm class.
			switch (hashAlgorithm.ToUpper())
			{
				case "SHA1":
					hash = new SHA1CryptoServiceProvider();
					break;

				case "SHA256":
					hash = new SHA256CryptoServiceProvider();
					break;

				case "SHA384":
					hash = new SHA384CryptoServiceProvider();
					break;

				case "SHA512":
					hash = new SHA512CryptoServiceProvider();
					break;

				default:
					// Any other name, including null or empty, silently selects MD5. Names are
					// matched case-insensitively.
					hash = new MD5CryptoServiceProvider();
					break;
			}

			// Compute hash value of our plain text with appended salt.
			byte[] hashBytes = hash.ComputeHash(plainTextWithSaltBytes);

			// Create array which will hold hash and original salt bytes.
			var hashWithSaltBytes = new byte[hashBytes.Length + saltBytes.Length];

			// Copy hash bytes into resulting array.
			for (int i = 0; i < hashBytes.Length; i++) hashWithSaltBytes[i] = hashBytes[i];

			// Append salt bytes to the result.
			for (int i = 0; i < saltBytes.Length; i++) hashWithSaltBytes[hashBytes.Length + i] = saltBytes[i];

			// Return the result.
			return hashWithSaltBytes;
		}
		#endregion // HashValueComputation

		#region CompareObjects

		/// <summary>
		/// Compares the objects.
		/// </summary>
		/// <param name="obj1">The obj1.</param>
		/// <param name="obj2">The obj2.</param>
		/// <returns></returns>
		public static bool CompareObjects(object obj1, object obj2)
		{
			// Objects are equal when their XmlSerializer output is identical. Both must be
			// non-null and serializable, and only serialized members count.
			return SerializeInXML(obj1).InnerXml == SerializeInXML(obj2).InnerXml;
		}

		/// <summary>
		/// Serializes the In XML.
		/// </summary>
		/// <param name="ObjectToSerialize">The object to serialize.</param>
		/// <returns></returns>
		public static XmlDocument SerializeInXML(object ObjectToSerialize)
		{
			var serializer = new XmlSerializer(ObjectToSerialize.GetType());
			var sw = new StringWriter();
			serializer.Serialize(sw, ObjectToSerialize);

			var xmldoc = new XmlDocument();
			xmldoc.LoadXml(sw.ToString());

			return xmldoc;
		}
		#endregion

		#region CopyConstructorChecker
		/// <summary>
		/// Copies the constructor checker.
		/// </summary>
		/// <param name="ThisObject">The this object.</param>
		/// <param name="ObjectToBeCopied">The object to be copied.</param>
		public static void CopyConstructorChecker(object ThisObject, object ObjectToBeCopied)
		{
		}
		#endregion

		#region ShallowCloneToAnotherObject
		/// <summary>
		/// Shallows the clone to another object.
		/// </summary>
		/// <param name="input">The input.</param>
		/// <param name="target">The target.</param>
		public static void ShallowCloneToAnotherObject(object input, object target)
		{
			foreach (PropertyInfo pi in input.GetType().GetProperties())
			{
				// Property names come from the input's type. Null source values are not copied, so
				// the target keeps its own value, and any failed set is skipped.
				if (pi.GetSetMethod() != null && pi.GetValue(input, null) != null)
				{
					try
					{
						pi.SetValue(target, pi.GetValue(input, null), null);
					}
					catch (Exception)
					{
					}
				}
			}
		}

		#endregion

		#region AreShallowEquals

		/// <summary>
		/// Determines whether [is shallow equals] [the specified obj1].
		/// </summary>
		/// <param name="obj1">The obj1.</param>
		/// <param name="obj2">The obj2.</param>
		/// <returns>
		/// 	<c>true</c> if [is shallow equals] [the specified obj1]; otherwise, <c>false</c>.
		/// </returns>
		public static bool AreShallowEquals(object obj1, object obj2)
		{
			if (obj1 == null || obj2 == null)
			{
				return obj1 == obj2;
			}

			// obj2 must expose the same properties as obj1. Values compare with Equals, and two
			// nulls are equal.
			foreach (PropertyInfo pi in obj1.GetType().GetProperties())
			{
				//If the property has a get method, we compare its values.
				if (pi.GetGetMethod() != null)
				{
					object value1 = pi.GetValue(obj1, null);
					object value2 = pi.GetValue(obj2, null);

					//if the get methods of the properties return null on one of the items, we try to compare if it is the same - avoiding null reference exceptions.
					if (value1 == null || value2 == null)
					{
						if (value1 != value2)
						{
							return false;
						}

					}
					//here we are sure that the value1 is not null, so this is safe.
					else if (!value1.Equals(value2))
					{
						return false;
					}
				}
			}

			return true;
		}
		#endregion 

		#region Administrator rights
		/// <summary>
		/// Determines whether this instance is an administrator.
		/// </summary>
		/// <returns>
		/// 	<c>true</c> if this instance is an administrator; otherwise, <c>false</c>.
		/// </returns>
		public static bool IsAnAdministrator()
		{
			var id = WindowsIdentity.GetCurrent();
			var p = new WindowsPrincipal(id);
			// Under UAC an unelevated process gets false even for an administrator account.
			return p.IsInRole(WindowsBuiltInRole.Administrator);
		}

		#endregion Administrator rights

		#region IsNumeric
		/// <summary>
		/// Checks whether it is a number and converts this number to a double.
		/// </summary>
		/// <param name="expression"></param>
		/// <returns></returns>
		public static IsNumericResponse IsNumeric(Object expression)
		{
			double convertedDouble = 0;
			// The value's ToString is parsed. Null gives false with 0.
			var isnum = (expression != null) && StringExtension.BoardTryParseNumber(expression.ToString(), out convertedDouble);
			return new IsNumericResponse(isnum, convertedDouble);
		}
		#endregion IsNumeric

		#region GetMainGrid
		/// <summary>
		/// Returns ac Grid part of the main screen
		/// </summary>
		/// <returns>a Grid that is part of the main window</returns>
		public static Grid GetMainGrid()
		{
			if (Application.Current == null || Application.Current.MainWindow == null)
			{
				return null;
			}
			if (Application.Current.MainWindow.Content is Grid)
			{
				return (Grid)Application.Current.MainWindow.Content;
			}
			// A Grid hosted directly or as a Page's content is returned. Anything else gives null.
			if (Application.Current.MainWindow.Content is Page && ((Page)Application.Current.MainWindow.Content).Content is Grid)
			{
				return (Grid)((Page)Application.Current.MainWindow.Content).Content;
			}

			return null;
		}

		#endregion GetMainGrid

		#region Blocks from algorithm
		private static MatchCollection GetMatchCollection(string algorithm)
		{
			//Quoted strings are replaced so that their content is not taken for block letters
			var stringRegex = new Regex("\"[^\"]*\"");
			// Quoted text is swapped for a placeholder so letters inside string literals are not
			// taken for block names.
			string withoutStrings = stringRegex.Replace(algorithm, "#boardstring#");
			// Only lowercase runs match, and a run is one name: "a*b" gives "a" and "b", but "ab"
			// gives "ab".
			var letterRegex = new Regex("[a-z]+");
			return letterRegex.Matches(withoutStrings);
		}

		/// <summary>
		/// Gets the blocks of the layout that are referenced by the algorithm.
		/// </summary>
		/// <param name="layout">The layout.</param>
		/// <param name="algo">The algorithm.</param>
		/// <returns></returns>
		public static IEnumerable<Block> GetBlocksFromAlgorithm(Layout layout, string algo)
		{
			var blocks = new List<Block>();
			if (string.IsNullOrEmpty(algo))
			{
				return blocks;
			}

			// Unknown names are dropped. A block referenced twice appears twice.
			blocks.AddRange(GetMatchCollection(algo).Cast<Match>()
				.Select(m => layout.CoreLayout.GetBlockByLetter(m.Value))
				.Where(algorithmVar => algorithmVar != null));
			return blocks;
		}
		#endregion Blocks from algorithm

		#region Save / Restore clipboard content
		/// <summary>
		/// Saves the clipboard content.
		/// </summary>
		/// <returns></returns>
		public static object SaveClipboardContent()
		{
			try
			{
				// Images take precedence over text. Other clipboard formats are not saved and give
				// null.
				if (Clipboard.ContainsImage())
				{
					return Clipboard.GetImage();
				}
				else if (Clipboard.ContainsText())
				{
					return Clipboard.GetText();
				}
			}
			catch
			{
				// When the clipboard cannot be read it is cleared, so stale content is not left
				// behind.
				Clipboard.Clear();
			}
			return null;
		}

		/// <summary>
		/// Restores the clipboard content.
		/// </summary>
		/// <param name="content">The content.</param>
		public static void RestoreClipboardContent(object content)
		{
			if (content == null) return;
			try
			{
				// An empty string is not restored, and types other than string and BitmapSource
				// are ignored.
				if (content is string && !string.IsNullOrEmpty((string)content))
				{
					Clipboard.SetText((string)content);
				}
				else if (content is BitmapSource)
				{
					Clipboard.SetImage((BitmapSource)content);
				}
			}
			catch
			{
				Clipboard.Clear();
			}
		}
		#endregion

		#region Bindings related code

		/// <summary>
		/// Updates all bindings.
		/// </summary>
		/// <param name="d">The d.</param>
		public static void UpdateAllBindings(DependencyObject d)
		{
			// Only locally set values are enumerated, so bindings set through styles or templates
			// are not refreshed.
			LocalValueEnumerator localValues = d.GetLocalValueEnumerator();

			while (localValues.MoveNext())
			{
				LocalValueEntry entry = localValues.Current;

				if (BindingOperations.IsDataBound(d, entry.Property))
				{
					BindingExpression expression = BindingOperations.GetBindingExpression(d, entry.Property);
					if (expression != null)
					{
						expression.UpdateTarget();
					}
				}
			}
		}

		#endregion Bindings related code

		#region Remove Domain

		/// <summary>
		/// Removes the domain.
		/// </summary>
		/// <param name="username">The username.</param>
		/// <returns></returns>
		public static string RemoveDomain(string username)
		{
			if (!string.IsNullOrEmpty(username) && username.Contains("\\"))
			{
				int firstSlashIndex = username.IndexOf("\\");
				// Only the first backslash splits: "a\b\c" gives "b\c", unlike the split in
				// ParseFilePath, which gives "b".
				return username.Substring(firstSlashIndex + 1, username.Length - firstSlashIndex - 1);
			}

			return username;
		}

		#endregion Remove Domain

		#region Clean Screen
		/// <summary>
		/// Cleans the screen from container.
		/// </summary>
		/// <param name="container">The container.</param>
		private static void CleanScreenFromContainer(IBoardBaseContainerControl container)
		{
			var itemsToRemove = new List<UIElement>();
			IList itemsCollection = container.GetControlList();
			foreach (UIElement parentElement in itemsCollection)
			{
				var element = container.GetUserDroppedObject((FrameworkElement)parentElement);
				if (element != null)
				{
					if (element is IBoardBaseContainerControl)
					{
						// Nested containers are cleaned but kept. Removals wait until the
						// enumeration is over, so the list is not changed while it is iterated.
						CleanScreenFromContainer((IBoardBaseContainerControl)element);
					}
					else if (!(element is IBoardToolboxControl))
					{
						itemsToRemove.Add(element);
					}
				}
			}

			foreach (UIElement element in itemsToRemove)
			{
				container.RemoveControl(element);
			}
		}

		/// <summary>
		/// Cleans the screen (removes all non screen objects).
		/// </summary>
		/// <param name="uIElementCollection">The collection.</param>
		private static void CleanScreen(IList uIElementCollection)
		{
			var itemsToRemove = new List<UIElement>();
			foreach (UIElement element in uIElementCollection)
			{
				// At top level everything that is not a toolbox control is removed. Only toolbox
				// controls that are also containers are cleaned inside.
				if (!(element is IBoardToolboxControl))
				{
					itemsToRemove.Add(element);
				}
				else if (element is IBoardBaseContainerControl)
				{
					CleanScreenFromContainer((IBoardBaseContainerControl)element);
				}
			}

			foreach (UIElement element in itemsToRemove)
			{
				uIElementCollection.Remove(element);
			}
		}

		/// <summary>
		/// Cleans the screen.
		/// </summary>
		/// <param name="loadedScreen">The loaded screen.</param>
		public static void CleanScreen(Screen loadedScreen)
		{
			CleanScreen(loadedScreen.PageDesigner.Children);
		}
		#endregion

		#region Generate Collections
		/// <summary>
		/// Generates a layout collection based on the current screen.
		/// </summary>
		/// <param name="controlsToSkip"></param>
		/// <returns>Collection of the screenobject layouts.</returns>
		public static List<Layout> GenerateLayoutCollectionBasedOnScreen(List<Guid> controlsToSkip)
		{
			if (controlsToSkip == null)
			{
				controlsToSkip = new List<Guid>();
			}

			var lyts = new List<Layout>();

			foreach (UIElement screenObjMarvin in BoardContext.Current.CurrentScreen.ScreenObjects)
			{
				if (screenObjMarvin is IBoardToolboxControlWithLayout)
				{
					var controlWithLyt = (IBoardToolboxControlWithLayout)screenObjMarvin;
					// A null controlsToSkip means nothing is skipped. Only executable controls
					// that have a layout are included.
					if (controlWithLyt.CanExecute() && controlWithLyt.Layout != null && !controlsToSkip.Contains(controlWithLyt.ID))
					{
						lyts.Add(controlWithLyt.Layout);
					}
				}

			}
			return lyts;
		}

		/// <summary>
		/// Gets the configuration properties from a specific layout on the current screen.
		/// </summary>
		/// <param name="layout">A specific layout.</param>
		/// <returns>The configurationproperties.</returns>
		public static ControlConfigurationProperties GetConfigurationPropertiesFromLayout(Layout layout)
		{
			var controlConfigProperties = new ControlConfigurationProperties();
			foreach (UIElement screenObjMarvin in BoardContext.Current.CurrentScreen.ScreenObjects)
			{
				if (screenObjMarvin is IBoardToolboxControlWithLayout)
				{
					var controlWithLyt = (IBoardToolboxControlWithLayout)screenObjMarvin;
					// If several controls share the layout, the last one wins. With no match, a
					// default instance is returned.
					if (controlWithLyt.CanExecute() && controlWithLyt.Layout != null && layout.Equals(controlWithLyt.Layout))
					{
						controlConfigProperties = ((BoardBaseControl)controlWithLyt).ConfigurationProperties;
					}
				}
			}
			return controlConfigProperties;
		}

		/// <summary>
		/// Generates a layout collection based on the current screen.
		/// </summary>
		/// <returns>Collection of the screenobject layouts.</returns>
		public static List<Layout> GenerateLayoutCollectionBasedOnScreen()
		{
			return GenerateLayoutCollectionBasedOnScreen(null);
		}

		/// <summary>
		/// Generates a collection of screenobject resultobjects.
		/// </summary>
		/// <param name="controlsToSkip">The controls to skip.</param>
		/// <returns>The collection.</returns>
		public static List<LayoutResponse> GenerateLayoutResponsesCollectionBasedOnScreen(List<Guid> controlsToSkip)
		{
			if (controlsToSkip == null)
			{
				controlsToSkip = new List<Guid>();
			}
			var lytResp = new List<LayoutResponse>();

			foreach (UIElement screenObjMarvin in BoardContext.Current.CurrentScreen.ScreenObjects)
			{
				if (screenObjMarvin is IBoardToolboxControlWithLayout)
				{
					var controlWithLyt = (IBoardToolboxControlWithLayout)screenObjMarvin;

					// No layout check here, so a control's Result is added whatever it holds.
					if (controlWithLyt.CanExecute() && !controlsToSkip.Contains(controlWithLyt.ID))
					{
						lytResp.Add(controlWithLyt.Result);
					}
				}
			}

			return lytResp;
		}
		#endregion Generate Collections

		#region BitmapSource Generation

		/// <summary>
		/// Saves the image snapshot to the clipboard.
		/// </summary>
		/// <param name="element">The element.</param>
		/// <param name="desiredWidth">Width of the desired.</param>
		/// <param name="desiredHeight">Height of the desired.</param>
		public static void SaveBitmapImageSnapshotToClipboard(FrameworkElement element, int desiredWidth, int desiredHeight)
		{
			element.Measure(new Size(desiredWidth, desiredHeight));
			element.Arrange(new Rect(new Size(desiredWidth, desiredHeight)));

			element.UpdateLayout();
            // 6.25 is 600/96, the pixel scale for the 600 DPI passed next. For example, 200 x 100
            // becomes 1250 x 625 pixels.
            RenderTargetBitmap rtb = new RenderTargetBitmap((int)(desiredWidth * 6.25), (int)(desiredHeight * 6.25), 600, 600 , PixelFormats.Pbgra32);
            rtb.Render(element);
			Clipboard.Clear();
            Clipboard.SetImage(rtb);
            rtb.Clear();
            rtb = null;
            // The bitmap is large, so two collections are forced to release it promptly.
            GC.Collect();
            GC.Collect();
		}

		/// <summary>
		/// Saves the bitmap image snapshot.
		/// </summary>
		/// <param name="element">The element.</param>
		/// <param name="desiredWidth">Width of the desired.</param>
		/// <param name="desiredHeight">Height of the desired.</param>
		/// <param name="filepath">The filepath.</param>
		public static void SaveBitmapImageSnapshot(FrameworkElement element, int desiredWidth, int desiredHeight, string filepath)
		{
            SaveBitmapImageSnapshot(element, desiredWidth, desiredHeight, filepath, 96, true);

		}

        public static void SaveBitmapImageSnapshot(FrameworkElement element, int desiredWidth, int desiredHeight, string filepath, double dpi, bool forceGC)
        {
            Brush savedBackground = null;
            try
            {
                if (element is IBoardConfigurableControl)
                {
                    if (BoardContext.Current.IsProxyService)
                    {
                        var currentBackground = ((IBoardConfigurableControl)element).ConfigurationProperties.Background;

                        if (currentBackground is ImageBrush)
                        {
                            // On the proxy service an image background is swapped for transparent
                            // during rendering. The finally block puts it back even if rendering
                            // throws.
                            savedBackground = currentBackground;

                            //Background set to transparent, we don't need it, it messes up the report viewer.
                            ((IBoardConfigurableControl)element).ConfigurationProperties.Background = Brushes.Transparent;
                        }
                    }
                }

                // Measuring with infinite space gives the element's natural size, used when a
                // non-positive width or height is passed.
                element.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                
                if (desiredWidth<=0)
                {
                    desiredWidth = (int)element.DesiredSize.Width;
                }

                if (desiredHeight <= 0)
                {
                    desiredHeight = (int)element.DesiredSize.Height;
                }

                element.Arrange(new Rect(new Size(desiredWidth, desiredHeight)));

                //Arrange gets its actualWidth and actualHeight properties set
                element.UpdateLayout();
                
                // For example, dpi 300 gives a scale of 3.125, so 400 x 200 becomes 1250 x 625
                // pixels.
                var scale = dpi / 96;
                var rtb = new RenderTargetBitmap((int)(desiredWidth * scale), (int)(desiredHeight * scale), dpi, dpi, PixelFormats.Pbgra32);
                
                rtb.Render(element);

                // FileMode.Create overwrites an existing file.
                using (var bitmapFile = new FileStream(filepath, FileMode.Create))
                {
                    var encoder = new PngBitmapEncoder();
                    encoder.Frames.Add(BitmapFrame.Create(rtb));
                    encoder.Save(bitmapFile);
                }
            }
            finally
            {
                if (savedBackground != null)
                {
                    ((IBoardConfigurableControl)element).ConfigurationProperties.Background = savedBackground;
                }

                if(forceGC)
                {
                    // NOW explicitly perform GC on main thread - seems to help the memory situation!
                    System.GC.Collect();
                    // Waiting for finalizers between the two collections lets the second one
                    // reclaim objects released by finalizers.
                    System.GC.WaitForPendingFinalizers();
                    // Collect freed objects - although this will not give us back
                    // memory right now, at least for the next PerformGC operation
                    // we will have more memory available.
                    System.GC.Collect();
                }
            }
		}

		/// <summary>
		/// This method might not be very intuitive. For example, if you are generating a thumbnail for a screen, you will need
		/// to initialize the sreen by calling this method. It will try to read all the table and step one values, and will
		/// initialize all fields of the page designer for printing. If you are printing from PDAF, generating snapshots per screen,
		/// you will need to call this method on the screen to initialize it properly. In the case of PDAF printing, this is
		/// done after generating capsule variant specific layouts and associating those with each control, thus the results of the
		/// controls contain all the data they need.
		/// This method however will not take any hidden/invisible control on the screen into consideration. Perhaps not as expected,
		/// but if a control is fetched from a database and is hidden, it will also be invisible, resulting in a different measured width
		/// and height. Since we only check controls being printed for their measurements, the measurements will be perceived optimal,
		/// though they are not. So you will need to compensate for this. The [width and/or height] / alignment value may be used for 
		/// such a mean (I.e Control2_Width * 0.9)
		/// </summary>
		/// <param name="scr"></param>
		public static void InitializeScreenForImageGeneration(Screen scr)
		{
			bool forcedInitialization = false;
            if (scr != null && scr.PageDesigner != null)
			{
				foreach (FrameworkElement screenObjMarvin in scr.PageDesigner.AllChildren)
				{
					if (screenObjMarvin is IBoardToolboxControl)
					{
						// A size of 100000 or more, or an invalid measure or arrange, counts as
						// not laid out and forces initialization.
						if (!((IBoardToolboxControl)screenObjMarvin).IsControlReadyForThumbnail
                            || screenObjMarvin.ActualHeight >= 100000
                            || screenObjMarvin.ActualWidth >= 100000
                            || screenObjMarvin.IsArrangeValid != true
                            || screenObjMarvin.IsMeasureValid != true)
						{
							forcedInitialization = true;
							break;
						}
					}
				}

				if (!forcedInitialization)
				{
					// A container implementing IForceContentPrintingInitialization forces
					// initialization even when every control looks ready.
					forcedInitialization = GetAllContainers(scr.PageDesigner.Children).OfType<IForceContentPrintingInitialization>().Count() != 0;
				}

				if (forcedInitialization)
				{
					// Only top-level children implementing IBoardInitializeForPrinting are
					// initialized. Hidden controls are measured as they are.
					foreach (FrameworkElement element in scr.PageDesigner.Children)
					{
						if (element is IBoardInitializeForPrinting)
						{
							((IBoardInitializeForPrinting)element).InitializeContentForPrinting();
						}
					}
				}
			}
		}

		/// <summary>
		/// Gets the image snapshot as a BitmapSource.
		/// </summary>
		/// <param name="element">The element.</param>
		/// <param name="desiredWidth">Width of the desired.</param>
		/// <param name="desiredHeight">Height of the desired.</param>
		/// <param name="forceArrange"></param>
		/// <returns></returns>
		public static BitmapSource GetBitmapImageSnapshot(FrameworkElement element, int desiredWidth, int desiredHeight, bool forceArrange)
		{
			return GetBitmapImageSnapshot(element, desiredWidth, desiredHeight, forceArrange, false);
		}

		/// <summary>
		/// Gets the image snapshot as a BitmapSource.
		/// </summary>
		/// <param name="element">The element.</param>
		/// <param name="desiredWidth">Width of the desired.</param>
		/// <param name="desiredHeight">Height of the desired.</param>
        /// <param name="forceArrange"></param>
		/// <param name="ignoreInterface"></param>
		/// <returns></returns>
		public static BitmapSource GetBitmapImageSnapshot(FrameworkElement element, int desiredWidth, int desiredHeight, bool forceArrange, bool ignoreInterface)
		{
            return GetBitmapImageSnapshot(element, desiredWidth, desiredHeight, forceArrange, ignoreInterface, 96, 96);
		}

		/// <summary>
		/// Gets the bitmap image snapshot.
		/// </summary>
		/// <param name="element">The element.</param>
		/// <param name="desiredWidth">Width of the desired.</param>
		/// <param name="desiredHeight">Height of the desired.</param>
		/// <param name="forceArrange"></param>
		/// <param name="ignoreInterface"></param>
		/// <param name="dpix"></param>
		/// <param name="dpiy"></param>
		/// <returns></returns>
        public static BitmapSource GetBitmapImageSnapshot(FrameworkElement element, int desiredWidth, int desiredHeight, bool forceArrange, bool ignoreInterface, double dpix, double dpiy)
		{
			if (element == null) return null;

			// Matched by type name so this code needs no reference to that control's type. The
			// fixed icon is returned whatever size was asked for.
			if (element.GetType().Name == "RtfControl")
			{
				return new BitmapImage(new Uri("pack://application:,,,/BoardUILibrary;component/Images/WorkspaceIcons/64/RTF.png"));
			}

				// Controls implementing IImageGenerator draw themselves unless ignoreInterface is
				// set. Their result must be a BitmapSource or the cast throws.
				if (element is IImageGenerator && !ignoreInterface)
				{
					return (BitmapSource)((IImageGenerator)element).GenerateImage(dpix, dpiy);
				}
		    
				// A zero or negative size in either direction means the element's own measured
				// size is used. ActualWidth/ActualHeight are the fallback when measuring reports
				// 0.
				if(desiredHeight <= 0 || desiredWidth <= 0)//We want default size then since are not supplying values
				{
	                
					element.Measure(new Size(int.MaxValue, int.MaxValue));
					element.Arrange(new Rect(0, 0, element.DesiredSize.Width, element.DesiredSize.Height));
					element.UpdateLayout();

					desiredWidth = (element.DesiredSize.Width != 0) ? (int)element.DesiredSize.Width : (int)element.ActualWidth;
					desiredHeight = (element.DesiredSize.Height != 0) ? (int)element.DesiredSize.Height : (int)element.ActualHeight;
				}

				var bitmapMemoryStream = new MemoryStream();

				element.Measure(new Size(desiredWidth, desiredHeight));

				element.Arrange(new Rect(new Size(desiredWidth, desiredHeight)));
                
                //Arrange gets its actualWidth and actualHeight properties set
                element.UpdateLayout();

                // if size is too large, never generate with 600 dpi - too much memory
			    if (desiredHeight*desiredWidth >= 1000000 && dpix == 600)
			    {
			        dpix = 96;
			        dpiy = 96;
			    }

                RenderTargetBitmap rtb;
				try
				{
                    // The pixel size is the requested size scaled by dpi/96. For example, 400 x
                    // 300 at 600 DPI gives 2500 x 1875 pixels, and at 96 DPI the pixel size equals
                    // the requested size.
                    rtb = new RenderTargetBitmap((int)(desiredWidth * (dpix / 96)), (int)(desiredHeight * (dpix / 96)), dpix, dpiy, PixelFormats.Pbgra32);
				}
				catch(OutOfMemoryException)
				{
				    System.GC.Collect();
				    System.GC.WaitForPendingFinalizers();
				    System.GC.Collect();
				    System.GC.WaitForPendingFinalizers();
					rtb = new RenderTargetBitmap(desiredWidth, desiredHeight, dpix, dpiy, PixelFormats.Pbgra32);
				}
				var dv = new DrawingVisual();

                using (DrawingContext dc = dv.RenderOpen())
				{
					// The element is painted through a VisualBrush into a separate visual, sized
					// to the bitmap in device-independent units. That is the requested size, since
					// the pixel count was scaled by the same DPI.
					var vb = new VisualBrush(element);

					//Do not strech the image, if we do, the alignment will be messed up when viewing the image
					vb.Stretch = Stretch.None;
					vb.AlignmentX = AlignmentX.Left;
					vb.AlignmentY = AlignmentY.Top;

					dc.DrawRectangle(vb, null, new Rect(0, 0, rtb.Width, rtb.Height));
				}


			    // The white rectangle must be rendered before the drawing, so transparent parts of
			    // the element come out white instead of transparent.
			    var rect = new System.Windows.Shapes.Rectangle();
			    rect.Width = desiredWidth;
                rect.Height = desiredHeight;
                rect.Fill = Brushes.White;
                rect.Arrange(new Rect(0, 0, rect.Width, rect.Height));
				rtb.Render(rect);

				try
				{
					rtb.Render(dv);
				}
				catch
				{
					// A failed render yields null rather than a half-drawn bitmap, so callers must
					// handle null as well as the null from a null element.
					return null;
				}

				return rtb;

		}


		/// <summary>
		/// Takes the snapshot of an ui element, which is resized, into an image you can use as control source.
		/// </summary>
		/// <param name="element">The element.</param>
		/// <param name="desiredWidth">Width of the desired.</param>
		/// <param name="desiredHeight">Height of the desired.</param>
		/// <returns></returns>
		public static Image TakeSnapshot(FrameworkElement element, int desiredWidth, int desiredHeight)
		{
			BitmapSource bs = GetBitmapImageSnapshot(element, desiredWidth, desiredHeight, false);
			var image = new Image();
			image.BeginInit();
			image.Source = bs;
			// The image is sized to the request, whatever the pixel size of the snapshot.
			image.Width = desiredWidth;
			image.Height = desiredHeight;
			image.EndInit();

			return image;
		}

		/// <summary>
		/// Takes the snapshot of an ui element, which is resized, into an image you can use as control source.
		/// </summary>
		/// <param name="bi"></param>
		/// <param name="desiredWidth">Width of the desired.</param>
		/// <param name="desiredHeight">Height of the desired.</param>
		/// <returns></returns>
		public static Image TakeSnapshot(BitmapSource bi, int desiredWidth, int desiredHeight)
		{
			var image = new Image();
			image.BeginInit();
			image.Source = bi;
			image.Width = desiredWidth;
			image.Height = desiredHeight;
			image.EndInit();

			return image;
		}

		#endregion BitmapSource Generation

	}
}
