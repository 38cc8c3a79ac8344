/*
 * Wraps a Lync ContactEndpoint behind ISkypeContactEndpoint, reading display name, type and URI
 * from it on each access.
 */
using System;
using Contracts.Skype_Connector.Enums;
using Contracts.Skype_Connector.Interfaces;
using Microsoft.Lync.Model;

namespace SkypeClient.Connector
{
    internal class SkypeContactEndpoint : ISkypeContactEndpoint
    {
        private readonly ContactEndpoint m_ep;

        public SkypeContactEndpoint(ContactEndpoint ep)
        {
            m_ep = ep;
        }

        public string DisplayName
        {
            get { return m_ep.DisplayName; }
        }

        public SkypeContactEndpointType Type
        {
            // The cast maps by numeric value, so SkypeContactEndpointType members must keep the
            // Lync endpoint type's underlying values.
            get { return (SkypeContactEndpointType)m_ep.Type; }
        }

        public string Uri
        {
            get { return m_ep.Uri; }
        }
    }
}
