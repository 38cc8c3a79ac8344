/*
 * Event data carrying the CallRef of an ended conversation, set once in the constructor.
 */
using System;

namespace SkypeClient.Connector
{
    using global::Contracts;

    class ConversationTerminatedArgs : EventArgs
    {
        public CallRef CallReference { get; private set; }

        public ConversationTerminatedArgs(CallRef callReference)
        {
            CallReference = callReference;
        }
    }
}
