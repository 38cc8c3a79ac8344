/*
 * Tracks chosen contacts and pushes a show notification when one becomes callable and a hide
 * notification when it stops being callable or tracking is cancelled. The dictionary holds the
 * last known callable flag per contact ID and is the state shared between the public methods and
 * the change callback. The contact subscription is created lazily on the first EnableTracking and
 * afterwards only gains or loses IDs. Notifications are built through the injected factory and
 * published on two subjects, which callers see only as observables.
 */
using Contracts;
using Contracts.ContactNotification;
using Contracts.ExitApp;
using Contracts.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Contracts.Call_Manager.Interfaces;
using Contracts.Skype_Connector.Interfaces;

namespace ApplicationCore.ContactNotification
{
    public class ContactTrackingService : IContactTrackingService, INotificationSource
    {
        private readonly ISkypeClientConnector m_clientConnector;
        private readonly IContactFactory m_contactFactory;
        private readonly ILogger m_logger;
        private readonly Func<string, object, Action, INotificationItem> m_notificationItemFactory;
        
        /// <summary>
        /// Null until the first contact is tracked, then created once and reused.
        /// </summary>
        private ISkypeContactSubscription m_contactTracker;

        private readonly Subject<INotificationItem> m_hideNotificationSubject = new Subject<INotificationItem>();
        private readonly Subject<INotificationItem> m_showNotificationSubject = new Subject<INotificationItem>();
        /// <summary>
        /// Maps contact ID to the callable flag last seen; every read and write takes a lock on
        /// this dictionary.
        /// </summary>
        private readonly Dictionary<string, bool> m_trackedContacts = new Dictionary<string, bool>();

        public ContactTrackingService(ISkypeClientConnector clientConnector, IContactFactory contactFactory,
                                      Func<string, object, Action, INotificationItem> notificationItemFactory, ILogger logger)
        {
            m_clientConnector = clientConnector;
            m_contactFactory = contactFactory;
            m_notificationItemFactory = notificationItemFactory;
            m_logger = logger;

            ShowNotification = m_showNotificationSubject.AsObservable();
            HideNotification = m_hideNotificationSubject.AsObservable();

        }

        public void EnableTracking(ISkypeContact contact)
        {
            if (contact == null)
            {
                return;
            }

            lock (m_trackedContacts)
            {
                // The current flag becomes the baseline, so a contact that is already callable
                // when tracking starts raises nothing until it goes uncallable and back.
                m_trackedContacts[contact.Id] = contact.IsCallable;
            }
            AddContact(contact.Id);
            m_logger.TraceStructured("NotifyMe tracking has been enabled for contact {TrackedContact}", contact.Id);
        }

        public bool IsTracked(ISkypeContact contact)
        {
            if (contact == null)
            {
                return false;
            }

            lock (m_trackedContacts)
            {
                return m_trackedContacts.ContainsKey(contact.Id);
            }
        }

        public void CancelTracking(string contactId)
        {
            if (string.IsNullOrEmpty(contactId))
            {
                return;
            }

            lock (m_trackedContacts)
            {
                m_trackedContacts.Remove(contactId);
            }
            RemoveContact(contactId);
            // The hide item carries only the ID, with null content and a null cancel action.
            m_hideNotificationSubject.OnNext(m_notificationItemFactory(contactId, null, null));
            m_logger.TraceStructured("NotifyMe tracking has been cancelled for contact {TrackedContact}", contactId);
        }

        public IObservable<INotificationItem> ShowNotification { get; }
        public IObservable<INotificationItem> HideNotification { get; }

        private void AddContact(string contactId)
        {
            if (m_contactTracker == null)
            {
                // Subscribes with an empty initial list; contacts are then added one at a time.
                m_contactTracker = m_clientConnector.CreateSubscriptionToContacts(Enumerable.Empty<string>(), HandleContactChanged);
            }
            m_contactTracker?.AddContact(contactId);
        }

        private void HandleContactChanged(ISkypeContact contact)
        {
            lock (m_trackedContacts)
            {
                // IsTracked locks the same dictionary again, which is allowed because C# locks are
                // reentrant for the owning thread.
                if (!IsTracked(contact))
                {
                    return;
                }

                // Only a change in the callable flag goes on; repeated updates with the same flag
                // are ignored.
                if (m_trackedContacts[contact.Id] == contact.IsCallable)
                {
                    return;
                }
                m_trackedContacts[contact.Id] = contact.IsCallable;
            }


            // Everything from here runs outside the lock, so the factories and subscribers are not
            // called while it is held.
            var searchContact = m_contactFactory.CreateSearchContact(contact);

            var actionableContact = m_contactFactory.CreateActionableContact(searchContact, () =>
            {
                // Tracking is cancelled before dialling, which also publishes the hide
                // notification for this contact.
                CancelTracking(contact.Id);

                m_clientConnector.MakeAudioVideoCall(contact.DefaultEndpoint.Uri);
            });

            var notificationItem = m_notificationItemFactory(contact.Id, actionableContact, () =>
            {
                CancelTracking(contact.Id);
            });

            if (contact.IsCallable)
            {
                m_showNotificationSubject.OnNext(notificationItem);
            }
            else
            {
                m_hideNotificationSubject.OnNext(notificationItem);
            }
        }

        private void RemoveContact(string contactId)
        {
            m_contactTracker?.RemoveContact(contactId);
        }
    }
}
