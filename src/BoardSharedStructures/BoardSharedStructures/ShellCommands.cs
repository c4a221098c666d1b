/*
 * Runs a command through cmd /c in a given working directory without a window, either on the
 * calling thread or on a background thread, and ignores any failure.
 */
using System.Diagnostics;
using System.Threading;

namespace BoardUtilities
{
	public static class ShellCommands
	{
		public static void ExecuteCommandSync(string command, string path)
		{
			var c = new string[] { command, path };
			ExecuteCommand(c);
		}

		private static void ExecuteCommand(object c)
		{
			try
			{
				var command = (string[])c;

				var ProcessInfo = new ProcessStartInfo("cmd", "/c " + command[0])
				{
					RedirectStandardOutput = true,
					UseShellExecute = false,
					WorkingDirectory = command[1],
					CreateNoWindow = true
				};

				var Process = new Process
				{
					StartInfo = ProcessInfo
				};
				Process.Start();
				// Reading output to the end blocks until the process closes it, so the synchronous
				// call waits for the command.
				Process.StandardOutput.ReadToEnd();
			}
			catch { }
		}

		public static void ExecuteCommandAsync(string command, string path)
		{
			try
			{
				var thread = new Thread(ExecuteCommand)
									{
										IsBackground = true,
										Priority = ThreadPriority.AboveNormal
									};

				thread.Start(new string[] { command, path });
			}
			catch { }
		}
	}
}
