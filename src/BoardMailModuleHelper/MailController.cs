/*
 * Builds one message through BoardMail and sends it from the MailTest constructor, so constructing
 * a MailTest is enough to trigger SendMail.
 */
using System.Net;
using System.Net.Mail;

namespace Mail
{
    public class MailTest
    {
        public MailTest()
        {
            BoardMail mail = new BoardMail(true); 
            mail.Client = new SmtpClient("smtp.company.example");
            // DefaultNetworkCredentials signs in to the SMTP server as the account the process
            // runs under, so no password is held here.
            mail.Client.Credentials = CredentialCache.DefaultNetworkCredentials;
            mail.From = new MailAddress("example@company.example", "Example");
            mail.To = new MailAddress("example@company.example", "Example");
            mail.CC.Add(new MailAddress("example@company.example", "Example"));
            mail.Bcc.Add(new MailAddress("example@company.example", "Example"));
            mail.Subject = "Using the SmtpClient class.";
            mail.Body = "Using this feature, you can send an e-mail message from an application very easily.";
            mail.Priority = MailPriority.High;

            mail.SendMail();
            
        }
    }
}
