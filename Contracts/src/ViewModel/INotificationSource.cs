/*
 * Two streams of notification items: one for items to show and one for items to hide.
 */
using Contracts.ContactNotification;
using System;

namespace Contracts.ViewModel
{
    public interface INotificationSource
    {
        IObservable<INotificationItem> ShowNotification { get; }
        IObservable<INotificationItem> HideNotification { get; }

    }
}
