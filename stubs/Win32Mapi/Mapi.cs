// Stands in for Win32Mapi.Mapi, the wrapper of Windows' Simple MAPI (MAPI32.dll MAPISendMail) that hands a
// message to the user's mail client. No mail client is here: Logon opens the outbox folder that the
// environment variable MAPI_OUTBOX names (no variable: no mail profile, the logon fails), and Send composes
// the message with its recipients, subject, body and attachments and writes it there as an .eml file.
using System;
using System.IO;
using System.Net.Mail;

namespace Win32Mapi
{
    public class Mapi
    {
        private string outbox;
        private string lastError = "";
        private MailMessage message = new MailMessage();

        public bool Logon(IntPtr hwnd)
        {
            outbox = Environment.GetEnvironmentVariable("MAPI_OUTBOX");
            if (string.IsNullOrEmpty(outbox))
            {
                lastError = "MAPI logon failed: no outbox (MAPI_OUTBOX is not set)";
                return false;
            }
            Directory.CreateDirectory(outbox);
            return true;
        }

        public void AddRecip(string name, string addr, bool cc)
        {
            // Simple MAPI resolves a recipient given by name alone.
            MailAddress recipient = new MailAddress(addr ?? name, addr == null ? null : name);
            (cc ? message.CC : message.To).Add(recipient);
        }

        public void Attach(string filepath)
        {
            message.Attachments.Add(new Attachment(filepath));
        }

        public bool Send(string sub, string txt, int errorCode)
        {
            // Without a logon there is no outbox; Error() keeps what the logon said.
            if (outbox == null)
                return false;
            try
            {
                message.From = new MailAddress(Environment.UserName + "@" + Environment.MachineName);
                message.Subject = sub;
                message.Body = txt;
                SmtpClient client = new SmtpClient();
                client.DeliveryMethod = SmtpDeliveryMethod.SpecifiedPickupDirectory;
                client.PickupDirectoryLocation = Path.GetFullPath(outbox);
                client.Send(message);
                lastError = "";
                return true;
            }
            catch (Exception e)
            {
                lastError = "MAPI send failed: " + e.Message;
                return false;
            }
        }

        public void Logoff()
        {
            outbox = null;
            message.Dispose();
            message = new MailMessage();
        }

        public string Error()
        {
            return lastError;
        }
    }
}
