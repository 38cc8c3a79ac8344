/*
 * Keeps one call object per call reference. The first conversation with a new reference makes the
 * injected factory create the call. Later conversations with that reference are handed to the
 * existing call. Lookups of unknown references return null. Removing an entry means a later update
 * with the same reference builds a new call with a fresh state.
 */
using System;
using System.Collections.Generic;
using Contracts;
using Contracts.Skype_Connector.Interfaces;

namespace Call.Manager.Call_Repository
{
    internal class CallRepository : ICallRepository
    {
        private readonly ILogger m_logger;
        private readonly Func<ISkypeConversation, string, object, ISkypeCall> m_createSkypeCall;
        /// <summary>
        /// Keyed by each conversation's CallReference. Entries are added only by UpdateCall and
        /// dropped only by RemoveCall.
        /// </summary>
        private readonly Dictionary<CallRef, ISkypeCall> m_calls;

        public CallRepository(ILogger logger, Func<ISkypeConversation, string, object, ISkypeCall> createSkypeCall)
        {
            m_logger = logger;
            m_createSkypeCall = createSkypeCall;
            m_calls = new Dictionary<CallRef, ISkypeCall>();
        }

        public ISkypeCall UpdateCall(ISkypeConversation conversation)
        {
            ISkypeCall skypeCall;
            // For a known reference, the stored call keeps its state machine, timers and call
            // information, and only its conversation is replaced.
            if (m_calls.TryGetValue(conversation.CallReference, out skypeCall))
            {
                skypeCall.UpdateConversation(conversation);
                return skypeCall;
            }

            m_logger.Trace("Creating a new call for call reference:<{0}>", conversation.CallReference);
            skypeCall = m_createSkypeCall(conversation, "AgentDetails_LoginInfo", new object[] { "foo", "bar" });
            m_calls[conversation.CallReference] = skypeCall;
            return skypeCall;
        }

        public ISkypeCall FindCall(CallRef id)
        {
            ISkypeCall skypeCall;
            // TryGetValue leaves skypeCall null on a miss, so an unknown id returns null rather
            // than throwing.
            m_calls.TryGetValue(id, out skypeCall);
            return skypeCall;
        }

        public void RemoveCall(CallRef id)
        {
            m_logger.Trace("Removing the call:<{0}>", id);
            // Dictionary.Remove returns false for an absent key without throwing, so removing
            // twice is harmless.
            m_calls.Remove(id);
        }
    }
}
