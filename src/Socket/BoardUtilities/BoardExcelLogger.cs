/*
 * Writes trace messages to a fixed BoardTrace.txt under the temp folder through BoardAsyncLogger.
 * Nothing is written when the Excel logging level is None, and the object's XAML is added only at
 * Full. Failures are swallowed so tracing never throws.
 */
using System;
using System.IO;
using System.Windows.Markup;

namespace BoardUtilities
{
	public static class BoardExcelLogger
	{
		private static readonly string tracingFile = System.IO.Path.GetTempPath() + @"Board\BoardTrace.txt";
		public static void WriteTraceInfo(string message)
		{
			WriteTraceInfo(message, null);
		}
		public static void WriteTraceInfo(string message, Object objtoinspect)
		{
			if (BoardSharedStructures.ExcelSettings.Default.LoggingLevel == LoggingLevelEnum.None) return;
			try
			{
				// The name lacks .log, so no monthly suffix is added, though encryption may still
				// prefix it.
				BoardAsyncLogger.Log(tracingFile, message + Environment.NewLine, false);
				if (objtoinspect != null && BoardSharedStructures.ExcelSettings.Default.LoggingLevel == LoggingLevelEnum.Full) BoardAsyncLogger.Log(tracingFile, XamlWriter.Save(objtoinspect) + Environment.NewLine + Environment.NewLine, false);
			}
			catch
			{
			}
		}
	}
}
