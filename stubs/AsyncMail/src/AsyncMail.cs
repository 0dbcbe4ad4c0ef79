// Replacement of the AsyncMail library, written for this project from its callers: mails are queued
// and sent on a background thread through the SmtpClient registered under the server's name.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net.Mail;
using System.Threading;

namespace AsyncMail
{
	public class MailServer
	{
		private readonly SmtpClient client;
		private readonly string from;

		public MailServer(SmtpClient client, string from)
		{
			this.client = client;
			this.from = from;
		}

		public void Send(MailMessage mail)
		{
			if (mail.From == null)
				mail.From = new MailAddress(from);
			lock (client)
			{
				client.Send(mail);
			}
		}
	}

	public class MailServerManager
	{
		private readonly Dictionary<string, MailServer> servers = new Dictionary<string, MailServer>();

		public void Register(string name, MailServer server)
		{
			lock (servers)
			{
				servers[name] = server;
			}
		}

		public MailServer Get(string name)
		{
			lock (servers)
			{
				return servers[name];
			}
		}
	}

	public abstract class Mail
	{
		public abstract void Start();
		public abstract void Stop();
		public abstract void Enqueue(string server, MailMessage mail);
	}

	/// <summary>
	/// Sends queued mails one by one on a background thread. Stop sends what is still queued and
	/// then ends the thread; a mail that fails is dropped and traced.
	/// </summary>
	public class QueueMail : Mail
	{
		private readonly MailServerManager servers;
		private readonly Queue<KeyValuePair<string, MailMessage>> queue = new Queue<KeyValuePair<string, MailMessage>>();
		private readonly object locker = new object();
		private Thread worker;
		private bool running;

		public QueueMail(MailServerManager servers)
		{
			this.servers = servers;
		}

		public override void Start()
		{
			lock (locker)
			{
				if (running)
					return;
				running = true;
				worker = new Thread(Work) { IsBackground = true, Name = "QueueMail" };
				worker.Start();
			}
		}

		public override void Stop()
		{
			Thread thread;
			lock (locker)
			{
				running = false;
				Monitor.PulseAll(locker);
				thread = worker;
				worker = null;
			}
			if (thread != null)
				thread.Join();
		}

		public override void Enqueue(string server, MailMessage mail)
		{
			lock (locker)
			{
				queue.Enqueue(new KeyValuePair<string, MailMessage>(server, mail));
				Monitor.PulseAll(locker);
			}
		}

		private void Work()
		{
			while (true)
			{
				KeyValuePair<string, MailMessage> item;
				lock (locker)
				{
					while (queue.Count == 0 && running)
						Monitor.Wait(locker);
					if (queue.Count == 0)
						return;
					item = queue.Dequeue();
				}
				try
				{
					servers.Get(item.Key).Send(item.Value);
				}
				catch (Exception e)
				{
					Trace.WriteLine("QueueMail: " + e.Message);
				}
			}
		}
	}
}
