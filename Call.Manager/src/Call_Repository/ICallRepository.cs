/*
 * Maps conversations to tracked calls: UpdateCall returns the call for a conversation, while
 * FindCall and RemoveCall work by call reference.
 */
using Contracts;
using Contracts.Skype_Connector.Interfaces;

namespace Call.Manager.Call_Repository
{
    internal interface ICallRepository
    {
        ISkypeCall UpdateCall(ISkypeConversation conversation);

        ISkypeCall FindCall(CallRef id);

        void RemoveCall(CallRef id);
    }
}
