/*
 * Watches the delegator clients of a Lync client and passes each of their conversations, existing
 * or newly added, to a SkypeClientConnector through AddConversation, tagged with a
 * SkypeDelegatorClient that carries the delegator's display name. MonitorDelegator must be called
 * first to set the client and connector; it hooks the client's delegator-added and
 * delegator-removed events and each delegator's ConversationAdded event. UnMonitorDelegator
 * detaches those handlers again. Every enumeration of the client's DelegatorClients is done under
 * one shared lock object, and each method catches and logs its own exceptions instead of letting
 * them reach the caller.
 */
using System;
using System.Linq;
using Contracts;
using Microsoft.Lync.Model;
using Microsoft.Lync.Model.Conversation;

namespace SkypeClient.Connector.Delegator
{
    /// <summary>
    /// Handles any lifecycle management of Delegator and delegator conversations
    /// </summary>
    /// <seealso cref="ISkypeDelegatorManager" />
    internal class SkypeDelegatorManager : ISkypeDelegatorManager
    {
        private readonly ILogger m_logger;

        /// <summary>
        /// Both stay null until MonitorDelegator sets them; UnMonitorDelegator treats a null client
        /// as the sign that nothing is hooked yet.
        /// </summary>
        private LyncClient       m_skypeClient;
        private SkypeClientConnector m_skypeConnector;

        /// <summary>
        /// Every read of m_skypeClient.DelegatorClients in this class happens under this lock, so
        /// those enumerations never overlap one another.
        /// </summary>
        private readonly object  m_syncObj;

        public SkypeDelegatorManager(ILogger logger)
        {
            m_logger = logger;

            m_skypeClient = null;
            m_skypeConnector = null;

            m_syncObj = new object();
        }

        public void MonitorDelegator(LyncClient skypeClient, SkypeClientConnector skypeConnector)
        {
            // Detaches handlers from any previously monitored client first, so repeated calls do
            // not leave the same handlers attached twice.
            UnMonitorDelegator();

            m_skypeClient    = skypeClient;
            m_skypeConnector = skypeConnector;

            m_logger.Trace("MonitorDelegator - started!");

            try
            {
                m_skypeClient.DelegatorClientAdded += OnDelegatorClientAdded;
                m_skypeClient.DelegatorClientRemoved += OnDelegatorClientRemoved;

                lock (m_syncObj)
                {
                    foreach (var delegatorClient in m_skypeClient.DelegatorClients)
                    {
                        var name = GetDelegatorName(delegatorClient.Uri);
                        m_logger.Trace($@"MonitorDelegatorClient - Uri:<{delegatorClient.Uri}> Name:<{name}>");
                        // ConversationAdded is hooked before the existing conversations are
                        // enumerated, so a conversation arriving during the enumeration is not
                        // missed.
                        delegatorClient.ConversationManager.ConversationAdded += OnDelegatedConversationAdded;
                        EnumerateExistingDelegatedConversation(delegatorClient, name);
                    }
                }
            }
            catch (Exception exc)
            {
                m_logger.Error(exc, nameof(MonitorDelegator));
            }
        }

        public void UnMonitorDelegator()
        {
            // Nothing has been monitored yet, so there is nothing to detach.
            if (m_skypeClient == null) return;
            m_logger.Trace("UnMonitorDelegator - started!");

            try
            {
                m_skypeClient.DelegatorClientAdded   -= OnDelegatorClientAdded;
                m_skypeClient.DelegatorClientRemoved -= OnDelegatorClientRemoved;

                lock (m_syncObj)
                {
                    foreach (var delegatorClient in m_skypeClient.DelegatorClients)
                    {
                        delegatorClient.ConversationManager.ConversationAdded -= OnDelegatedConversationAdded;
                    }
                }
            }
            catch (Exception exc)
            {
                m_logger.Error(exc, nameof(UnMonitorDelegator));
            }
        }

        /// <summary>
        /// Finds the delegator whose Uri matches case-insensitively, e.g. "sip:A@x" matches
        /// "sip:a@x", and wraps it together with its display name; returns null when none matches
        /// or when any step throws, such as before MonitorDelegator has set the client.
        /// </summary>
        public SkypeDelegatorClient GetDelegatorClient(string uri)
        {
            SkypeDelegatorClient result = null;
            try
            {
                DelegatorClient delegator = null;
                lock (m_syncObj)
                {
                    delegator = m_skypeClient.DelegatorClients.FirstOrDefault(d => d.Uri.Equals(uri, StringComparison.OrdinalIgnoreCase));
                }

                if (delegator != null)
                {
                    var name = GetDelegatorName(delegator.Uri);
                    result = new SkypeDelegatorClient(delegator, name);
                }
            }
            catch (Exception exc)
            {
                m_logger.Error(exc, $@"GetDelegatorClient for <{uri}>");
            }
            return result;
        }

