using System;

namespace Contracts.ContactNotification
{
    /// <summary>
    /// A notification to show or hide. Item is what is shown, and may be null when the item only
    /// hides a notification.
    /// </summary>
    public interface INotificationItem
    {
        string Id { get; }
        object Item { get; }
        Action CancelNotificationAction { get; }
    }
}
