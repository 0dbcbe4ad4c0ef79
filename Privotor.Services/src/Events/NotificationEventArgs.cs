/*
 * Event argument types that hand a list of notifications, or a list of messages, to event
 * handlers. Each one stores the list it is given, and its property can only be set by its
 * constructor.
 */
using System;
using System.Collections.Generic;

using Privotor.Entities;

namespace Privotor.Services.Events
{
    public class NotificationEventArgs : EventArgs
    {
        public List<Notification> Notifications { get; private set; }

        public NotificationEventArgs(List<Notification> notifications)
        {
            // The reference is stored as given, so the sender and the handlers share the same List
            // instance.
            Notifications = notifications;
        }
    }

    public class MessageNotificationEventArgs : EventArgs
    {
        public List<Message> Messages { get; private set; }

        public MessageNotificationEventArgs(List<Message> messages)
        {
            Messages = messages;
        }
    }
}
