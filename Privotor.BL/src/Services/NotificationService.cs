/*
 * Polls the store for one user's unviewed notifications and new messages, raises events with what
 * it finds, and also writes notifications and sends them as mail. Init stores the user id, runs
 * one poll at once, then hooks the timer. Each tick calls StartThread, which launches a single
 * worker thread if none is running and restarts the one-shot timer. The worker runs three separate
 * queries: notifications, messages from senders not currently connected, and chat messages from
 * connected senders. When it finishes, it clears its own reference under the lock. Dispose stops
 * the timer and raises OnReset, and the remaining methods insert, mark or list notifications and
 * mail admins or users through an IMailService.
 */
using System;
using System.Collections.Generic;
using Privotor.Services;
using Privotor.Entities;
using System.Timers;
using Privotor.Data;
using Privotor.Data.DAO;
using PhantomDb.Entidades;
using Common.Helpers;
using Privotor.Services.Events;
using System.Threading;
using Privotor.BL.Modules;
using System.Text;
using Privotor.Entities.Enums;
using Privotor.Entities.Classes;
using Timer = System.Timers.Timer;

namespace Privotor.BL.Services
{
    public class NotificationService : INotificationService
    {
        /// <summary>
        /// Guards threadWorker so StartThread and a finishing worker do not both act on the same
        /// reference at once.
        /// </summary>
        object locker = new object();
        private string userId;
        private Timer timer;
        public event EventHandler<MessageNotificationEventArgs> OnMessageNotification;
        public event EventHandler<MessageNotificationEventArgs> OnChatMessage;
        public event EventHandler<NotificationEventArgs> OnNotification;
        public event EventHandler OnClearMessageNotifs;
        public event EventHandler OnClearNotifs;
        public event EventHandler OnReset;
        private Thread threadWorker;
        /// <summary>
        /// clearNotif and clearMsg are set once the matching clear event has fired and reset when
        /// items arrive again, so a run of empty polls raises OnClearNotifs or OnClearMessageNotifs
        /// once, not on every tick.
        /// </summary>
        private bool clearMsg;
        private bool clearNotif;

        public void Init(string userId, int interval)
        {
            this.userId = userId;

            // Only the first Init creates the timer; later calls just switch userId, and the
            // interval they pass is ignored.
            if (timer == null)
            {
                timer = new Timer();
                // With AutoReset off the timer fires once per Start; StartThread calls Start again
                // after each tick, so ticks are spaced by the interval.
                timer.AutoReset = false;
                timer.Interval = interval;

                // Calling the handler directly launches the first poll now and, through
                // StartThread, also starts the timer, so the first real tick comes one interval
                // later.
                timer_Elapsed(this, null);
                timer.Elapsed += new ElapsedEventHandler(timer_Elapsed);
            }
        }

