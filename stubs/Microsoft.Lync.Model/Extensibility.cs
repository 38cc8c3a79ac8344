// Stand-in for the Lync client SDK (Microsoft.Lync.Model.Extensibility and .Internal), written from the calls of
// SkypeClient.Connector: starting a conversation as the client's own window would, and the one .Internal type it reads.
using System;
using System.Collections.Generic;
using LyncConversation = Microsoft.Lync.Model.Conversation.Conversation;

namespace Microsoft.Lync.Model.Extensibility
{
    public enum AutomationModalities
    {
        InstantMessage
    }

    public class Automation
    {
        private readonly LyncClient m_client;

        internal Automation(LyncClient client)
        {
            m_client = client;
        }

        /// <summary>
        /// Opens a conversation with the given participants, as the client's window does.
        /// </summary>
        public IAsyncResult BeginStartConversation(AutomationModalities modalities, IEnumerable<string> participantUris,
            IDictionary<string, object> settings, AsyncCallback callback, object state)
        {
            m_client.CheckSignedIn();
            return AsyncOperation.Start(() =>
            {
                var conversation = new LyncConversation(m_client, m_client.ConversationManager);
                foreach (var uri in participantUris)
                {
                    conversation.AddParticipant(m_client.ContactManager.GetContactByUri(uri));
                }
                return m_client.ConversationManager.Add(conversation);
            }, callback, state);
        }

        public LyncConversation EndStartConversation(IAsyncResult asyncResult)
        {
            return (LyncConversation)AsyncOperation.End(asyncResult);
        }
    }
}

namespace Microsoft.Lync.Model.Internal
{
    /// <summary>
    /// A text in one language; the connector only renders it when it logs a value.
    /// </summary>
    public class LocaleString
    {
        public int LocaleId { get; internal set; }

        public string Value { get; internal set; }
    }
}
