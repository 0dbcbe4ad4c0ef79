/*
 * Declares the notification contract. Events tell subscribers about new messages, chat messages
 * and notifications, and signal clears and resets. The methods fetch unseen items, mark them
 * viewed and push notifications to single users, admins or clients. Init takes a user id and an
 * integer interval. Every mail-based method takes an IMailService from its caller instead of
 * keeping one.
 */
using System;
using System.Collections.Generic;

using Privotor.Entities;
using Privotor.Entities.Enums;
using Privotor.Services;
using Privotor.Services.Events;

namespace Privotor.Services
{
    public interface INotificationService
    {
        event EventHandler<MessageNotificationEventArgs> OnMessageNotification;
        event EventHandler<MessageNotificationEventArgs> OnChatMessage;
        event EventHandler<NotificationEventArgs> OnNotification;
        event EventHandler OnClearMessageNotifs;
        event EventHandler OnClearNotifs;
        event EventHandler OnReset;

        void Init(String userId, int interval);
        void ViewNotification(Notification n);
        void AddNotification(String userId, NotificationType type, String message);
        void Dispose();

        List<Notification> GetNewNotifications();
        List<Message> GetNewMessages();
        List<Message> GetNewMessages(bool connecteds);
        void ViewNotifications(String userId);
        void NotifyToUser(User colab, String message);
        void NotifyToUser(String userId, Notification notif);
        void MailToUser(String userId, Notification notif, IMailService mailSv);
        void Notify(Notification notif);
        void NotifyToAdmins(Notification notif);
        void NotifyToAdmins(Notification notif, IMailService mailSv);
        void MailToAdmins(Notification notif, IMailService mailSv);
        void SendAsMail(IMailService mailSv, string email, Notification notif);
        /// <summary>
        /// Unlike the other Notify methods, this one returns a String for the client target.
        /// </summary>
        String NotifyToClient(int clientId, Notification notif);
    }
}
