/*
 * Tracks one queue contact whose display name may not yet be known, along with the conversations
 * waiting for that name. A contact already typed as a routing group starts Resolved with its
 * display name. Any other contact starts Created and listens for ContactInformationChanged.
 * Subscribe stores a provisional name, records the conversation, schedules CheckStatus for 20
 * seconds later and subscribes the contact. Whichever comes first, an information change that
 * reports a routing group type or that timer, sets Resolved, unhooks the handler and hands the
 * name to every waiting conversation through the task sequencer.
 */
using System;
using System.Collections.Generic;
using Contracts;
using Contracts.Skype_Connector.Enums;
using Microsoft.Lync.Model;
using SkypeClient.Connector.Contacts;

namespace SkypeClient.Connector.Queue
{
    class QueueContact
    {
        private readonly ILogger m_logger;
        /// <summary>
        /// Runs both the delayed CheckStatus and the UpdateQueue calls to waiting conversations.
        /// </summary>
        private readonly ITaskSequencer m_taskSequencer;
        private readonly Contact m_contact;
        /// <summary>
        /// The Name getter falls back to the contact's display name only while this is null; the
        /// empty string set for an unresolved contact does not trigger that fallback.
        /// </summary>
        private string m_name;
        public QueueContactStatus Status { get; private set; }
        /// <summary>
        /// Conversations still waiting for the resolved name; every access locks the list itself,
        /// and UpdateConversations empties it.
        /// </summary>
        private readonly IList<SkypeConversation> m_conversations;

        public QueueContact(Contact contact, ITaskSequencer taskSequencer, ILogger logger)
        {
            m_contact = contact;
            m_taskSequencer = taskSequencer;
            m_logger = logger;

            m_conversations = new List<SkypeConversation>();

            // The contact's type is read once here and decides the starting state and whether
            // change events are watched at all.
            if ((ContactType)contact.GetContactInformation(ContactInformationType.ContactType) == ContactType.RoutingGroup)
            {
                m_name = (string)contact.GetContactInformation(ContactInformationType.DisplayName);
                Status = QueueContactStatus.Resolved;
            }
            else
            {
                m_name = string.Empty;
                Status = QueueContactStatus.Created;

                // To repair the scenario in which the queue name returned back by OCS Location Service is incorrect 
                m_contact.ContactInformationChanged += OnContactInformationChanged;
            }
        }

        /// <summary>
        /// An overload for a URI string, not an override of object.Equals; for example
        /// "sip:Sales@x" matches "SIP:sales@x" because case is ignored.
        /// </summary>
        public bool Equals(string uri)
        {
            return m_contact.Uri.Equals(uri, StringComparison.OrdinalIgnoreCase);
        }

        public string Name
        {
            get { return m_name ?? (m_contact.GetContactInformation(ContactInformationType.DisplayName) as string); }
            set { m_name = value; }
        }

        /// <summary>
        /// A null conversation is ignored, and a conversation already in the list is not added a
        /// second time.
        /// </summary>
        public void AddConversation(SkypeConversation conversation)
        {
            if (conversation == null)
                return;

            lock (m_conversations)
            {
                if (!m_conversations.Contains(conversation))
                {
                    m_conversations.Add(conversation);

                    m_logger.Trace(string.Format("[{0}]QueueContact-AddConversation for Queue:<{1}> Name:<{2}> [QueueContactStatus:<{3}>]", conversation.CallReference, m_contact.Uri, Name, Status));
                }
            }
        }

        /// <summary>
        /// The Name read inside each delegate is taken when the sequencer runs it. Each foreach
        /// pass has its own conv, so every delegate updates a different conversation. Clearing
        /// afterwards means a conversation is updated at most once per resolution.
        /// </summary>
        void UpdateConversations()
        {
            lock (m_conversations)
            {
                foreach (var conv in m_conversations)
                {
                    m_taskSequencer.Execute(delegate { conv.UpdateQueue(Name, m_contact.Uri); });
                }

                m_conversations.Clear();
            }
        }

