/*
 * Shows modal message dialogs in a ribbon window, and uses the standard WPF MessageBox when no
 * Application exists or when building the custom dialog throws. Every public Show overload fills
 * in defaults and ends in the five-argument Show. That method localizes the text, wraps it in a
 * wrapping TextBlock and hands it to the private Show, which builds the buttons, icon and window.
 * State is static: m_Win holds the open window and m_Result the answer, which a button handler
 * writes after closing the window and which the private Show returns once ShowDialog ends. The
 * service classes offer the same overloads through IMessageBoxService and delegate to the static
 * methods.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using ActiproSoftware.Windows.Controls.Ribbon.Themes;
using BoardBaseClasses;
using BoardUtilities.Globalization;
using BoardSharedStructures;

namespace BoardUtilities
{
    /// <summary>
    /// Generic MessageBox service, which provides all MessageBox functions.
    /// </summary>
    public partial class BoardMessageBox : UserControl
    {
        /// <summary>
        /// The window currently shown. Click handlers and ContentRendered reach it through this
        /// static field, and ClearObjects sets it to null after closing it. A dialog opened while
        /// another is shown replaces it here.
        /// </summary>
        static private ActiproSoftware.Windows.Controls.Ribbon.RibbonWindow m_Win;
        /// <summary>
        /// Answer of the latest dialog, shared by all calls. It is preset for some button layouts,
        /// overwritten by a button handler or by the fallback MessageBox, and then returned.
        /// </summary>
        static private MessageBoxResult m_Result;
        /// <summary>
        /// Puts 5 units of space on the left of every button.
        /// </summary>
        static readonly private Thickness m_buttonsMargin = new Thickness(5, 0, 0, 0);

        /// <summary>
        /// Default constructor
        /// </summary>
        public BoardMessageBox()
        {
            InitializeComponent();
        }

        /// <summary>
        /// As with the other Create methods, the button starts disabled and is appended to
        /// pnlButtons, so buttons appear in creation order. WinContentRendered enables them once
        /// the window has rendered, so no click reaches a handler earlier.
        /// </summary>
        static private Button CreateOKButton(BoardMessageBox msgbox)
        {
            Button retVal = new Button { Margin = m_buttonsMargin, Content = Localize.Me("OK") };
            retVal.Click += btnOK_Click;
            retVal.IsEnabled = false;
            msgbox.pnlButtons.Children.Add(retVal);
            return retVal;
        }
        /// <summary>
        /// Marked IsCancel, so Escape presses this button. It returns nothing because no caller
        /// adjusts it afterwards.
        /// </summary>
        static private void CreateCancelButton(BoardMessageBox msgbox)
        {
            Button b = new Button { Margin = m_buttonsMargin, Content = Localize.Me("Cancel") };
            b.Click += btnCancel_Click;
            b.IsCancel = true;
            b.IsEnabled = false;
            msgbox.pnlButtons.Children.Add(b);
        }
        /// <summary>
        /// The underscore in the localized caption, as in "_Yes", turns the following letter into a
        /// WPF access key.
        /// </summary>
        static private Button CreateYesButton(BoardMessageBox msgbox)
        {
            Button retVal = new Button { Margin = m_buttonsMargin, Content = Localize.Me("_Yes") };
            retVal.Click += btnYes_Click;
            retVal.IsEnabled = false;
            msgbox.pnlButtons.Children.Add(retVal);
            return retVal;
        }
        static private Button CreateNoButton(BoardMessageBox msgbox)
        {
            Button retVal = new Button { Margin = m_buttonsMargin, Content = Localize.Me("_No") };
            retVal.Click += btnNo_Click;
            retVal.IsEnabled = false;
            msgbox.pnlButtons.Children.Add(retVal);
            return retVal;
        }
        /// <summary>
        /// Displays a message box with a specified text.
        /// </summary>
        static public MessageBoxResult Show(string message)
        {
            // Each convenience overload supplies defaults and ends in the five-argument Show. The
            // defaults are an empty title, an OK button, the Information icon, and localization on
            // unless doLocalize is passed.
            return Show(message, string.Empty, true);
        }
        /// <summary>
        /// Displays a message box with a specified text and optional translation check.
        /// </summary>
        static public MessageBoxResult Show(string message, bool doLocalize)
        {
            return Show(message, string.Empty, MessageBoxButton.OK, MessageBoxImage.Information, doLocalize);
        }
        /// <summary>
        /// Displays a message box with a specified text and a title.
        /// </summary>
        static public MessageBoxResult Show(string message, string title)
        {
            return Show(message, title, true);
        }
        /// <summary>
        /// Displays a message box with a specified text and a title and optional translation check.
        /// </summary>
        static public MessageBoxResult Show(string message, string title, bool doLocalize)
        {
            return Show(message, title, MessageBoxButton.OK, MessageBoxImage.Information, doLocalize);
        }
        /// <summary>
        /// Displays a message box with a specified text and buttons configuration.
        /// </summary>
        static public MessageBoxResult Show(string message, string title, MessageBoxButton buttons)
        {
            return Show(message, title, buttons, true);
        }
        /// <summary>
        /// Displays a message box with a specified text, buttons configuration and optional translation check.
        /// </summary>
        static public MessageBoxResult Show(string message, string title, MessageBoxButton buttons, bool doLocalize)
        {
            return Show(message, title, buttons, MessageBoxImage.Information, doLocalize);
        }
        /// <summary>
        /// Displays a message box with a specified text, buttons configuration and icon.
        /// </summary>
        static public MessageBoxResult Show(string message, string title, MessageBoxButton buttons, MessageBoxImage image)
        {
            return Show(message, title, buttons, image, true);
        }
        /// <summary>
        /// Displays a message box with a specified text, buttons configuration and icon and optional translation check.
        /// </summary>
        static public MessageBoxResult Show(string message, string title, MessageBoxButton buttons, MessageBoxImage image, bool doLocalize)
        {
            // Without an interactive user session no dialog is attempted. The message, not yet
            // localized at this point, is raised as a BoardClientException instead.
            if (!Environment.UserInteractive)
            {
                throw new BoardClientException(message);
            }
            Cursor mouseCursor = null;

            // The current override cursor is saved here and restored in the finally block, so
            // whatever cursor the caller had set comes back after the dialog.
            // MouseManager.SetToNull runs in between.
            if (Application.Current != null)
            {
                mouseCursor = Mouse.OverrideCursor;
                MouseManager.SetToNull();
            }

            // Both strings go through Localize.Me, including the empty default title.
            if (doLocalize)
            {
                message = Localize.Me(message);
                title = Localize.Me(title);
            }

            try
            {
                // When a WPF Application is present, the text goes into a wrapping TextBlock for
                // the custom dialog. Without one, the system MessageBox is used directly.
                if (Application.Current != null)
                {
                    TextBlock textBlock = new TextBlock() { TextWrapping = TextWrapping.Wrap, Text = message };
                    return Show(textBlock, title, buttons, image);
                }

                return MessageBox.Show(message, title, buttons, image);
            }
            catch (Exception)
            {
                // Anything thrown while building the TextBlock or in the custom path falls back to
                // the standard MessageBox with the already localized text.
                return MessageBox.Show(message, title, buttons, image);
            }
            finally
            {
                // Runs on every exit path, including the returns and the fallback, under the same
                // Application.Current check that guarded the save.
                if (Application.Current != null)
                {
                    Mouse.OverrideCursor = mouseCursor;
                }
            }
        }
        /// <summary>
        /// Base of BoardMessageBox class.
        /// All the messages are shown by using this method. 
        /// </summary>
        static private MessageBoxResult Show(UIElement message, string title, MessageBoxButton buttons, MessageBoxImage image)
        {
            // Every custom dialog is built and shown here. A failure anywhere in building or
            // showing the window lands in the catch, which shows the system MessageBox instead.
            try
            {
                // The object initializer sets Content on the Message element of a new control; one
                // BoardMessageBox is built per call.
                BoardMessageBox msgbox = new BoardMessageBox { Message = { Content = message } };

                switch (buttons)
                {
                    // A single OK button is both default and cancel, so Enter and Escape both
                    // press it.
                    case MessageBoxButton.OK:
                        Button b = CreateOKButton(msgbox);
                        b.IsCancel = true;
                        b.IsDefault = true;
                        break;
                    // m_Result is preset to Cancel, so closing the window any way other than
                    // through a button reports Cancel. The Cancel button gets IsCancel inside
                    // CreateCancelButton.
                    case MessageBoxButton.OKCancel:
                        CreateOKButton(msgbox).IsDefault = true;
                        CreateCancelButton(msgbox);
                        m_Result = MessageBoxResult.Cancel;
                        break;
                    // Yes takes Enter and No takes Escape. The preset No is what a close without a
                    // button click reports.
                    case MessageBoxButton.YesNo:
                        CreateYesButton(msgbox).IsDefault = true;
                        CreateNoButton(msgbox).IsCancel = true;
                        m_Result = MessageBoxResult.No;
                        break;
                    // The buttons appear in the order Yes, No, Cancel. Yes takes Enter, Cancel
                    // takes Escape, No has neither, and a close without a click reports Cancel.
                    case MessageBoxButton.YesNoCancel:
                        CreateYesButton(msgbox).IsDefault = true;
                        CreateNoButton(msgbox);
                        CreateCancelButton(msgbox);
                        m_Result = MessageBoxResult.Cancel;
                        break;
                }

                // An empty name, returned only for MessageBoxImage.None, hides the icon instead of
                // loading a file. Otherwise the name picks a PNG; for example, Question gives
                // "Help" and loads .../Images/Help.png.
                string imageFileName = GetImageFileName(image);
                if (imageFileName != string.Empty)
                {
                    msgbox.Icon.Source = new BitmapImage(new Uri("pack://application:,,,/BoardSharedStructures;component/Utilities/BoardMessageBox/Images/" + imageFileName + ".png"));
                }
                else
                {
                    msgbox.Icon.Visibility = Visibility.Collapsed;
                }
                // A new window is created on every call and stored in the static field that the
                // handlers read.
                m_Win = new ActiproSoftware.Windows.Controls.Ribbon.RibbonWindow();
                m_Win.IsGlassEnabled = false;
                // Only an OS major version of exactly 6 hooks _correctAeroGlassEffect, which runs
                // on SourceInitialized once the window handle exists.
                if (Environment.OSVersion.Version.Major == 6) // We are using Vista or higher.
                {
                    m_Win.SourceInitialized += _correctAeroGlassEffect;
                }

                if (Application.Current != null)
                {
                    // The main window is the fallback owner. The loop replaces it with an active
                    // window, and if several report IsActive, the last one enumerated wins.
                    m_Win.Owner = Application.Current.MainWindow;

                    foreach (Window win in Application.Current.Windows)
                    {
                        if (win.IsActive)
                        {
                            m_Win.Owner = win;
                        }
                    }
                }
                else
                {
                    m_Win.Owner = null;
                }

                m_Win.ApplicationName = "Board";
                m_Win.Title = title;
                m_Win.DocumentName = m_Win.Title;
                m_Win.ShowInTaskbar = false;
                // ContentRendered enables the buttons that the Create methods left disabled.
                m_Win.ContentRendered += WinContentRendered;
                // The background is looked up from the new window through an Actipro brush
                // resource key. FindResource throws if the key is missing, which the catch turns
                // into the system MessageBox fallback.
                m_Win.Background = (Brush)m_Win.FindResource(RibbonCommonDictionary.ScreenTipBackgroundBrushKey);

                // The window is sized to its content, cannot be resized, and is centred on the
                // screen rather than over its owner.
                m_Win.ResizeMode = ResizeMode.NoResize;
                m_Win.SizeToContent = SizeToContent.WidthAndHeight;
                m_Win.WindowState = WindowState.Normal;
                m_Win.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                m_Win.Content = msgbox;

                // Set the flow direction of the board messagebox
                m_Win.FlowDirection = BoardContext.Current.ApplicationFlowDirection;

                

                // Blocks until the window closes. A click handler closes the window and then
                // writes m_Result, but the handler finishes inside the modal loop before
                // ShowDialog returns, so the value returned below already reflects the click.
                m_Win.ShowDialog();

            }
            catch (Exception)
            {
                // This is the last solution to show the message
                string msg = "No message available";
                // Only TextBlock content can be recovered as text; anything else shows the fixed
                // fallback text. The system MessageBox answer becomes the result.
                if (message is System.Windows.Controls.TextBlock)
                {
                    msg = ((System.Windows.Controls.TextBlock)message).Text;
                }
                
                
                m_Result = MessageBox.Show(msg, title, buttons, image);
            }

            // The result is the clicked button, the preset for the layout, or the fallback
            // MessageBox's answer.
            return m_Result;
        }

        /// <summary>
        /// Returns the filename of the icon that matches the given MessageBoxImage.
        /// </summary>
        static public string GetImageFileName(MessageBoxImage image)
        {
            // Several MessageBoxImage names share values: Information equals Asterisk, Error and
            // Stop equal Hand, and Warning equals Exclamation. Each case therefore also covers its
            // aliases, so the default Information icon of the Show overloads maps to "Info", and
            // Warning or Exclamation fall to "Remember".
            switch (image)
            {
                case MessageBoxImage.Asterisk:      // Information
                    return "Info";
                case MessageBoxImage.Hand:          // Stop, Error
                    return "NoAccess";
                case MessageBoxImage.None:
                    return string.Empty;
                case MessageBoxImage.Question:
                    return "Help";
                default:
                    return "Remember";
            }
        }

        static private void WinContentRendered(object sender, EventArgs e)
        {
            // Nothing to enable once ClearObjects has set m_Win to null.
            if (m_Win == null)
            {
                return;
            }

            BoardMessageBox msg = m_Win.Content as BoardMessageBox;
            // Every child of pnlButtons is cast to Button, so a child of another type would throw
            // InvalidCastException here.
            foreach (Button btn in msg.pnlButtons.Children)
            {
                btn.IsEnabled = true;
            }
        }

        /// <summary>
        /// Passes a zero Thickness to GlassHelper.ExtendGlassFrame for the current m_Win.
        /// </summary>
        static private void _correctAeroGlassEffect(object sender, EventArgs e)
        {
            GlassHelper.ExtendGlassFrame(m_Win, new Thickness(0));
        }

        /// <summary>
        /// Like the other handlers, it clears the window first and then records the answer that the
        /// private Show returns.
        /// </summary>
        static private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            ClearObjects();
            m_Result = MessageBoxResult.OK;
        }
        /// <summary>
        /// Can be called more than once: after the first call m_Win is null and later calls do
        /// nothing.
        /// </summary>
        static private void ClearObjects()
        {
            if (m_Win != null)
            {
                m_Win.Close();
                // Detaches the BoardMessageBox from the closed window. Nulling m_Win afterwards
                // makes WinContentRendered skip its work.
                m_Win.Content = null;
                m_Win = null;
            }
        }
        static private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            ClearObjects();
            m_Result = MessageBoxResult.Cancel;
        }
        static private void btnYes_Click(object sender, RoutedEventArgs e)
        {
            ClearObjects();
            m_Result = MessageBoxResult.Yes;
        }
        static private void btnNo_Click(object sender, RoutedEventArgs e)
        {
            ClearObjects();
            m_Result = MessageBoxResult.No;
        }
    }
    /// <summary>
    /// Abstractclass with base functionality for MessageBox service
    /// </summary>
    public abstract class AbstractBoardMessageBoxService : IMessageBoxService
    {
        /// <summary>
        /// The only abstract member. Every other overload here funnels into it with the same
        /// defaults as the static BoardMessageBox.Show overloads, so a subclass implements just
        /// this one.
        /// </summary>
        public abstract MessageBoxResult Show(string message, string title, MessageBoxButton buttons, MessageBoxImage image, bool doLocalize);

        public MessageBoxResult Show(string message)
        {
            // Passes through the string, string, bool overload, which supplies OK and Information
            // before reaching the abstract method.
            return this.Show(message, string.Empty, true);
        }
        public MessageBoxResult Show(string message, bool doLocalize)
        {
            return Show(message, string.Empty, MessageBoxButton.OK, MessageBoxImage.Information, doLocalize);
        }
        
        public MessageBoxResult Show(string message, string title)
        {
            return Show(message, title, true);
        }
        
        public MessageBoxResult Show(string message, string title, bool doLocalize)
        {
            return Show(message, title, MessageBoxButton.OK, MessageBoxImage.Information, doLocalize);
        }
        
        public MessageBoxResult Show(string message, string title, MessageBoxButton buttons)
        {
            return Show(message, title, buttons, true);
        }
        
        public MessageBoxResult Show(string message, string title, MessageBoxButton buttons, bool doLocalize)
        {
            return Show(message, title, buttons, MessageBoxImage.Information, doLocalize);
        }
        
        public MessageBoxResult Show(string message, string title, MessageBoxButton buttons, MessageBoxImage image)
        {
            return Show(message, title, buttons, image, true);
        }
    }
    /// <summary>
    /// Generic MessageBox service, which provides all MessageBox functions.
    /// </summary>
    public class BoardMessageBoxService : AbstractBoardMessageBoxService
    {
        /// <summary>
        /// Delegates to the static BoardMessageBox.Show, so every service instance shares that
        /// class's static window and result fields.
        /// </summary>
        public override MessageBoxResult Show(string message, string title, MessageBoxButton buttons, MessageBoxImage image, bool doLocalize)
        {
            return BoardMessageBox.Show(message, title, buttons, image, doLocalize);
        }
    }
}
