using System;
using System.Collections.Generic;
using System.Linq;
using Contracts;
using Contracts.Skype_Connector.Interfaces;
using Microsoft.Lync.Model;

namespace SkypeClient.Connector.Contacts
{
    /// <summary>
    /// Wraps up a subscription management. Receives notifications for updates on contact information.
    /// </summary>
    internal class SkypeContactSubscription : ISkypeContactSubscription
    {
        /// <summary>
        /// m_subscription is never reassigned and doubles as the lock guarding
        /// m_contactSubscriptions and every call on the SDK subscription.
        /// </summary>
        private readonly Action<ISkypeContact>                   m_contactInformationChanged;
        private readonly ContactManager                          m_contactManager;
        /// <summary>
        /// Keyed by Contact.Uri, so a contact is held and its change handler attached at most once
        /// however many times it is added.
        /// </summary>
        private readonly IDictionary<string, Contact>            m_contactSubscriptions;
        private readonly ILogger                                 m_logger;
        private readonly ContactSubscription                     m_subscription;
        private          bool                                    m_disposed;

        /// <summary>
        /// Initializes a new instance of the <see cref="SkypeContactSubscription"/> class.
        /// </summary>
        /// <param name="contactManager">The Skype client contact manager.</param>
        /// <param name="contacts">The contacts to subscribe for.</param>
        /// <param name="contactInformationChanged">Contact information changed callback.</param>
        /// <param name="logger">The ILogger.</param>
        public SkypeContactSubscription(ContactManager contactManager, IEnumerable<Contact> contacts, Action<ISkypeContact> contactInformationChanged, ILogger logger)
        {
            m_contactManager           = contactManager;
            m_contactInformationChanged = contactInformationChanged;
            m_logger                   = logger;
            m_disposed = false;
            m_subscription = contactManager.CreateSubscription();
            // The lock only needs a non-null m_subscription, which is why CreateSubscription runs
            // first.
            lock (m_subscription)
            {
                m_contactSubscriptions = new Dictionary<string, Contact>();
            }
            AddContacts(contacts);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SkypeContactSubscription"/> class.
        /// </summary>
        /// <param name="contactManager">The Skype client contact manager.</param>
        /// <param name="contactUris">The list of contact Uri to subscribe for.</param>
        /// <param name="contactInformationChanged">Contact information changed callback.</param>
        /// <param name="logger">The ILogger.</param>
        public SkypeContactSubscription(ContactManager contactManager, IEnumerable<string> contactUris, Action<ISkypeContact> contactInformationChanged, ILogger logger)
        {
            m_contactManager           = contactManager;
            m_contactInformationChanged = contactInformationChanged;
            m_logger                   = logger;
            m_disposed = false;
            m_subscription = contactManager.CreateSubscription();
            lock (m_subscription)
            {
                m_contactSubscriptions = new Dictionary<string, Contact>();
            }
            AddContacts(contactUris);
        }

        /// <summary>
        /// Gets the subscribed contacts.
        /// </summary>
        /// <value>
        /// The contacts.
        /// </value>
        public IEnumerable<ISkypeContact> Contacts
        {
            get
            {
                lock (m_subscription)
                {
                    // The list is materialised inside the lock so callers get a snapshot and never
                    // enumerate the dictionary while another thread changes it.
                    return m_contactSubscriptions.Values.Select(c => new SkypeContact(c)).ToList();
                }
            }
        }

        /// <summary>
        /// Returns the contact with a spefic Id.
        /// </summary>
        /// <param name="contactId">The contact uri.</param>
        /// <returns>
        /// The interested contact in case it was found; otherwise <see langword="null"/>.
        /// </returns>
        public ISkypeContact GetContact(string contactId)
        {
            Contact contact;
            lock (m_subscription)
            {
                // A null contactId makes TryGetValue throw ArgumentNullException rather than
                // return null.
                if (!m_contactSubscriptions.TryGetValue(contactId, out contact))
                {
                    return null;
                }
            }
            // The wrapper is built outside the lock; it only holds the Contact reference.
            return new SkypeContact(contact);
        }

        /// <summary>
        /// Releases all resource used by this <see cref="SkypeContactSubscription"/> object.
        /// Call Dispose when you are finished using the <see cref="SkypeContactSubscription"/>. The <see cref="Dispose"/> 
        /// method leaves the <see cref="SkypeContactSubscription"/> in an unusable state. After calling <see cref="Dispose"/>, 
        /// you must release all references to the <see cref="SkypeContactSubscription"/> so the garbage collector can 
        /// reclaim the memory that the <see cref="SkypeContactSubscription"/> was occupying.
        /// </summary>
        public void Dispose()
        {
            // The flag is checked and set outside the lock, so two threads disposing at once can
            // both get past it; the lock then runs the teardown one at a time.
            if (m_disposed) { return; }
            m_disposed = true;
            lock (m_subscription)
            {
                m_logger.Trace("Disposing of contact subscription:<{0}>", m_contactSubscriptions.Count);
                // Unsubscribe failures are logged and swallowed so the handlers are still detached
                // and the dictionary cleared.
                try
                {
                    m_subscription.Unsubscribe();
                }
                catch (Exception exc)
                {
                    m_logger.Error(exc, "Caught exception while Unsubscribing from contact");
                }
                foreach (var contact in m_contactSubscriptions.Values)
                {
                    // Handlers are detached before clearing; otherwise the SDK contacts would keep
                    // calling back into a disposed object.
                    contact.ContactInformationChanged -= ContactInformationChanged;
                }
                m_contactSubscriptions.Clear();
            }
        }

        /// <summary>
        /// Add a subscription to a list of contact. Will subscribe to available terminal information.
        /// </summary>
        /// <param name="contactIds">The Skype contact uris.</param>
        public void AddContacts(IEnumerable<string> contactIds)
        {
            var contacts = new List<Contact>();
            // URIs that resolve to null or make GetContactByUri throw are skipped without logging,
            // so a bad URI drops out silently and the rest are still added.
            foreach (var contactId in contactIds)
            {
                Contact contact;
                try
                {
                    contact = m_contactManager.GetContactByUri(contactId);
                    if (contact == null)
                    {
                        continue;
                    }
                }
                catch (Exception)
                {
                    continue;
                }

                contacts.Add(contact);
            }
            AddContacts(contacts);
        }

        /// <summary>
        /// Add a subscription to a contact. Subscribes to available terminal information.
        /// </summary>
        /// <param name="contactId">The Skype contact uri.</param>
        public void AddContact(string contactId)
        {
            AddContacts(new[] { contactId });
        }

        /// <summary>
        /// Remove contacts from the active subscription list.
        /// </summary>
        /// <param name="contactIds">The Skype contact uris.</param>
        public void RemoveContacts(IEnumerable<string> contactIds)
        {
            // Unresolvable URIs are skipped silently, the same as in AddContacts.
            var contacts = new List<Contact>();
            foreach (var contactId in contactIds)
            {
                Contact contact;
                try
                {
                    contact = m_contactManager.GetContactByUri(contactId);
                    if (contact == null)
                    {
                        continue;
                    }
                }
                catch (Exception)
                {
                    continue;
                }

                contacts.Add(contact);
            }
            RemoveContacts(contacts);
        }

        /// <summary>
        /// Remove a contact from the active subscription list.
        /// </summary>
        /// <param name="contactId">The Skype contact uri.</param>
        public void RemoveContact(string contactId)
        {
            RemoveContacts(new[] { contactId });
        }

        /// <summary>
        /// Add a collection of contacts to a subscription.
        /// </summary>
        /// <param name="contacts">The Skype contacts.</param>
        private void AddContacts(IEnumerable<Contact> contacts)
        {
            // Avoids a second enumeration when the caller already passed an array; an empty input
            // returns early and leaves the live subscription untouched.
            var enumContacts = contacts as Contact[] ?? contacts.ToArray();
            if (!enumContacts.Any())
            {
                return;
            }

            // Save in list of subscribed contacts
            foreach (var contact in enumContacts)
            {
                // First create a subscription to the contact information
                lock (m_subscription)
                {
                    // Duplicates are ignored so ContactInformationChanged is never attached twice
                    // to the same contact, which would fire the callback twice.
                    if (!m_contactSubscriptions.ContainsKey(contact.Uri))
                    {
                        m_contactSubscriptions[contact.Uri] = contact;
                        contact.ContactInformationChanged += ContactInformationChanged;
                    }
                }
            }

            // Reset the subscription to include the new contacts.
            lock (m_subscription)
            {
                // The SDK subscription is rebuilt from the whole dictionary rather than only the
                // new contacts: unsubscribe, re-add all, subscribe again. For example, with 3 held
                // and 2 added, all 5 are re-added. This runs even when every input was a
                // duplicate.
                m_subscription.Unsubscribe();
                m_subscription.AddContacts(m_contactSubscriptions.Values);
                var contactInformationTypes = SkypeContact.GetContactInformationTypes();
                // Low refresh rate over the card fields listed by
                // SkypeContact.GetContactInformationTypes; a property read outside that list may
                // not be kept current.
                m_subscription.Subscribe(ContactSubscriptionRefreshRate.Low, contactInformationTypes);
            }
        }

        /// <summary>
        /// Runs on an SDK event thread. The callback is invoked outside the lock, so a handler that
        /// calls back into this object cannot deadlock on it.
        /// </summary>
        private void ContactInformationChanged(object sender, ContactInformationChangedEventArgs e)
        {
            var contact = (Contact)sender;

            // Inform subscribers of the change
            lock (m_subscription)
            {
                // An indexer assignment, not Add, so an event that arrives after RemoveContacts
                // has taken the contact out puts it back in the dictionary.
                m_contactSubscriptions[contact.Uri] = contact;  // Replace the contact to be the latest copy
            }
            m_contactInformationChanged(new SkypeContact(contact));
        }

        /// <summary>
        /// Remove a collection of contacts from a subscription.
        /// </summary>
        /// <param name="contacts">The Skype contacts.</param>
        private void RemoveContacts(IEnumerable<Contact> contacts)
        {
            var enumContacts = contacts as Contact[] ?? contacts.ToArray();
            if (!enumContacts.Any())
            {
                return;
            }

            // Remove from the list of subscribed list
            foreach (var contact in enumContacts)
            {
                lock (m_subscription)
                {
                    Contact candidate;
                    // Looks up by Uri and unhooks the stored instance, which can be a different
                    // object from the one GetContactByUri just returned.
                    if (m_contactSubscriptions.TryGetValue(contact.Uri, out candidate))
                    {
                        m_contactSubscriptions.Remove(candidate.Uri);
                        candidate.ContactInformationChanged -= ContactInformationChanged;
                    }
                }
            }

            // Reset the subscription to include the remaining subscribed contacts.
            lock (m_subscription)
            {
                // Rebuilt from the remaining contacts; if none remain, Subscribe is called with an
                // empty contact set.
                m_subscription.Unsubscribe();
                m_subscription.AddContacts(m_contactSubscriptions.Values);
                var contactInformationTypes = SkypeContact.GetContactInformationTypes();
                m_subscription.Subscribe(ContactSubscriptionRefreshRate.Low, contactInformationTypes);
            }
        }
    }
}
