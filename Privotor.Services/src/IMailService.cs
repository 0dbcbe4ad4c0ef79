/*
 * Declares mail sending: SmtpClient instances are registered by name with a mail address, messages
 * come from Create, and Send takes an optional server name.
 */
using System;

using System.Net.Mail;

namespace Privotor.Services
{
    public interface IMailService
    {
        String DefaultServer { get; set; }
        void RegisterServer(String name, SmtpClient client, String mail);

        void Inicialize();
        void Start();
        void Stop();

        MailCreator Create();
        void Send(String server, MailMessage mail);
        void Send(MailMessage mail);
    }
}
