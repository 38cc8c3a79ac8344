// Stand-in for the Lync client SDK (Microsoft.Lync.Model.Conversation), written from the calls of SkypeClient.Connector.
// Conversations with their participants, properties and park; the modalities are in Modality.cs.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Lync.Model.Conversation.AudioVideo;

namespace Microsoft.Lync.Model.Conversation
{
    public enum ConversationState
    {
        Inactive,
        Active,
        Parked,
        Terminated
    }

    public enum ConversationProperty
    {
        ConversationId,
        CallParkOrbit
    }

    public enum ConversationStateChangeProperty
    {
        SfBConversationEventReason,
        ParticipantUri
    }

    public enum ConversationAction
    {
        Park
    }

    public enum ParticipantProperty
    {
        ReferredBy,
        CounterPartyInfo,
        LocalizedCallingGroupName
    }

    public class ConversationManager
    {
        private readonly LyncClient m_client;
        private readonly List<Conversation> m_conversations = new List<Conversation>();

        internal ConversationManager(LyncClient client)
        {
            m_client = client;
        }

        public event EventHandler<ConversationManagerEventArgs> ConversationAdded;

        /// <summary>
        /// Conversations that have not ended.
        /// </summary>
        public IEnumerable<Conversation> Conversations
        {
            get { lock (m_client.Sync) { return m_conversations.ToList(); } }
        }

        /// <summary>
        /// A new conversation holding only the user.
        /// </summary>
        public Conversation AddConversation()
        {
            return Add(new Conversation(m_client, this));
        }

        internal Conversation Add(Conversation conversation)
        {
            lock (m_client.Sync)
            {
                m_conversations.Add(conversation);
            }
            ConversationAdded?.Invoke(this, new ConversationManagerEventArgs(conversation));
            return conversation;
        }

        internal void Remove(Conversation conversation)
        {
            lock (m_client.Sync)
            {
                m_conversations.Remove(conversation);
            }
        }
    }

    public class ConversationManagerEventArgs : EventArgs
    {
        internal ConversationManagerEventArgs(Conversation conversation)
        {
            Conversation = conversation;
        }

        public Conversation Conversation { get; }
    }

    public class Conversation
    {
        private readonly ConversationManager m_manager;
        private readonly List<Participant> m_participants = new List<Participant>();

        internal Conversation(LyncClient client, ConversationManager manager)
        {
            Client = client;
            m_manager = manager;
            State = ConversationState.Active;
            Properties = new Dictionary<ConversationProperty, object>
            {
                { ConversationProperty.ConversationId, Guid.NewGuid().ToString() },
                { ConversationProperty.CallParkOrbit, null }
            };
            SelfParticipant = new Participant(client.Self.Contact, true, null);
            m_participants.Add(SelfParticipant);
            Modalities = new Dictionary<ModalityTypes, Modality>
            {
                { ModalityTypes.AudioVideo, new Modality(this) },
                { ModalityTypes.InstantMessage, new InstantMessageModality(this) }
            };
        }

        internal LyncClient Client { get; }

        public IDictionary<ConversationProperty, object> Properties { get; }

        public ConversationState State { get; private set; }

        public IDictionary<ModalityTypes, Modality> Modalities { get; }

        public IEnumerable<Participant> Participants
        {
            get { lock (Client.Sync) { return m_participants.ToList(); } }
        }

        public Participant SelfParticipant { get; }

        public event EventHandler<ConversationStateChangedEventArgs> StateChanged;

        public event EventHandler<ParticipantCollectionChangedEventArgs> ParticipantAdded;

        public event EventHandler<ParticipantCollectionChangedEventArgs> ParticipantRemoved;

        public Participant AddParticipant(Contact contact)
        {
            return Add(new Participant(contact, false, null));
        }

        /// <summary>
        /// The participant is the endpoint's contact; a call then goes to that endpoint.
        /// </summary>
        public Participant AddParticipant(ContactEndpoint endpoint)
        {
            return Add(new Participant(Client.ContactManager.GetContactByUri(endpoint.Uri), false, endpoint));
        }

        /// <summary>
        /// Ends the conversation, and the call in it, even a parked one.
        /// </summary>
        public void End()
        {
            if (State == ConversationState.Terminated)
            {
                throw new InvalidOperationException("The conversation has already ended.");
            }
            Modalities[ModalityTypes.AudioVideo].Hangup();
            LeaveOrbit();
            SetState(ConversationState.Terminated);
        }

        public bool CanInvoke(ConversationAction action)
        {
            return action == ConversationAction.Park && State == ConversationState.Active && Modalities[ModalityTypes.AudioVideo].InCall;
        }

