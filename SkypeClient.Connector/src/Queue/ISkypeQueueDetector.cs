using Contracts.Skype_Connector.Interfaces;
using Microsoft.Lync.Model;

namespace SkypeClient.Connector.Queue
{
    /// <summary>
    /// Detector used to find whether the caller query URI exists 
    /// in the address book or not. If exists in the address book 
    /// then the URI is tagged as Queue.
    /// </summary>
    public interface ISkypeQueueDetector
    {
        /// <summary>
        /// Find if the caller query URI exists in the address book or not
        /// </summary>
        /// <param name="skypeClient">
        /// The current Skype Client which is signed in and connected 
        /// with the Lync Server
        /// </param>
        /// <param name="conversation">
        /// The current conversation Manager. 
        /// </param>
        /// <returns>
        /// Returns the Lync Contact URI which is caller challenger ID.
        /// </returns>
        string FindQueue(LyncClient skypeClient, ISkypeConversation conversation);
    }
}
