/*
 * One contact endpoint: a display name, its SkypeContactEndpointType and a URI string.
 */
using Contracts.Skype_Connector.Enums;

namespace Contracts.Skype_Connector.Interfaces
{
    public interface ISkypeContactEndpoint
    {
        string DisplayName { get; }
        SkypeContactEndpointType Type { get; }
        string Uri { get; }
    }
}