        /// <summary>
        /// Overwrites the stored name with potentialNameToUse on every call, so a null argument
        /// lets Name fall back to the contact's display name. Any exception is logged and leaves
        /// Status as it was.
        /// </summary>
        public void Subscribe(ContactSubscription subscription, string potentialNameToUse, SkypeConversation conv)
        {
            if (subscription == null)
                return;

            try
            {
                m_logger.Trace(string.Format("[{0}]QueueContact-Subscribe:<{1}> for Queue:<{2}> [Potential name <{3}>]", conv.CallReference, Status, m_contact.Uri, potentialNameToUse));

                m_name = potentialNameToUse;
                AddConversation(conv);

                // Use a timer to allow the use of the queue name returned by the queue search, if the queue name has not been resolved within 20 sec
                if (m_taskSequencer != null)
                    m_taskSequencer.Schedule(20 * 1000, CheckStatus);

                subscription.AddContact(m_contact);
                subscription.Subscribe(ContactSubscriptionRefreshRate.High, SkypeContact.GetContactInformationTypes());

                // Status becomes Subscribed only after both AddContact and Subscribe have
                // returned.
                Status = QueueContactStatus.Subscribed;
            }
            catch (Exception ex)
            {
                m_logger.Error(ex, string.Format("QueueContact-Subscribe:<{0}>", Status));
            }
        }

        /// <summary>
        /// Updates that arrive after resolution are ignored. Updates that do not report the
        /// RoutingGroup type are only logged, so the contact keeps waiting for the timer or a later
        /// update.
        /// </summary>
        private void OnContactInformationChanged(object sender, ContactInformationChangedEventArgs e)
        {
            if (Status == QueueContactStatus.Resolved)
                return;

            try
            {
                var contact = (Contact)sender;
                
                var type = (ContactType)contact.GetContactInformation(ContactInformationType.ContactType);
                var displayName = (string)contact.GetContactInformation(ContactInformationType.DisplayName);
                var availability = (SkypeContactAvailability)contact.GetContactInformation(ContactInformationType.Availability);
                var activity = (string)contact.GetContactInformation(ContactInformationType.Activity);

                m_logger.Trace(string.Format("QueueContact-OnContactInformationChanged => Type:<{0}> Uri:<{1}> Name:<{2}> [Availability:<{3}> Activity:<{4}> QueueContactStatus:<{5}>]", type, contact.Uri, displayName, availability, activity, Status));

                if (type != ContactType.RoutingGroup)
                    return;

                // Unhooked before the state changes, so later updates from this contact no longer
                // reach the handler.
                m_contact.ContactInformationChanged -= OnContactInformationChanged;

                // The reported display name replaces the provisional name from Subscribe.
                m_name = displayName;
                Status = QueueContactStatus.Resolved;

                m_logger.Warning(string.Format("QueueContact-OnContactInformationChanged => got the Name:<{0}> for Queue:<{1}>", Name, m_contact.Uri));

                UpdateConversations();
            }
            catch (Exception ex)
            {
                m_logger.Error(ex, "QueueContact-OnContactInformationChanged");
            }
        }

        /// <summary>
        /// Fallback run 20 seconds after Subscribe. If the contact is still unresolved, the
        /// provisional name set there becomes final and goes out to the waiting conversations.
        /// </summary>
        void CheckStatus()
        {
            if (Status == QueueContactStatus.Resolved)
                return;

            m_contact.ContactInformationChanged -= OnContactInformationChanged;

            m_logger.Warning(string.Format("QueueContact-CheckStatus => Queue name has not been resolved within a certain time, so use the name:<{0}> for <{1}> [QueueContactStatus:<{2}>]", Name, m_contact.Uri, Status));

            Status = QueueContactStatus.Resolved;

            UpdateConversations();
        }
    }
}
