using System;
using System.Net.Mail;
using System.Windows;
using System.Collections.ObjectModel;

namespace Mail
{
    /// <summary>
    /// Class handling the creation of a BoardMail
    /// </summary>
    public class BoardMail
    {
        /// <summary>
        /// Message's MessageID
        /// </summary>
        private Guid m_MessageID;
        /// <summary>
        /// Mail address of the sender
        /// </summary>
        /// <remarks>From is a C# keyword</remarks>
        private MailAddress m_from;
        /// <summary>
        /// Mail address of the receiver
        /// </summary>
        private MailAddress m_to;
        /// <summary>
        /// A collection of carbon copy recipients
        /// </summary>
        private Collection<MailAddress> m_cc = new Collection<MailAddress>();
        /// <summary>
        /// A collection of blind carbon copy recipients 
        /// </summary>
        private Collection<MailAddress> m_bcc = new Collection<MailAddress>();
        /// <summary>
        /// The mail message
        /// </summary>
        private MailMessage m_message;
        /// <summary>
        /// The mail's body message (the actual message)
        /// </summary>
        private string m_body;
        /// <summary>
        /// The mail's subject line content
        /// </summary>
        private string m_subject;
        /// <summary>
        /// The STMP client to send the e-mail with
        /// </summary>
        /// <remarks>STMP = Simple Mail Transfer Protocol</remarks>
        private SmtpClient m_client;
        /// <summary>
        /// The mail's priority
        /// </summary>
        private MailPriority m_mailPriority;
        /// <summary>
        /// A collection of attachments to the mail message
        /// </summary>
        private Collection<Attachment> m_attachments = new Collection<Attachment>();
        /// <summary>
        /// Whether or not to notify the user about problems with the mail
        /// </summary>
        private bool m_checkMail; 
        #region Properties
        /// <summary>
        /// Gets or sets the message's MessageID
        /// </summary>
        public Guid MessageID
        {
            get { return m_MessageID; }
            set { m_MessageID = value; }
        }
        /// <summary>
        /// Gets or sets the message's mailing address
        /// </summary>
        public MailAddress From
        {
            get { return m_from; }
            set { m_from = value; }
        }
        /// <summary>
        /// Gets or sets the message's receipient's mailing address
        /// </summary>
        public MailAddress To
        {
            get { return m_to; }
            set { m_to = value; }
        }
        /// <summary>
        /// Gets or sets the collection of carbon copy recipients
        /// </summary>
        public Collection<MailAddress> CC
        {
            get { return m_cc; }
            set { m_cc = value; }
        }
        /// <summary>
        /// Gets or sets the collection of blind carbon copy recipiets
        /// </summary>
        public Collection<MailAddress> Bcc
        {
            get { return m_bcc; }
            set { m_bcc = value; }
        }
        /// <summary>
        /// Gets or sets the mail message
        /// </summary>
        private MailMessage Message
        {
            get { return m_message; }
            set { m_message = value; }
        }
        /// <summary>
        /// Gets or sets the mail message's subject
        /// </summary>
        public string Subject
        {
            get { return m_subject; }
            set { m_subject = value; }
        }
        /// <summary>
        /// Gets or sets the message's body text
        /// </summary>
        public string Body
        {
            get { return m_body; }
            set { m_body = value; }
        }
        /// <summary>
        /// Gets or sets the mail attachments
        /// </summary>
        public Collection<Attachment> Attachments
        {
            get { return m_attachments; }
            set { m_attachments = value; }
        }
        /// <summary>
        /// Gets or sets the SMTP client to send the mail with
        /// </summary>
        public SmtpClient Client
        {
            get { return m_client; }
            set { m_client = value; }
        }
        /// <summary>
        /// Gets or sets the priority
        /// </summary>
        public MailPriority Priority
        {
            get { return m_mailPriority; }
            set { m_mailPriority = value; }
        }
        #endregion
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="checkMail">Whether or not to notify the user if the mail can't be sent</param>
        public BoardMail(bool checkMail)
        {
            // checkMail only controls whether warnings are shown. It never stops a send.
            m_checkMail = checkMail;
        }
        /// <summary>
        /// Checks if the mail can be send 
        /// </summary>
        /// <returns>True if the mail can be sent</returns>
        private bool CanSendMail()
        {
            bool retVal = true;

            // Requires both addresses and a client with credentials. From and To must be set,
            // because their Address is read directly.
            if (string.IsNullOrEmpty(From.Address) || string.IsNullOrEmpty(To.Address) || Client == null || Client.Credentials == null)
            {
                retVal = false;
            }
            return retVal;
        }
        /// <summary>
        /// Actual mail subject and body checks
        /// </summary>
        private void ChecksToPerformBeforeSendMail()
        {
            if (m_checkMail)
            {
                //let the required fields be in the GUI for validation
                //if we sure that the mail can not be send we advertise the user
                if (string.IsNullOrEmpty(Subject))
                {
                    // These are warnings only, and sending continues once they are dismissed. They
                    // use the system MessageBox, not BoardMessageBox.
                    MessageBox.Show("Your mail has no subject");
                }
                if (String.IsNullOrEmpty(Body))
                {
                    MessageBox.Show("Your mail has no body message");
                }
            }

        }
        /// <summary>
        /// Method for sending the mail
        /// </summary>
        public void SendMail()
        {
            //if the mail can not be sent don't go any futher (possibly no exception cought)
            if (!CanSendMail())
            {
                // Without checkMail the method returns silently, giving the caller no sign that
                // the mail was not sent.
                if (m_checkMail)
                {
                    MessageBox.Show("Cannot send mail, please check your settings");
                }
                return;
            }

            // Runs only after CanSendMail has passed, so these warnings appear only for a mail
            // that will actually be sent.
            ChecksToPerformBeforeSendMail();
            

            //create the mail message
            Message = new MailMessage(From, To);

            // CC, Bcc and attachments are added to a new MailMessage on every send. The same
            // MailAddress and Attachment objects are reused, not copies.
            if (CC.Count > 0)
            {
                foreach (MailAddress ccAddress in CC)
                {
                    Message.CC.Add(ccAddress);
                }
            }
            if (Bcc.Count > 0)
            {
                foreach (MailAddress bccAddress in Bcc)
                {
                    Message.Bcc.Add(bccAddress);
                }
            }
            // Subject and Body may be empty or null here, because the checks above only warn.
            Message.Subject = Subject;
            Message.Body = Body;
            if (Attachments.Count > 0)
            {
                foreach (Attachment attachment in Attachments)
                {
                    Message.Attachments.Add(attachment);
                }
            }

            //send the mail using the selected client who has  the credentials
            //if some problems occur when sending the mail they should be cought 
            //by the calling entity which we don't know of at this point
            Client.Send(Message);
        }


    }
}
