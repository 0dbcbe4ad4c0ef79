/*
 * Tests messaging and notifications through UserService and NotificationService on the emptied
 * database. It covers chat history and read state, forum messages, which connected users each user
 * type may chat with, the events the notification service raises, notices to admins, clients and
 * users, and mail written to a pickup folder. Every test starts with ana as collaborator and bob
 * as supervisor.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common.Exceptions;
using Privotor.BL.Services;
using Privotor.Data.DAO;
using Privotor.Entities;
using Privotor.Entities.Classes;
using Privotor.Entities.Enums;
using Xunit;

namespace Privotor.Tests
{
    // Messages, chat and forum; notifications; mail.
    public class MessageTests : DbTest
    {
        private readonly NotificationService notif = new NotificationService();
        private readonly UserService users;
        private readonly User ana, bob;

        public MessageTests()
        {
            // UserService gets the same NotificationService instance that the tests read and
            // subscribe to.
            users = new UserService(notif);
            ana = NewUser("ana", UserType.Colaborator);
            bob = NewUser("bob", UserType.Supervisor);
        }

        private static void Connect(string id, bool connected)
        {
            // Marks a user connected or not, with a connection signal of now, so the signal is
            // always fresh.
            new UserDAO().ExecuteQuery("UPDATE user SET connected=" + (connected ? 1 : 0) + ", connectionSignal=NOW() WHERE iduser='" + id + "'");
        }

        [Fact]
        public void ChatHistoryAndReading()
        {
            users.SendMessage(bob, ana, "Hola");
            // Empty text is rejected with an Excepcion whose message mentions it is empty, and
            // nothing is stored, as the single message below shows.
            Assert.Contains("vacío", Assert.Throws<Excepcion>(() => users.SendMessage(bob, ana, "")).Message);
            Message sent = users.GetChatMessages(ana, bob, null).Single();
            Assert.Equal("Hola", sent.Text);
            Assert.False(sent.IsViewed);
            // The chat reads the same whichever user is passed first.
            Assert.Single(users.GetChatMessages(bob, ana, null));
            // Passing the last known message returns only newer ones, here none.
            Assert.Empty(users.GetChatMessages(bob, ana, sent));
            Assert.Single(users.GetHistorialMessages(ana, bob));

            users.ReadChatMessages(ana, bob, null);
            Assert.True(users.GetHistorialMessages(ana, bob).Single().IsViewed);
        }

        [Fact]
        public void ForumMessagesAreListedUntilDeleted()
        {
            users.SendMessage(new Message { Sender = "bob", Receiver = "ana", Text = "Aviso", Send_date = DateTime.Now, State = (short)MessageState.ForumMessage });
            users.SendMessage(bob, ana, "Privado");
            // Only the forum message is listed; the private one stays out.
            Message forum = users.GetForumMessages(ana).Single();
            Assert.Equal("Aviso", forum.Text);
            Assert.True(users.GetHistorialMessages(ana, bob).Single(m => m.Text == "Aviso").IsViewed);
            users.DeleteForumMessages(ana);
            // Deleting clears ana's forum list, while bob, the sender, still has the message in
            // his.
            Assert.Empty(users.GetForumMessages(ana));
            Assert.Single(users.GetForumMessages(bob));
        }

        [Fact]
        public void ChatUsersAreTheConnectedOnesAllowed()
        {
            NewUser("adm", UserType.Admin);
            NewUser("adm2", UserType.Admin);
            NewUser("cli", UserType.Client);
            foreach (string id in new[] { "bob", "adm", "cli" })
                Connect(id, true);
            // Without the flag, ana sees only the connected admin and supervisor: the connected
            // client and the disconnected adm2 are left out. With the flag, adm2 appears too, but
            // the client still doesn't.
            Assert.Equal(new[] { "adm", "bob" }, users.GetChatUsers(ana, false).Select(u => u.Iduser).OrderBy(s => s));
            Assert.Equal(new[] { "adm", "adm2", "bob" }, users.GetChatUsers(ana, true).Select(u => u.Iduser).OrderBy(s => s));
            // An admin asking sees only the other connected admin, not bob.
            Assert.Equal(new[] { "adm" }, users.GetChatUsers(users.GetUser("adm2"), false).Select(u => u.Iduser));
            Assert.True(users.IsConnected("bob"));
            Assert.False(users.IsConnected("ana"));
        }

        [Fact]
        public void PollingRaisesNotificationAndMessageEvents()
        {
            List<Notification> notifications = null;
            List<Message> messages = null, chat = null;
            int cleared = 0, reset = 0;
            notif.OnNotification += (s, e) => notifications = e.Notifications;
            notif.OnClearNotifs += (s, e) => cleared++;
            notif.OnMessageNotification += (s, e) => messages = e.Messages;
            notif.OnChatMessage += (s, e) => chat = e.Messages;
            notif.OnReset += (s, e) => reset++;

            notif.AddNotification("ana", NotificationType.Other, "Aviso");
            users.SendMessage(bob, ana, "Hola");
            // bob is flagged connected but his signal is two hours old, so no chat event fires at
            // first.
            new UserDAO().ExecuteQuery("UPDATE user SET connected=1, connectionSignal=NOW() - INTERVAL 2 HOUR WHERE iduser='bob'");
            // After Init for ana, events for the existing notification and the unread message
            // arrive in the background, so WaitFor gives them time.
            notif.Init("ana", 100);
            WaitFor(() => notifications != null && messages != null);
            Assert.Equal("Aviso", notifications.Single().Message);
            Assert.Equal(DateTime.Today, notifications.Single().Notifdate.Date);
            Assert.Equal("Hola", messages.Single().Text);
            Assert.Null(chat);
            Assert.Single(notif.GetNewNotifications());
            Assert.Single(notif.GetNewMessages());
            Assert.Single(notif.GetNewMessages(false));

            // Refreshing bob's signal lets the chat event fire with his message.
            Connect("bob", true);
            WaitFor(() => chat != null);
            Assert.Equal("Hola", chat.Single().Text);

            notif.ViewNotifications("ana");
            WaitFor(() => cleared > 0);
            // Viewing notifications raises the clear event exactly once and leaves none new;
            // Dispose then raises the reset event once.
            Assert.Equal(1, cleared);
            Assert.Empty(notif.GetNewNotifications());
            notif.Dispose();
            Assert.Equal(1, reset);
        }

        [Fact]
        public void NotifyUsersAdminsAndClients()
        {
            NewUser("adm", UserType.Admin);
            NewUser("adm2", UserType.Admin);
            NewUser("cli", UserType.Client);
            // bob, a supervisor by type, receives the admin notice once a row for him is in the
            // admin table.
            new UserDAO().ExecuteQuery("INSERT INTO admin VALUES ('bob')");
            notif.NotifyToAdmins(new Notification { Message = "A todos", Notifdate = DateTime.Now });
            Assert.Equal(new[] { "adm", "adm2", "bob" }, new NotificationDAO().List().Select(n => n.User_iduser).OrderBy(s => s));

            int contrib = new ClientDAO().Insert(new Client { Name = "Acme", Contador = "cli" }).Idclient;
            // Notifying a client stores the notice for the client's Contador user and returns that
            // user's id.
            Assert.Equal("cli", notif.NotifyToClient(contrib, new Notification { Message = "Listo" }));
            notif.NotifyToUser(ana, "Hola");
            notif.Notify(new Notification { User_iduser = "ana", Message = "Otra" });
            // Init picks up the two notices addressed to ana; viewing one of them leaves one new.
            notif.Init("ana", 60000);
            List<Notification> anas = notif.GetNewNotifications();
            Assert.Equal(2, anas.Count);
            notif.ViewNotification(anas[0]);
            Assert.Single(notif.GetNewNotifications());
            notif.Dispose();
            Assert.Equal("Listo", new NotificationDAO().Get("user_iduser='cli'").Message);
        }

        [Fact]
        public void MailsGoToTheRegisteredServer()
        {
            NewUser("adm", UserType.Admin);
            NewUser("adm2", UserType.Admin);
            string pickup = NewFolder("mail");
            MailService mail = Mail(pickup);
            // Feedback is stored as written but HTML-escaped in the mails, with one notification
            // and one mail per admin.
            users.SendFeedback(Login("ana"), "Falla <b>grave</b>", mail);
            // Line breaks in the text become br tags in the mail body.
            notif.MailToUser("bob", new MailNotification("Para Bob", "Hola\nBob"), mail);
            mail.Send(mail.Create().Subject("Directo").Body("x").To(new[] { "ana@example.com" }).Mail);
            // The pickup folder is read only after the service stops.
            mail.Stop();

            Assert.Equal("Falla <b>grave</b>", new UserFeedbackDAO().List().Single().Message);
            Assert.Equal(2, new NotificationDAO().List("type=" + (short)NotificationType.Feedback).Count);
            string[] mails = Directory.GetFiles(pickup).Select(File.ReadAllText).ToArray();
            // Two feedback mails, the one to bob and the direct one make four.
            Assert.Equal(4, mails.Length);
            string[] feedback = mails.Where(m => m.Contains("Subject: Nuevo feedback")).ToArray();
            Assert.Equal(2, feedback.Length);
            Assert.All(feedback, m => Assert.Contains("Falla &lt;b&gt;grave&lt;/b&gt;", m));
            Assert.Contains(mails, m => m.Contains("Subject: Para Bob") && m.Contains("bob@example.com") && m.Contains("Hola<br/>Bob"));
            Assert.Contains(mails, m => m.Contains("Subject: Directo") && m.Contains("From: privotor@example.com"));
        }
    }
}
