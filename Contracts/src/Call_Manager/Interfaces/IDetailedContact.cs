using System;
using Contracts.Skype_Connector.Interfaces;

namespace Contracts.Call_Manager.Interfaces
{
    /// <summary>
    /// A contact with its notes. ContactEndpointAction is called with the address the user picks.
    /// </summary>
    public interface IDetailedContact
    {
        ISkypeContact Contact { get; }
        string Note1 { get; }
        string Note2 { get; }
        string Note3 { get; }
        Action<string> ContactEndpointAction { get; }
        /// <summary>
        /// Null when the contact has no voicemail endpoint.
        /// </summary>
        string VoicemailUrl { get; }
    }
}
