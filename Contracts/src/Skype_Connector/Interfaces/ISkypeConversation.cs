/*
 * Wraps one conversation: its CallRef, feature and flag checks, recall status, and call data
 * lookups by string or contact type.
 */
using Contracts.Skype_Connector.Enums;

namespace Contracts.Skype_Connector.Interfaces
{
    public interface ISkypeConversation
    {
        CallRef CallReference { get; }
        void ResendState();
        bool CanInvokeFeature(CallFeature feature);
        /// <summary>
        /// Returns whether the call was recalled and gives, through the out parameter, where it was
        /// recalled from.
        /// </summary>
        bool IsRecalled(out string recalledFrom);
        bool CheckCallFlag(CallFlag flag);
        string GetCallData(CallDataStringType type);
        ISkypeContact GetCallData(CallDataContactType type);
    }
}
