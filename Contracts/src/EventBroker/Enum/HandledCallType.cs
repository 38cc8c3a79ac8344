/*
 * Kinds of call passed to RaiseHandledCallAdded: transferring, parked, or parked for a contact.
 */
namespace Contracts.EventBroker.Enum
{
    public enum HandledCallType
    {
        Transferring,
        Parked,
        ParkedFor,
    }
}