        public void Dispose()
        {
            if (timer != null)
            {
                timer.Stop();
                timer.Dispose();
                timer = null;
            }

            // Raised on every Dispose, even when no timer existed, so listeners can reset their
            // state.
            if(OnReset != null)
            {
                OnReset.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// If the previous worker is still running, this tick starts no new one; the timer is
        /// restarted either way, so polling continues.
        /// </summary>
        private void StartThread(object param)
        {
            lock (locker)
            {
                if (threadWorker == null)
                {
                    threadWorker = new Thread(ThreadWork);
                    threadWorker.Start(param);
                }
            }

            timer.Start();
        }

        private void ThreadWork(object param)
        {
            // param is the one-element array built in timer_Elapsed; its item is the timer or the
            // service itself for the first direct call.
            object[] p = (object[])param;
            object sender = p[0]; 

            // Each of the three queries has its own try, so a failure in one is logged and the
            // others still run.
            try
            {
                List<Notification> notifications = GetNotifications(userId);
                // Items found while OnNotification has no subscriber fall to the else branch and
                // are handled as an empty result.
                if (notifications != null && notifications.Count > 0 &&
                    OnNotification != null)
                {
                    OnNotification.Invoke(sender, new NotificationEventArgs(notifications));
                    clearNotif = false;
                }
                else 
                    if(!clearNotif)
                {
                    clearNotif = true;
                    if (OnClearNotifs != null)
                    {
                        OnClearNotifs.Invoke(this, EventArgs.Empty);
                    }
                }
            }
            catch (Exception ex)
            {
                LLog.Instance.Error("Error al intentar obtener las notificaciones.", ex);
            }

            try
            {
                // false keeps only messages whose sender is outside the connected-users subquery.
                List<Message> messages = GetMessages(userId, false);
                if (messages != null && messages.Count > 0 &&
                    OnMessageNotification != null)
                {
                    OnMessageNotification.Invoke(this, new MessageNotificationEventArgs(messages));
                    clearMsg = false;
                }
                else
                    if(!clearMsg)
                {
                    clearMsg = true;
                    if (OnClearMessageNotifs != null)
                    {
                        OnClearMessageNotifs.Invoke(this, EventArgs.Empty);
                    }
                }
            }
            catch (Exception ex)
            {
                LLog.Instance.Error("Error al intentar obtener los mensajes.", ex);
            }

            try
            {
                // true keeps messages from connected senders; this channel has no clear event, so
                // an empty result raises nothing.
                List<Message> messages = GetMessages(userId, true);
                if (messages != null && messages.Count > 0 &&
                    OnChatMessage != null)
                {
                    OnChatMessage.Invoke(this, new MessageNotificationEventArgs(messages));
                }
            }
            catch (Exception ex)
            {
                LLog.Instance.Error("Error al intentar obtener los mensajes del chat.", ex);
            }

            // Clearing the reference under the lock lets the next StartThread launch a fresh
            // worker.
            lock (locker)
            {
                threadWorker = null;
            }
        }

        void timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            StartThread(new object[]{ sender });
        }

        private static string EscapeSql(string value)
        {
            // Doubles each single quote so the value stays inside the quoted literal that the
            // queries build; null is returned as null.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Builds a WHERE clause for messages to userId in the Sent or Received state. With
        /// connecteds null, no sender filter is added. With true, the sender must be in the
        /// QueryHelper.UsersConnected(10, 60) subquery, and with false that same clause is wrapped
        /// in NOT (...), giving for example "Receiver='u' AND State IN (a,b) AND NOT (Sender IN
        /// (SELECT ...))".
        /// </summary>
        private List<Message> GetMessages(string userId, bool? connecteds)
        {
            MessageDAO dao = new MessageDAO();

            StringBuilder query = new StringBuilder();
            query.AppendFormat("{0}='{1}' AND {2} IN ({3})",
                Message.T.Receiver, EscapeSql(userId),
                Message.T.State, string.Join(",", new string[]{
                    ((short)Common.Enums.MessageState.Sent).ToString(),
                    ((short)Common.Enums.MessageState.Received).ToString()
                }));

            if(connecteds.HasValue)
            {
                query.Append(" AND ");

                if(!connecteds.Value) query.Append("NOT (");

                query.AppendFormat("{0} IN (SELECT {1} FROM {2} WHERE {3})",
                    Message.T.Sender, User.T.Iduser, User.T._Name,
                    QueryHelper.UsersConnected(10, 60));

                if (!connecteds.Value) query.Append(")");
            }

            return dao.List(query.ToString());
        }

        private List<Notification> GetNotifications(string userId)
        {
            // LIMIT 100 is appended to the where text, so at most 100 unviewed rows come back, and
            // no order is requested.
            string where = Notification.T.User_iduser + "='" + EscapeSql(userId) + "' AND " +
                Notification.T.Viewed + "=0 LIMIT 100";

            NotificationDAO dao = new NotificationDAO();
            return dao.List(where);
        }

        public void ViewNotification(Notification n)
        {
            NotificationDAO dao = new NotificationDAO();
            n.Viewed = 1;
            // Only the Viewed column is written; any other changes on n are not saved by this
            // call.
            dao.Update(n, new EditValue(Notification.T.Viewed));
        }

        public void AddNotification(string userId, NotificationType type, string message)
        {
            NotificationDAO dao = new NotificationDAO();
            dao.Insert(new Notification()
            {
                Type = (short)type,
                Message = message,
                Notifdate = DateTime.Now,
                Other = "",
                Viewed = 0,
                User_iduser = userId
            });
        }

        public List<Message> GetNewMessages()
        {
            return GetMessages(userId, null);
        }
        public List<Message> GetNewMessages(bool connecteds)
        {
            return GetMessages(userId, connecteds);
        }

        public List<Notification> GetNewNotifications()
        {
            NotificationDAO dao = new NotificationDAO();
            // Unlike the polling query, this has no limit and returns every unviewed row, newest
            // date first, with the id breaking ties.
            return dao.List(Notification.T.User_iduser + "='" + EscapeSql(userId) + "' AND "
                + Notification.T.Viewed + "=0 ORDER BY " +
                Notification.T.Notifdate + " DESC, " + Notification.T.Idnotification);
        }

        private List<User> ListAdminIds()
        {
            return ListAdminIds(true);
        }

        private List<User> ListAdminIds(bool notDeleted)
        {
            string key = "ListAdminIds-" + notDeleted;

            // The delegate passed to CacheModule.Long.Get queries admins and adds the not-deleted
            // filter when notDeleted is true. The key carries the flag, for example
            // "ListAdminIds-True", so the two variants are kept under separate entries.
            return CacheModule.Long.Get<List<User>>(key, delegate {
                UserDAO dao = new UserDAO();

                string where = notDeleted ? 
                    string.Join(" AND ", new string[]{
                    QueryHelper.UserAdmin,
                    QueryHelper.UserNotDeleted}) :
                    QueryHelper.UserAdmin;

                return dao.List(where, User.T.Iduser);
            });
        }

        /// <summary>
        /// The same notif object is reused: its user id and Viewed are overwritten for each admin
        /// before the insert, so after the loop it holds the last admin's values. A failure for one
        /// admin (insert, address lookup or mail) is ignored, and the loop moves on.
        /// </summary>
        public void NotifyToAdmins(Notification notif, IMailService mailSv)
        {
            NotificationDAO dao = new NotificationDAO();

            List<User> admins = ListAdminIds();
            foreach (User admin in admins)
            {
                try
                {
                    notif.User_iduser = admin.Iduser;
                    notif.Viewed = 0;

                    dao.Insert(notif);

                    if (mailSv != null)
                    {
                        // Obtener mail

                        string email = CacheModule.Long.Get<string>(admin.Iduser + ".mail",
                            delegate
                            {
                                UserDAO dao2 = new UserDAO();
                                User user = dao2.Get(new User() { Iduser = admin.Iduser }, User.T.Mail);
                                return user.Mail;
                            });
                        
                        // Enviar mail

                        SendAsMail(mailSv, email, notif);
                    }
                }
                catch { }
            }
        }

        /// <summary>
        /// Mails every admin without storing a notification; a failure for one admin is ignored,
        /// and the rest still get the mail.
        /// </summary>
        public void MailToAdmins(Notification notif, IMailService mailSv)
        {
            List<User> admins = ListAdminIds();
            foreach (User admin in admins)
            {
                try
                {
                    // Obtener mail

                    string email = CacheModule.Long.Get<string>(admin.Iduser + ".mail",
                        delegate
                        {
                            UserDAO dao = new UserDAO();
                            User user = dao.Get(new User() { Iduser = admin.Iduser }, User.T.Mail);
                            return user.Mail;
                        });

                    // Enviar mail
                    SendAsMail(mailSv, email, notif);
                }
                catch { }
            }
        }

        public void NotifyToAdmins(Notification notif)
        {
            // Stores the notification for each admin but sends no mail, since the mail service
            // passed is null.
            NotifyToAdmins(notif, null);
        }

        public void ViewNotifications(string userId)
        {
            NotificationDAO dao = new NotificationDAO();
            dao.ViewNotifications(userId);
        }

        public void NotifyToUser(User colab, string text)
        {
            NotificationDAO dao = new NotificationDAO();
            dao.Insert(new Notification()
            {
                Message = text,
                Notifdate = DateTime.Now,
                Other = "",
                Type = (short)NotificationType.Message,
                User_iduser = colab.Iduser,
                Viewed = 0
            });
        }

        public void NotifyToUser(string userId, Notification notif)
        {
            NotificationDAO dao = new NotificationDAO();

            // Overwrites the recipient on the caller's object; Viewed and the other fields are
            // inserted as the caller set them.
            notif.User_iduser = userId;
            dao.Insert(notif);
        }

        public void MailToUser(string userId, Notification notif, IMailService mailSv)
        {
            // Buscar mail
            string email = CacheModule.Long.Get<string>(userId + ".mail",
                delegate
                {
                    UserDAO dao = new UserDAO();
                    User user = dao.Get(new User() { Iduser = userId }, User.T.Mail);
                    return user.Mail;
                });

            // Enviar mail
            SendAsMail(mailSv, email, notif);
        }

        public void Notify(Notification notif)
        {
            NotificationDAO dao = new NotificationDAO();
            dao.Insert(notif);
        }

        public void SendAsMail(IMailService mailSv, string email, Notification notif)
        {
            string subject = "Tiene una nueva notificación";
            
            // A MailNotification supplies its own Title as the subject; any other notification
            // uses the fixed subject.
            if (notif is MailNotification)
            {
                subject = (notif as MailNotification).Title;
            }

            mailSv
                .Send(mailSv.Create()
                    .Subject(subject)

                    .Body(string.Format("{0}<br/><br/><i>{1:dd-MM-yyyy} - {1:HH:mm:ss}</i>",
                        StringToHtml.Parse(notif.Message), 
                        notif.Notifdate))

                    .To(new string[] { email })
                    .Html()
                    .Mail);
        }

        public string NotifyToClient(int clientId, Notification notif)
        {
            ClientDAO dao = new ClientDAO();
            // Only the client's Contador is requested; that user id receives the notification and
            // is returned to the caller.
            Client client = dao.Get(new Client() { Idclient = clientId }, Client.T.Contador);

            NotifyToUser(client.Contador, notif);

            return client.Contador;
        }
    }
}
