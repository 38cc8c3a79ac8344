// Stand-in for the Lync client SDK: its drive API, no part of the SDK. A test or a try plays with it everything
// outside the console: the client's start and sign-in, the directory, the groups, and the far ends of the calls.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Lync.Model.Conversation;
using Microsoft.Lync.Model.Group;
using LyncConversation = Microsoft.Lync.Model.Conversation.Conversation;
using LyncGroup = Microsoft.Lync.Model.Group.Group;

namespace Microsoft.Lync.Model.StandIn
{
    /// <summary>
    /// Each call acts at once and raises the client's events on the calling thread. Availability is
    /// the number the contacts report (3500 free, 6500 busy, 9500 do not disturb, 15500 away,
    /// 18500 offline).
    /// </summary>
    public class LyncClientDriver
    {
        private LyncClientDriver(LyncClient client)
        {
            Client = client;
        }

        /// <summary>
        /// Starts a client, signed out, for the given user; LyncClient.GetClient answers it from now on.
        /// </summary>
        public static LyncClientDriver Start(string selfUri, string selfDisplayName)
        {
            var client = new LyncClient(selfUri, selfDisplayName);
            LyncClient.Run(client);
            return new LyncClientDriver(client);
        }

        public LyncClient Client { get; }

        public void SignIn(bool fromIntranet = true)
        {
            Client.SignInConfiguration.SignedInFromIntranet = fromIntranet;
            Client.SetState(ClientState.SigningIn);
            Client.SetState(ClientState.SignedIn);
        }

        /// <summary>
        /// Signs out; the calls end.
        /// </summary>
        public void SignOut()
        {
            Client.SetState(ClientState.SigningOut);
            Client.EndAllConversations();
            Client.SetState(ClientState.SignedOut);
        }

        /// <summary>
        /// Closes the client: the calls end, it reports ShuttingDown, then ClientDisconnected, and
        /// GetClient answers null.
        /// </summary>
        public void Shutdown()
        {
            Client.Shutdown();
        }

        #region Directory

        /// <summary>
        /// Adds a person to the directory (searchable through the global address list).
        /// </summary>
        public Contact AddContact(string uri, string displayName, int availability = 3500)
        {
            return Client.ContactManager.AddToDirectory(uri, displayName, availability);
        }

        /// <summary>
        /// Gives a contact an endpoint, e.g. a phone number ("tel:+44...") or its voicemail.
        /// </summary>
        public void AddEndpoint(string contactUri, ContactEndpointType type, string endpointUri)
        {
            Client.ContactManager.GetContactByUri(contactUri).AddEndpoint(new ContactEndpoint(endpointUri, type, endpointUri));
        }

        /// <summary>
        /// Sets the sync status every directory source reports, e.g. SyncSucceeded: synced for both
        /// internal and external use.
        /// </summary>
        public void SetSearchProviderStatus(SearchProviderStatusType status)
        {
            Client.ContactManager.SyncStatus = status;
        }

        public void SetPresence(string uri, int availability)
        {
            UpdateContact(uri, new Dictionary<ContactInformationType, object> { { ContactInformationType.Availability, availability } });
        }

        /// <summary>
        /// Changes any of a contact's information at once, e.g. a queue becoming a RoutingGroup
        /// with its real name.
        /// </summary>
        public void UpdateContact(string uri, IDictionary<ContactInformationType, object> values)
        {
            Client.ContactManager.GetContactByUri(uri).Update(values);
        }

        public LyncGroup AddGroup(string name, GroupType type, params string[] contactUris)
        {
            return Client.ContactManager.AddGroup(name, type, contactUris.Select(Client.ContactManager.GetContactByUri));
        }

        public void RenameGroup(LyncGroup group, string name)
        {
            group.Rename(name);
        }

        public void RemoveGroup(LyncGroup group)
        {
            Client.ContactManager.RemoveGroup(group);
        }

        /// <summary>
        /// The user becomes a delegate of this boss (a contact), whose calls RingIn can deliver.
        /// </summary>
        public DelegatorClient AddDelegator(string uri)
        {
            return Client.AddDelegator(uri);
        }

        public void RemoveDelegator(DelegatorClient delegator)
        {
            Client.RemoveDelegator(delegator);
        }

        #endregion

        #region Far ends

        /// <summary>
        /// A call rings in from the caller. Through a queue, it comes referred by the queue's
        /// address, as that queue application's call, named queueName (by default the queue
        /// contact's name); for a delegator, in that boss's conversations.
        /// </summary>
        public LyncConversation RingIn(string callerUri, string queueUri = null, string queueName = null, DelegatorClient delegator = null)
        {
            var manager = delegator?.ConversationManager ?? Client.ConversationManager;
            var conversation = new LyncConversation(Client, manager);
            var caller = conversation.Add(new Participant(Client.ContactManager.GetContactByUri(callerUri), false, null));
            if (queueUri != null)
            {
                var queue = Client.ContactManager.GetContactByUri(queueUri);
                caller.Properties[ParticipantProperty.ReferredBy] = queueUri;
                caller.Properties[ParticipantProperty.LocalizedCallingGroupName] = queueName ?? queue.GetContactInformation(ContactInformationType.DisplayName);
                conversation.SelfParticipant.Properties[ParticipantProperty.CounterPartyInfo] = new RepresentationInfo(queueUri, RepresentationType.Application, queue);
            }
            manager.Add(conversation);
            conversation.Modalities[ModalityTypes.AudioVideo].SetState(ModalityState.Notified);
            return conversation;
        }

