/*
 * Immutable carrier for the notification streams: a contact ID, a display object and a cancel
 * action; the last two are null on the hide item sent by CancelTracking.
 */
using System;
using Contracts.ContactNotification;

namespace ApplicationCore.ContactNotification
{
    public class NotificationItem : INotificationItem
    {
        public NotificationItem(string id, object item, Action cancelNotificationAction)
        {
            Id = id;
            Item = item;
            CancelNotificationAction = cancelNotificationAction;
        }

        public string Id { get; }
        public object Item { get; }
        public Action CancelNotificationAction { get; }
    }
}
