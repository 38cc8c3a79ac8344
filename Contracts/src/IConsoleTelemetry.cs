using System;
using Contracts.EventBroker;
using Contracts.Skype_Connector.Interfaces;

namespace Contracts
{
    /// <summary>
    /// Usage telemetry. Username is the signed-in user, who is only sent in encoded form.
    /// </summary>
    public interface IConsoleTelemetry
    {
        void WriteStartUp(AuthorizationState authorisation);
        void WriteCommand(string trackingName);
        void WriteException(Exception ex);
        ISkypeContact Username { set; }
    }
}