        /// <summary>
        /// The call goes to a park orbit: it leaves the user's audio (Disconnected) and the
        /// conversation is Parked, with the orbit in Properties[CallParkOrbit].
        /// </summary>
        public IAsyncResult BeginPark(AsyncCallback callback, object state)
        {
            return AsyncOperation.Start(() =>
            {
                if (!CanInvoke(ConversationAction.Park))
                {
                    throw new InvalidOperationException("Only a connected or held call can be parked.");
                }
                Properties[ConversationProperty.CallParkOrbit] = Client.AllocateOrbit(this);
                Modalities[ModalityTypes.AudioVideo].SetState(ModalityState.Disconnected);
                SetState(ConversationState.Parked);
            }, callback, state);
        }

        public void EndPark(IAsyncResult asyncResult)
        {
            AsyncOperation.End(asyncResult);
        }

        #region Stand-in internals

        /// <summary>
        /// The other party (the first participant that is not the user).
        /// </summary>
        internal Participant Remote => Participants.FirstOrDefault(p => !p.IsSelf);

        internal Participant Add(Participant participant)
        {
            lock (Client.Sync)
            {
                m_participants.Add(participant);
            }
            ParticipantAdded?.Invoke(this, new ParticipantCollectionChangedEventArgs(participant));
            return participant;
        }

        internal void Remove(Participant participant)
        {
            lock (Client.Sync)
            {
                m_participants.Remove(participant);
            }
            ParticipantRemoved?.Invoke(this, new ParticipantCollectionChangedEventArgs(participant));
        }

        /// <summary>
        /// The parked call leaves its orbit; the conversation moves to the given state, saying why
        /// and who took the call (no one when the caller hung up).
        /// </summary>
        internal void LeaveOrbit(ConversationState state, string reason, string participantUri)
        {
            LeaveOrbit();
            SetState(state, reason, participantUri);
        }

        private void LeaveOrbit()
        {
            var orbit = Properties[ConversationProperty.CallParkOrbit] as CallParkOrbit;
            if (orbit != null)
            {
                orbit.Parked = null;
            }
        }

        internal void SetState(ConversationState state, string reason = null, string participantUri = null)
        {
            ConversationState old;
            lock (Client.Sync)
            {
                old = State;
                if (old == state || old == ConversationState.Terminated)
                {
                    return;
                }
                State = state;
            }
            if (state == ConversationState.Terminated)
            {
                m_manager.Remove(this);
            }
            StateChanged?.Invoke(this, new ConversationStateChangedEventArgs(old, state, reason, participantUri));
        }

        #endregion
    }

    public class ConversationStateChangedEventArgs : EventArgs
    {
        internal ConversationStateChangedEventArgs(ConversationState oldState, ConversationState newState, string reason, string participantUri)
        {
            OldState = oldState;
            NewState = newState;
            Properties = new Dictionary<ConversationStateChangeProperty, object>
            {
                { ConversationStateChangeProperty.SfBConversationEventReason, reason },
                { ConversationStateChangeProperty.ParticipantUri, participantUri }
            };
        }

        public ConversationState OldState { get; }

        public ConversationState NewState { get; }

        public IDictionary<ConversationStateChangeProperty, object> Properties { get; }
    }

    public class Participant
    {
        internal Participant(Contact contact, bool isSelf, ContactEndpoint endpoint)
        {
            Contact = contact;
            IsSelf = isSelf;
            Endpoint = endpoint;
            Properties = new Dictionary<ParticipantProperty, object>
            {
                { ParticipantProperty.ReferredBy, null },
                { ParticipantProperty.CounterPartyInfo, null },
                { ParticipantProperty.LocalizedCallingGroupName, null }
            };
        }

        public Contact Contact { get; }

        public bool IsSelf { get; }

        public IDictionary<ParticipantProperty, object> Properties { get; }

        /// <summary>
        /// The endpoint a call to this participant goes to, if one was chosen.
        /// </summary>
        internal ContactEndpoint Endpoint { get; }
    }

    public class ParticipantCollectionChangedEventArgs : EventArgs
    {
        internal ParticipantCollectionChangedEventArgs(Participant participant)
        {
            Participant = participant;
        }

        public Participant Participant { get; }
    }
}

namespace Microsoft.Lync.Model.Conversation.AudioVideo
{
    [Flags]
    public enum TransferOptions
    {
        None = 0,
        PreferDialOutAsPrivate = 1,
        PreferConsultativeTransfer = 2
    }

    /// <summary>
    /// Where a parked call waits: the number to dial for it and the address that retrieves it.
    /// </summary>
    public class CallParkOrbit
    {
        internal CallParkOrbit(string friendlyOrbit, string safeRetrieveUri, Conversation parked)
        {
            FriendlyOrbit = friendlyOrbit;
            SafeRetrieveUri = safeRetrieveUri;
            Parked = parked;
        }

        public string FriendlyOrbit { get; }

        public string SafeRetrieveUri { get; }

        /// <summary>
        /// The parked conversation, null once the call has left the orbit.
        /// </summary>
        internal Conversation Parked { get; set; }
    }
}
