/*
 * Lists four secondary call states: ringback, on hold, failed transfer and recalled.
 */
namespace Contracts.EventBroker.Enum
{
    public enum SecondaryCallType
    {
        Ringback,
        OnHold,
        FailedTransfer,
        Recalled
    }
}
