/*
 * Trace listener that appends every written message to a text box in a lazily opened window.
 * Writes are marshalled onto the application's UI thread when they come from another thread.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using BoardSharedStructures;
using BoardUtilities;

namespace BoardUtilities
{
	
	public class BoardTraceListener : TraceListener
	{
		/// <summary>
		/// Creates and shows the window on first use. The fields are static, so every listener
		/// instance shares one window.
		/// </summary>
		protected TextBox Console
		{
			get
			{
				if ( m_console == null )
				{
					m_consoleWin =  new Window();
					m_console = new TextBox();
					m_consoleWin.Content = ( object ) m_console;
					m_consoleWin.Show();
				}
				return m_console;
			}
		}

		private static TextBox m_console;
		private static Window m_consoleWin;


		public override void Close()
		{
			//DoNothing
		}

		protected override void Dispose( bool disposing )
		{
			//DoNothing
		}

		public override void Flush()
		{
			//DoNothing
		}

		public override void Write( string message )
		{
			Append( message );
		}

		private void Append( string text )
		{
			Application app = Application.Current;
			// Off the UI thread, the call re-queues itself through the dispatcher and returns.
			// With no current Application, it writes on the calling thread.
			if ( app != null && !app.Dispatcher.CheckAccess() )
			{
				app.Dispatcher.BeginInvoke( new Action<string>( Append ), text );
				return;
			}
			Console.Text += text;
		}

		public override void WriteLine( string message )
		{
			Append( message + "\r\n" );
		}
	}
}
