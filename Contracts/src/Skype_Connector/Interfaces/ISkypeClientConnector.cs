/*
 * Declares commands to the Skype client: loading it, call control keyed by CallRef, placing
 * audio-video and IM calls, contact search, contact subscriptions and contact group lookup.
 * SetEventSink takes an ISkypeClientConnectorEvents, the interface that declares the matching
 * callbacks.
 */
using Contracts.Call_Manager.Interfaces;

namespace Contracts.Skype_Connector.Interfaces
{
    public interface ISkypeClientConnector
    {
        void LoadSkypeClient();
        void SetEventSink(ISkypeClientConnectorEvents eventSink);
        void AnswerCall(CallRef callReference);
        void DropCall(CallRef callReference);
        void ParkCall(CallRef callReference);
        void ParkFor(CallRef callReference, ISkypeContact contact);
        void HoldCall(CallRef callReference);
        void UnHoldCall(CallRef callReference);
        void UnParkCall(CallRef callReference, string safeRetrieveUri);
        void JoinCalls(CallRef activeCallRef, CallRef heldCallRef);
        void MakeAudioVideoCall(string address);
        void MakeAudioVideoCallForDelegator(string address, string delegatorUri, string delegatorName);
        /// <summary>
        /// Takes two call references, the primary call first and the consultative call second.
        /// </summary>
        void CompleteTransfer(CallRef primarycallReference, CallRef consultativecallReference);
        /// <summary>
        /// BlindTransfer and TransferToVoicemail return a string, while the other call commands
        /// return nothing.
        /// </summary>
        string BlindTransfer(CallRef callReference, string address);
        string TransferToVoicemail(CallRef callReference, string contactId);
        /// <summary>
        /// queryId is an int, the same type that SearchCancelled receives in the events interface,
        /// and the caller holds the returned IDisposable.
        /// </summary>
        System.IDisposable DoSearch(int queryId, ISearchQuery searchQuery, System.IObserver<SearchResultsArgs> observer);
        /// <summary>
        /// Returns an ISkypeContactSubscription, which is IDisposable, and the callback receives
        /// ISkypeContact instances.
        /// </summary>
        ISkypeContactSubscription CreateSubscriptionToContacts(System.Collections.Generic.IEnumerable<string> contactUris, System.Action<ISkypeContact> contactInformationChanged);
        void MakeImCall(string address);
        void ImNotifyOnParkOrbit(ISkypeConversation parkedConversation);
        void ImNotifyOffParkOrbit(ISkypeConversation parkedConversation);
        ISkypeContactSubscription EnumerateSkypeGroupContacts(string id, string name, ContactGroupType type, System.Action<ISkypeContact> contactInformationChanged);
        ContactGroupAddedArg FindSkypeContactGroupToShow();
        /// <summary>
        /// Returns an int priority for a group type; OnGroupAdded carries an int priority as well.
        /// </summary>
        int GetPriority(ContactGroupType type);
        void InitializeResources();
    }
}
