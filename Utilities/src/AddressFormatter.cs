using System;
using System.Linq;
using Contracts.Call_Manager.Interfaces;

namespace Utilities
{
    /// <summary>
    /// Turns the SIP and tel URIs of contacts and calls into the text shown to the operator.
    /// Both methods are also extensions on string.
    /// </summary>
    public static class AddressFormatter
    {
        private static readonly string[] m_schemes = { "sip:", "tel:", "mailto:" };

        /// <summary>
        /// Drops the URI scheme and any URI parameters: "tel:+441234;ext=5" gives "+441234" and
        /// "sip:ann@example.com" gives "ann@example.com". A null or blank address is returned as
        /// it is.
        /// </summary>
        public static string GetFormattedAddress(this string address)
        {
            if (string.IsNullOrWhiteSpace(address))
            {
                return address;
            }

            string formatted = address.Trim();
            string scheme = m_schemes.FirstOrDefault(s => formatted.StartsWith(s, StringComparison.OrdinalIgnoreCase));
            if (scheme != null)
            {
                formatted = formatted.Substring(scheme.Length);
            }

            int parameters = formatted.IndexOf(';');
            return parameters < 0 ? formatted : formatted.Substring(0, parameters);
        }

        /// <summary>
        /// When the address is one of the contact's endpoints, the endpoint's display name is
        /// shown; otherwise the address itself. Either is formatted as GetFormattedAddress does.
        /// </summary>
        public static string GetDisplayAddress(this string address, IDetailedContact contact)
        {
            var endpoint = contact?.Contact?.ContactEndpoints?.FirstOrDefault(e => string.Equals(e.Uri, address, StringComparison.OrdinalIgnoreCase));

            return GetFormattedAddress(string.IsNullOrWhiteSpace(endpoint?.DisplayName) ? address : endpoint.DisplayName);
        }
    }
}