        /// <summary>
        /// The target of a transfer answers (the transfer completes), or else the far end of an
        /// outgoing call that is ringing (Connecting) answers. Calling a park orbit's SafeRetrieveUri
        /// rings the park service, which answers with the parked caller.
        /// </summary>
        public void Answer(string remoteUri)
        {
            var transfer = Transferring(remoteUri);
            if (transfer != null)
            {
                transfer.TargetAnswered(true);
                return;
            }
            Ringing(remoteUri).Answered();
        }

        /// <summary>
        /// The target of a transfer refuses it (the call stays), or else the far end of an outgoing
        /// call that is ringing (Connecting) refuses it.
        /// </summary>
        public void Refuse(string remoteUri)
        {
            var transfer = Transferring(remoteUri);
            if (transfer != null)
            {
                transfer.TargetAnswered(false);
                return;
            }
            Ringing(remoteUri).Hangup();
        }

        /// <summary>
        /// The far end hangs up, whatever the call's state; a parked call leaves its orbit.
        /// </summary>
        public void HangUp(string remoteUri)
        {
            var conversation = FindCall(remoteUri) ?? throw new InvalidOperationException("No call with " + remoteUri + ".");
            if (conversation.State == ConversationState.Parked)
            {
                conversation.Modalities[ModalityTypes.AudioVideo].SetState(ModalityState.Disconnected);
                conversation.LeaveOrbit(ConversationState.Inactive, "HungUp", null);
            }
            else
            {
                conversation.Modalities[ModalityTypes.AudioVideo].Hangup();
            }
        }

        /// <summary>
        /// The park service rings the parked call back to the user (FriendlyOrbit or SafeRetrieveUri).
        /// </summary>
        public void RecallParked(string orbit)
        {
            Parked(orbit).Modalities[ModalityTypes.AudioVideo].SetState(ModalityState.Notified);
        }

        /// <summary>
        /// Someone else (byUri) picks the parked call up from its orbit.
        /// </summary>
        public void PickUpParked(string orbit, string byUri)
        {
            var conversation = Parked(orbit);
            conversation.Modalities[ModalityTypes.AudioVideo].SetState(ModalityState.Disconnected);
            conversation.LeaveOrbit(ConversationState.Inactive, "Retrieved", byUri);
        }

        /// <summary>
        /// The latest call (ringing, connecting, connected, held, transferring or parked) with
        /// that far end, by its contact's address or the endpoint called; null if none.
        /// </summary>
        public LyncConversation FindCall(string remoteUri)
        {
            return Client.AllConversations.LastOrDefault(c =>
                (c.State == ConversationState.Parked || (c.State == ConversationState.Active && c.Modalities[ModalityTypes.AudioVideo].State != ModalityState.Disconnected))
                && c.Participants.Any(p => !p.IsSelf && (string.Equals(p.Contact.Uri, remoteUri, StringComparison.OrdinalIgnoreCase)
                                                         || string.Equals(p.Endpoint?.Uri, remoteUri, StringComparison.OrdinalIgnoreCase))));
        }

        /// <summary>
        /// The texts of the instant messages sent to that address, oldest first.
        /// </summary>
        public IList<string> MessagesTo(string uri)
        {
            return Client.Lookup(Client.Messages, uri);
        }

        /// <summary>
        /// Where the calls of that party were transferred to (addresses, oldest first).
        /// </summary>
        public IList<string> TransfersOf(string uri)
        {
            return Client.Lookup(Client.Transfers, uri);
        }

        private Modality Transferring(string targetUri)
        {
            return Client.AllConversations.Select(c => c.Modalities[ModalityTypes.AudioVideo]).FirstOrDefault(m => m.IsTransferringTo(targetUri));
        }

        private Modality Ringing(string remoteUri)
        {
            var audioVideo = FindCall(remoteUri)?.Modalities[ModalityTypes.AudioVideo];
            if (audioVideo?.State != ModalityState.Connecting)
            {
                throw new InvalidOperationException("No outgoing call to " + remoteUri + " is ringing.");
            }
            return audioVideo;
        }

        private LyncConversation Parked(string orbit)
        {
            var conversation = Client.FindOrbit(orbit)?.Parked;
            if (conversation == null)
            {
                throw new InvalidOperationException("No call is parked on " + orbit + ".");
            }
            return conversation;
        }

        #endregion
    }
}
