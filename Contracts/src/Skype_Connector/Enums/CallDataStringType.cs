/*
 * Selects which string ISkypeConversation.GetCallData returns. The choices run from caller details
 * and the conversation id to park and delegator data.
 */
namespace Contracts.Skype_Connector.Enums
{
    public enum CallDataStringType
    {
        CallerId,
        CallerName,
        QueueName,
        ConversationId,

        // park info
        ParkFriendlyOrbit,
        ParkSafeRetrieveUri,
        ParkForContact,
        DelegatorUri,
        DelegatorName

    }
}
