/*
 * Fluent builder around one MailMessage. Each setter changes that message and returns the same
 * builder so that calls chain, and Mail hands out the message itself.
 */
using System.Net.Mail;

namespace Privotor.Services
{
    /// <summary>
    /// Builds a mail step by step: Create().Subject(..).Body(..).To(..).Html().Mail
    /// </summary>
    public class MailCreator
    {
        private MailMessage mail = new MailMessage();

        public MailMessage Mail
        {
            get { return mail; }
        }

        public MailCreator Subject(string subject)
        {
            mail.Subject = subject;
            return this;
        }

        public MailCreator Body(string body)
        {
            mail.Body = body;
            return this;
        }

        public MailCreator To(string[] addresses)
        {
            // Adds the addresses one at a time. If MailAddressCollection.Add throws on a malformed
            // address, the addresses before it stay added.
            foreach (string address in addresses)
            {
                mail.To.Add(address);
            }
            return this;
        }

        public MailCreator Html()
        {
            mail.IsBodyHtml = true;
            return this;
        }
    }
}
