/*
 * Bundles a Lync client, a conversation, a queue name and the calling participant into one object
 * whose fields are set once at construction, so they can be handed on together as a single value.
 */
using Microsoft.Lync.Model;
using Microsoft.Lync.Model.Conversation;

namespace SkypeClient.Connector.Common
{
    internal class QSearchPassOnData
    {
        public readonly LyncClient       SkypeClient;
        public readonly SkypeConversation Conversation;
        public readonly string           Queue;
        public readonly Participant      Caller;

        public QSearchPassOnData(LyncClient skypeClient, SkypeConversation conversation, string queue, Participant caller)
        {
            SkypeClient = skypeClient;
            Conversation = conversation;
            Queue = queue;
            Caller = caller;
        }
    }
}
