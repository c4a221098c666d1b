/*
 * Static diagnostics helpers. StackFramesToStr renders the current call stack as text, one line
 * per frame, and a set of Trace entry points sits alongside it.
 */
using System;
using System.Globalization;
using System.Windows.Controls;
using System.Reflection;
using System.Diagnostics;

using BoardSharedStructures;
namespace BoardUtilities
{
	public class BoardDiagnostic
	{
		/// <summary>
		/// Moment of the previous TimeStamp call. It starts at DateTime.MinValue, so the first
		/// reported duration spans from that default.
		/// </summary>
		private static DateTime time;
		
		private static string TimeStamp()
		{	DateTime timeNow = DateTime.Now;
			string str = timeNow.ToLongTimeString() + " - Duration: " + ( DateTime.Now - time );
			time = timeNow;
			return str;
		}

		/// <summary>
		/// Frame 0 is this method itself, since the StackTrace is captured here. Leading null
		/// frames are skipped by widening the window, and the result is capped at the stack depth.
		/// With maxFrameCount 3 and no null frames, frames 0 to 2 are printed.
		/// </summary>
		public static string StackFramesToStr( int maxFrameCount )
		{
			string strRes = string.Empty;
			try
			{
				StackTrace st = new StackTrace( true );
				int lastemptyFrame = 0;
				for ( ; lastemptyFrame < st.FrameCount; lastemptyFrame++ )
				{
					StackFrame sf = st.GetFrame( lastemptyFrame );
					if ( sf != null )
						break;
				}
				maxFrameCount += lastemptyFrame;
				
				if (maxFrameCount > st.FrameCount)
					maxFrameCount = st.FrameCount;

				for ( int i = 0; i < maxFrameCount; i++ )
				{
					StackFrame sf = st.GetFrame( i );
					if ( sf != null )
					{
						MethodBase mb = sf.GetMethod();
						if ( mb != null )
						{
							string args = string.Empty;
							string filename = sf.GetFileName();
							int pathOff = filename == null ? -1 : filename.LastIndexOf( '\\' );
							if ( pathOff != -1 )
								filename = filename.Substring( pathOff + 1, filename.Length - pathOff - 1 );
							foreach ( ParameterInfo p in mb.GetParameters() )
								args = args + p.ParameterType.Name + ", ";
							// Drops the trailing comma and space, turning "Int32, " into "Int32".
							if ( args.Length > 0 )
								args = args.Substring( 0, args.Length - 2 );
							strRes += string.Format( System.Globalization.CultureInfo.CurrentCulture, "at {0}:{1} {2}.{3}({4})\r\n", filename, ( object ) sf.GetFileLineNumber(), ( object ) mb.DeclaringType, ( object ) mb.Name, ( object ) args );
						}
					}
				}
			}
			catch ( Exception ex )
			{
				// Stack overflow, out-of-memory and thread-abort exceptions are rethrown. Any
				// other failure is appended to the text built so far.
				if ( IsCriticalException( ex ) )
					throw;
				strRes += ex.ToString();
			}
			return strRes.ToString();
		}

		private static bool IsCriticalException( Exception ex )
		{
			if ( !( ex is StackOverflowException ) && !( ex is OutOfMemoryException ) )
				return ex is System.Threading.ThreadAbortException;
			return true;
		}

		public static void TraceInformation( string p )
		{
		}


		public static void TraceReturn()
		{
			//DoNothing
		}

		public static void TraceException()
		{
			//DoNothing
		}

		public static void TraceEnter()
		{
			//DoNothing
		}

		public static void TraceExit()
		{
			//DoNothing
		}

		public static void TraceDataDictionaryUpdate( string database, DataDictionary dd )
		{
			//DoNothing
		}
		
		public static void TraceEnter( string strMethodName )
		{
			//DoNothing
		}

		public static void TraceExit( string strMethodName )
		{
			//DoNothing
		}
	}
}
