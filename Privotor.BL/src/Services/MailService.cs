/*
 * Wraps a queued mail sender. Inicialize creates the server registry and the QueueMail processor,
 * RegisterServer adds named SMTP servers, and Send enqueues messages for a named or the default
 * server. Inicialize must run before RegisterServer, Start, Stop or Send, since these use the
 * objects it creates.
 */
using Privotor.Services;
using AsyncMail;
using System.Net.Mail;
using log4net;

namespace Privotor.BL.Services
{
    public class MailService : IMailService
    {
        private Mail mailProcessor;
        private MailServerManager serverManager;

        private string defaultServer;
        public string DefaultServer
        {
            get { return defaultServer; }
            set { defaultServer = value; }
        }

        public MailService()
        { }

        public void Inicialize()
        {
            serverManager = new MailServerManager();
            mailProcessor = new QueueMail(serverManager);
        }

        public void RegisterServer(string name, SmtpClient client, string mail)
        {
            if (string.IsNullOrEmpty(DefaultServer))
            {
                // The first registered server becomes the default, unless a default was already
                // set.
                DefaultServer = name;
            }
            serverManager.Register(name, new MailServer(client, mail));
        }

        public void Start()
        {
            mailProcessor.Start();
        }

        public void Stop()
        {
            mailProcessor.Stop();
        }

        public MailCreator Create()
        {
            return new MailCreator();
        }

        public void Send(string server, MailMessage mail)
        {
            // Send only hands the message and the server name to the processor's queue.
            mailProcessor.Enqueue(server, mail);
        }

        public void Send(MailMessage mail)
        {
            Send(DefaultServer, mail);
        }
    }
}
