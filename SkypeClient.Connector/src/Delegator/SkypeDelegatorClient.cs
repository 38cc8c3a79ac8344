/*
 * Pairs a Lync DelegatorClient with a display name, exposing the client's Uri and a text form used
 * in log messages.
 */
using Microsoft.Lync.Model;

namespace SkypeClient.Connector.Delegator
{
    internal class SkypeDelegatorClient
    {
        public readonly DelegatorClient DelegatorClient;
        public readonly string          Name;
        /// <summary>
        /// Yields null instead of throwing when DelegatorClient is null.
        /// </summary>
        public string                   Uri => DelegatorClient?.Uri;

        public SkypeDelegatorClient(DelegatorClient delegatorClient, string name)
        {
            DelegatorClient = delegatorClient;
            Name            = name;
        }

        public override string ToString()
        {
            return $@"Uri:<{Uri}> Name:<{Name}>";
        }
    }
}