        /// <summary>
        /// Passes every conversation the delegator already has to the connector; it is needed both
        /// when monitoring starts and when a delegator is added, because the ConversationAdded
        /// handler only sees conversations added after it is hooked.
        /// </summary>
        private void EnumerateExistingDelegatedConversation(DelegatorClient delegatorClient, string name)
        {
            try
            {
                foreach (var conversation in delegatorClient.ConversationManager.Conversations)
                {
                    m_logger.Trace($@"EnumerateExistingDelegatedConversation - Found an existing conversation for Uri:<{delegatorClient.Uri}> Name:<{name}>");
                    m_skypeConnector.AddConversation(conversation, new SkypeDelegatorClient(delegatorClient, name));
                }
            }
            catch (Exception exc)
            {
                m_logger.Error(exc, $@"EnumerateExistingDelegatedConversation for <{name}>");
            }
        }
        private void OnDelegatorClientAdded(object sender, DelegatorClientCollectionEventArgs e)
        {
            // Every later step dereferences the delegator, so an event without one is ignored.
            if (e.DelegatorClient == null) return;
            try
            {
                e.DelegatorClient.ConversationManager.ConversationAdded += OnDelegatedConversationAdded;
                var name = GetDelegatorName(e.DelegatorClient?.Uri);
                EnumerateExistingDelegatedConversation(e.DelegatorClient, name);

                m_logger.Trace($@"OnDelegatorClientAdded - Uri:<{e.DelegatorClient?.Uri}> Name:<{name}>");
            }
            catch (Exception exc)
            {
                m_logger.Error(exc, nameof(OnDelegatorClientAdded));
            }
        }

        private void OnDelegatorClientRemoved(object sender, DelegatorClientCollectionEventArgs e)
        {
            if (e.DelegatorClient == null) return;
            try
            {
                // Only the handler is detached; conversations already passed to the connector stay
                // there.
                e.DelegatorClient.ConversationManager.ConversationAdded -= OnDelegatedConversationAdded;
                var name = GetDelegatorName(e.DelegatorClient.Uri);

                m_logger.Trace($@"OnDelegatorClientRemoved - Uri:<{e.DelegatorClient?.Uri}> Name:<{name}>");
            }
            catch (Exception exc)
            {
                m_logger.Error(exc, nameof(OnDelegatorClientRemoved));
            }
        }

        private void OnDelegatedConversationAdded(object sender, ConversationManagerEventArgs e)
        {
            try
            {
                DelegatorClient matched = null;
                lock (m_syncObj)
                {
                    // The sender is the ConversationManager that raised the event, and comparing
                    // it with each delegator's ConversationManager recovers the delegator that
                    // owns the new conversation.
                    matched = m_skypeClient.DelegatorClients.FirstOrDefault(d => d.ConversationManager == (ConversationManager) sender);
                }

                if (matched != null)
                {
                    var name = GetDelegatorName(matched.Uri);
                    m_logger.Trace($@"OnDelegatedConversationAdded - from DelegatorClient Uri:<{matched.Uri}> Name:<{name}> for the conversation on Uri:<{e.Conversation.SelfParticipant?.Contact.Uri}>");
                    // A new SkypeDelegatorClient is built per conversation, carrying the
                    // delegator's display name as read at this moment.
                    m_skypeConnector.AddConversation(e.Conversation, new SkypeDelegatorClient(matched, name));
                }
                else
                {
                    // We cannot find the matched name for the delegator, record the warning but process the conversation anyway.
                    m_logger.Warning($@"OnDelegatedConversationAdded - cannot find a matched DelegatorClient for the conversation on Uri:<{e.Conversation.SelfParticipant?.Contact.Uri}>. Process the conversation anyway.");
                    m_skypeConnector.AddConversation(e.Conversation);
                }
            }
            catch (Exception exc)
            {
                m_logger.Error(exc, nameof(OnDelegatedConversationAdded));
            }
        }

        private string GetDelegatorName(string uri)
        {
            try
            {
                // Returns null when no contact is found for the Uri or its DisplayName is not a
                // string, and an empty string only when the lookup throws.
                return m_skypeClient.ContactManager.GetContactByUri(uri)?.GetContactInformation(ContactInformationType.DisplayName) as string;
            }
            catch (Exception exc)
            {
                m_logger.Error(exc, $@"GetDelegatorName for <{uri}>");
                return string.Empty;
            }
        }
    }
}
