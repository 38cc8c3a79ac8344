using Microsoft.Lync.Model;

namespace SkypeClient.Connector.Delegator
{
    /// <summary>
    /// The skype delegator manager interface.
    /// </summary>
    interface ISkypeDelegatorManager
    {
        /// <summary>
        /// Monitor delegator.
        /// </summary>
        /// <param name="skypeClient">
        /// The skype client.
        /// </param>
        /// <param name="skypeConnector">
        /// The skype connector.
        /// </param>
        void MonitorDelegator(LyncClient skypeClient, SkypeClientConnector skypeConnector);

        /// <summary>
        /// UnMonitor Delegator
        /// </summary>
        void UnMonitorDelegator();

        /// <summary>
        /// Returns the client type for agent.
        /// </summary>
        /// <param name="uri">
        /// Uri of the client.
        /// </param>
        /// <returns>
        /// Client type.
        /// </returns>
        SkypeDelegatorClient GetDelegatorClient(string uri);
    }
}
