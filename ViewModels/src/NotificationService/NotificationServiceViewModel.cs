/*
 * Turns notification streams into toast view models shown through Slices. The constructor merges
 * the show streams and the hide streams of every INotificationSource and subscribes on the UI
 * dispatcher. Shows for actionable contacts add a slice, and hides remove slices by Id, both
 * compared ignoring case. Each slice gets its own contact view model built from a factory
 * delegate.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using Contracts.Call_Manager.Interfaces;
using Contracts.ContactNotification;
using Contracts.ViewModel;
using Contracts.ViewModel.ActiveRegion;
using Reactive.Bindings.Extensions;
using Utilities.Windows;
using ViewModels.MainWindow.Contact;

namespace ViewModels.NotificationService
{
    public class NotificationServiceViewModel : INotificationService
    {
        private readonly ContactViewModel.ContactViewModelFactory m_contactViewModelFactory;
        private readonly ContactNotificationViewModel.ContactNotificationViewModelFactory m_contactNotificationViewModelFactory;

        public IEnumerable<INotificationViewModel> Slices
        {
            get { return m_slices; }
        }

        private readonly ObservableBag<INotificationViewModel> m_slices = new ObservableBag<INotificationViewModel>();
        private readonly IObservable<INotificationItem> m_showNotificationObservable;
        private readonly IObservable<INotificationItem> m_hideNotificationObservable;

        public NotificationServiceViewModel(
            IEnumerable<INotificationSource> notificationSources,
            ContactViewModel.ContactViewModelFactory contactViewModelFactory,
            ContactNotificationViewModel.ContactNotificationViewModelFactory contactNotificationViewModelFactory)
        {
            m_contactViewModelFactory = contactViewModelFactory;
            m_contactNotificationViewModelFactory = contactNotificationViewModelFactory;
            
            // The first source's stream seeds each field, and later sources are merged in. With no
            // sources both fields stay null, and the null-conditional calls below skip
            // subscribing, so nothing is ever shown.
            foreach (var src in notificationSources)
            {
                if (m_showNotificationObservable == null)
                {
                    m_showNotificationObservable = src.ShowNotification;
                }
                else
                {
                    m_showNotificationObservable = m_showNotificationObservable.Merge(src.ShowNotification);
                }
                if (m_hideNotificationObservable == null)
                {
                    m_hideNotificationObservable = src.HideNotification;
                }
                else
                {
                    m_hideNotificationObservable = m_hideNotificationObservable.Merge(src.HideNotification);
                }
            }

            // Only items whose payload is an IUIActionableContact reach AddToasterSlice. Both
            // handlers run on the UI dispatcher, so m_slices is changed from one thread.
            m_showNotificationObservable?.ObserveOnUIDispatcher()
                .Where(n => n.Item is IUIActionableContact)
                .Subscribe(AddToasterSlice);
            
            m_hideNotificationObservable?.ObserveOnUIDispatcher()
                .Subscribe(RemoveToasterSlice);
        }

        private void AddToasterSlice(INotificationItem slice)
        {
            // Ids match ignoring case, so a show for "abc" while "ABC" is displayed is ignored,
            // and at most one slice exists per Id.
            INotificationViewModel existingNotification = m_slices.FirstOrDefault(s => string.Compare(s.Id, slice.Id, StringComparison.OrdinalIgnoreCase) == 0);
            
            if (existingNotification == null && slice?.Item != null && slice.Item is IUIActionableContact)
            {
                var actionableContact = (IUIActionableContact)slice.Item;
                // Each toast gets a fresh contact view model filled with the contact and its
                // action. That same ContactAction becomes the toast's make-call command, and the
                // item's CancelNotificationAction becomes its cancel command.
                IContactViewModel contact = m_contactViewModelFactory();
                contact.SetContact(actionableContact.Contact, actionableContact.ContactAction);
                m_slices.Add(m_contactNotificationViewModelFactory(contact, actionableContact.ContactAction, slice.CancelNotificationAction));
            }
        }

        private void RemoveToasterSlice(INotificationItem slice)
        {
            // Removes the slices whose Id matches ignoring case. A hide for an Id that is not
            // shown leaves the bag as it was.
            m_slices.RemoveWhere(s => (string.Compare(s.Id, slice.Id, StringComparison.OrdinalIgnoreCase) == 0), true);
        }
    }
}
