/*
 * Handles exceptions for the WPF client. ManageError decides from the ExceptionType whether the
 * application keeps running, shows a message box, and appends the exception chain to ErrorLog.txt
 * under BoardSettings.BasePath. PackServerException turns any exception into a
 * BoardClientException; its message comes from the error code's description or from the innermost
 * network or service error. GetServerException turns service-call failures into
 * BoardServerException or BoardClientException, copying a numeric fault code into ErrorCode.
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.ServiceModel;
using System.Threading;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Threading;
using System.Reflection;
using System.ServiceModel.Channels;
using BoardSharedStructures;
using BoardUtilities.Globalization;
using BoardUtilities;
using System.ComponentModel;

namespace BoardSharedStructures
{
    #region safe encapsulation of error description reading
    public class ExceptionManagement
    {
        /// <summary>
        /// Writes one block per exception, then recurses into InnerException, so the outermost
        /// exception appears first in the log.
        /// </summary>
        private static void WriteError(Exception ex, StreamWriter writer)
        {
            writer.WriteLine();
            writer.WriteLine("Date: " + System.DateTime.Now.ToString());
            writer.WriteLine();
            writer.WriteLine("Exception Source: " + ex.Source);
            writer.WriteLine();
            try
            {
                // GetEntryAssembly can return null, making FullName throw; the catch then writes
                // n/a.
                writer.WriteLine("Assembly: " + System.Reflection.Assembly.GetEntryAssembly().FullName);
            }
            catch
            {
                writer.WriteLine("Assembly: n/a");
            }
            writer.WriteLine();
            writer.WriteLine("Exception type: " + ex.GetType().FullName);
            writer.WriteLine();
            writer.WriteLine("Exception Message: " + ex.Message);
            writer.WriteLine();
            writer.WriteLine("Exception stack: " + ex.StackTrace);
            writer.WriteLine();
            writer.WriteLine("Current Principal: " + System.Threading.Thread.CurrentPrincipal);
            writer.WriteLine();
            if (ex.InnerException != null)
            {
                WriteError(ex.InnerException, writer);
            }
        }

        // returns true if app must be shut
        public static bool ManageError(System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            bool shutDown = false;

            var ex = e.Exception;

            // if a BoardException is wrapped by a XAML exception, unwrap it
            if (ex is System.Windows.Markup.XamlParseException)
            {
                var inn = ex;
                // Walks the chain to the first BoardException; if there is none, ex stays the
                // XamlParseException.
                while (inn.InnerException != null)
                {
                    inn = inn.InnerException;
                    if (inn is BoardException)
                    {
                        ex = inn;
                        break;
                    }
                }
            }

            // if an invocation target exception is found, prefer the inner exception
            if (ex is TargetInvocationException && ex.InnerException != null)
            {
                // Unwraps only one level.
                ex = ex.InnerException;
            }

            if (!(ex is BoardException) || 
                ((BoardException)ex).ExceptionType != ExceptionTypeEnum.CanContinue)
            {
                // fault the app unless the exception allows continuing
                global::BoardBaseClasses.BoardContext.Current.IsFaultedState = true;
                shutDown = true;
            }

            // The message box and log entry come before Handled is set, for every exception
            // reaching this handler.
            ManageError(ex);
            if (ex is BoardException && 
                ((BoardException)ex).ExceptionType == ExceptionTypeEnum.Unrecoverable)
            {
                e.Handled = false;
                return true;
            }

            e.Handled = true;
            return shutDown;
        }

        public static void ManageError(Exception ex)
        {
            Exception current;
            if (ex is BoardException)
            {
                // if it is one of these exceptions show the message straightaway
                BoardMessageBox.Show(
                    ex.Message,
                    Localize.Me("Error"),
                    MessageBoxButton.OK,
                    MessageBoxImage.Exclamation,
                    false
                    );
            }
            else
            {
                // Non-Board exceptions from PresentationCore are logged but not shown.
                if (ex.Source != "PresentationCore")
                {
                    // find the innermost exception
                    current = ex;

                    while (current.InnerException != null)
                    {
                        current = current.InnerException;
                    }

                    // if the innermost exception is one of our exceptions, show the message
                    if (current is BoardException)
                    {
                        BoardMessageBox.Show(
                            current.Message,
                            Localize.Me("Error"),
                            MessageBoxButton.OK,
                            MessageBoxImage.Exclamation,
                            false
                            );
                    }
                    else
                    {
                        BoardMessageBox.Show(
                            "An error occurred",
                            "Error",
                            MessageBoxButton.OK,
                            MessageBoxImage.Exclamation
                            );
                    }
                }
            }

            // write this error to log file
            StreamWriter writer = null;

            // Any failure while logging is swallowed, and the writer is closed in finally.
            try
            {
                if (File.Exists(BoardSettings.BasePath + @"\ErrorLog.txt"))
                {
                    // avoid huge log size
                    FileInfo fileInfo = new FileInfo(BoardSettings.BasePath + @"\ErrorLog.txt");
                    // Integer division decides the cutoff. A file of 1,049,600 bytes gives 1025
                    // and is deleted; 1,049,599 bytes gives 1024 and is kept.
                    if (fileInfo.Length / 1024 > 1024)
                    {
                        File.Delete(BoardSettings.BasePath + @"\ErrorLog.txt");
                    }
                }

                writer = File.AppendText(BoardSettings.BasePath + @"\ErrorLog.txt");

                writer.WriteLine("******************************************************************");
                writer.WriteLine("**********************EXCEPTION***********************************");
                writer.WriteLine("******************************************************************");
                WriteError(ex, writer);
            }
            catch (Exception)
            {
            }
            finally
            {
                if (writer != null)
                {
                    writer.Close();
                }
            }
        }

        // maps an exception to a client exception
        public static BoardClientException PackServerException(Exception ex, string host = null)
        {
            return PackServerException(ex, Localize.Localizer, host);
        }

        // maps an exception to a client exception
        public static BoardClientException PackServerException(Exception ex, BoardSharedStructures.BoardBaseClasses.IBoardLocalizer localizer, string host = null)
        {
            // An existing client exception is returned as the same object, with its type changed
            // to CanContinue in place.
            if (ex is BoardClientException)
            {
                ((BoardClientException)ex).ExceptionType = ExceptionTypeEnum.CanContinue;
                return (BoardClientException)ex;
            }

            // host is used only in the socket messages; without a selected host it stays null.
            if (host == null && global::BoardBaseClasses.BoardContext.Current.SelectedHost != null)
            {
                host = global::BoardBaseClasses.BoardContext.Current.SelectedHost.Host;
            }

            string realMessage = string.Empty;

            if (ex is BoardException)
            {
                // evaluate the description
                if (!string.IsNullOrEmpty(ex.Message))
                {
                    // Adds a full stop unless the trimmed message already ends with one, so "Save
                    // failed" becomes "Save failed.".
                    realMessage = ex.Message + (ex.Message.Trim().EndsWith(".") ? "" : ".");
                }

                string description = ((BoardException)ex).GetExtendedDescription(localizer);

                if (!string.IsNullOrEmpty(((BoardException)ex).ExtraDetail))
                {
                    // With description "Disk {0} full" and ExtraDetail "C", the description
                    // becomes "Disk C full".
                    description = description.Replace("{0}", ((BoardException)ex).ExtraDetail);
                }

                // recognize problems with the administrative password
                if (!string.IsNullOrEmpty(ex.Message) && ((BoardException)ex).ErrorCode == 5009)
                {
                    description = string.Empty;
                }

                // A line break is added only when both parts exist. "Save failed" and "Disk C
                // full" give "Save failed.\r\nDisk C full".
                if (!string.IsNullOrEmpty(ex.Message) && !string.IsNullOrEmpty(description))
                {
                    realMessage += "\r\n";
                }
                if (!string.IsNullOrEmpty(description))
                {
                    realMessage += description;
                }

            }
            else
            {
                // Non-Board exceptions are classified by their innermost exception.
                Exception root = ex;
                while (root.InnerException != null)
                {
                    root = root.InnerException;
                }

                if (root is SocketException)
                {
                    SocketError errorCode = ((SocketException)root).SocketErrorCode;

                    switch (errorCode)
                    {
                        case SocketError.HostNotFound:
                            realMessage = string.Format(localizer.BoardLocalize("could not find host '{0}'. Please check the hostname and try again."), host);
                            break;
                        case SocketError.ConnectionRefused:
                            realMessage = string.Format(localizer.BoardLocalize("host '{0}' refused the connection on this port. Please check the connection settings and try again."), host);
                            break;
                        case SocketError.TimedOut:
                            realMessage = localizer.BoardLocalize("connection attempt to this server timed out");
                            break;
                        default:
                            realMessage = string.Format(localizer.BoardLocalize("unexpected communication error ({0})"), root.Message);
                            break;
                    }
                }
                else if(root is EndpointNotFoundException ||
                    root is ProtocolException)
                {
                    realMessage = localizer.BoardLocalize("the server refused the connection. Please check port and connection settings and try again.");
                }
                else if (root is FaultException<ExceptionDetail>)
                {
                    realMessage = root.Message;
                }
                else if(root is Win32Exception 
                    && ((Win32Exception)root).NativeErrorCode == 1790)
                {
                    // Native error 1790 gets its own message; other Win32 errors fall through to
                    // the last branch.
                    realMessage = localizer.BoardLocalize("this server requires secure communication. Please check the 'Secure' checkbox for this host and try again.");
                }
                else
                {
                    realMessage = root.Message;
                }
            }

            // The original exception becomes the inner exception, so its full chain stays
            // available to the log.
            return new BoardClientException(
                realMessage,
                ex,
                ExceptionTypeEnum.CanContinue);
        }

        /// <summary>
        /// FaultException derives from CommunicationException, so faults are tested first;
        /// otherwise they would get the generic communication message.
        /// </summary>
        public static Exception GetServerException(Exception ex, BoardSharedStructures.BoardBaseClasses.IBoardLocalizer localizer)
        {
            if (ex is BoardServerException)
            {
                return ex;
            }

            if (ex is FaultException)
            {
                return GetServerExceptionFromFault((FaultException)ex);
            }

            if (ex is System.ServiceModel.CommunicationException)
            {
                return new BoardClientException(
                    localizer.BoardLocalize("The server is not responding or does not trust your user's domain.\r\nPlease check your connection settings."),
                    ex, ExceptionTypeEnum.CanContinue);
            }

            Exception current;
            // Checks inner exceptions from outer to inner and returns the first
            // BoardServerException or converted fault. If neither is found, the whole exception is
            // wrapped as a Recoverable server exception.
            for (current = ex; current.InnerException != null; current = current.InnerException)
            {
                if (current.InnerException is BoardServerException)
                {
                    return current.InnerException;
                }
                else if (current.InnerException is FaultException)
                {
                    return GetServerExceptionFromFault((FaultException)current.InnerException);
                }
            }

            return new BoardServerException(ex.Message, ex, ExceptionTypeEnum.Recoverable);
        }

        /// <summary>
        /// A fault code named "5009" gives ErrorCode 5009. A non-numeric name such as "Sender"
        /// leaves ErrorCode at 0.
        /// </summary>
        private static BoardServerException GetServerExceptionFromFault(FaultException ex)
        {
            BoardServerException serverEx = new BoardServerException(ex.Message, ex, ExceptionTypeEnum.Recoverable);
            int code;
            if (ex.Code != null && !string.IsNullOrEmpty(ex.Code.Name) && int.TryParse(ex.Code.Name, out code))
            {
                serverEx.ErrorCode = code;
            }

            return serverEx;
        }
    }
    #endregion
}
