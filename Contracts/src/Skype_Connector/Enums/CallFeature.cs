/*
 * The features whose availability for a call ISkypeConversation.CanInvokeFeature checks.
 */
namespace Contracts.Skype_Connector.Enums
{
    public enum CallFeature
    {
        Park,
        SupervisedTransfer,
        BlindTransfer,
        CompleteTransfer,
        Answer,
        DropCall,
        Hold,
        UnHold
    }
}
