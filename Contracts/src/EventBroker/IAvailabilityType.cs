/*
 * Exposes a single SkypeContactAvailability through the read-only Value property.
 */
using Contracts.Skype_Connector.Enums;

namespace Contracts.EventBroker
{
    
    public interface IAvailabilityType
    {
        SkypeContactAvailability Value { get; }
    }
}
