// Stand-in for the Lync client SDK (Microsoft.Lync.Model.Conversation), written from the calls of SkypeClient.Connector.
// The audio/video modality (its state moves as the connector and the far ends act) and instant messages.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Lync.Model.Conversation.AudioVideo;

namespace Microsoft.Lync.Model.Conversation
{
    public enum ModalityTypes
    {
        AudioVideo,
        InstantMessage
    }

    public enum ModalityState
    {
        Invalid,
        Disconnected,
        Connecting,
        Notified,
        ConnectingToCaller,
        Connected,
        OnHold,
        Transferring
    }

    public enum ModalityAction
    {
        Connect,
        Disconnect,
        Hold,
        Retrieve,
        Transfer,
        PrepareForTransfer,
        ConsultativeTransfer
    }

    public enum ModalityDisconnectReason
    {
        None
    }

    public enum InstantMessageContentType
    {
        Html
    }

    /// <summary>
    /// The audio/video modality of a conversation (the connector reaches it as a Modality).
    /// Begin* calls complete on the thread pool: the state moves, then the callback runs.
    /// </summary>
    public class Modality
    {
        private readonly Conversation m_conversation;
        private AsyncOperation m_transfer;
        private string m_transferTarget;

        internal Modality(Conversation conversation)
        {
            m_conversation = conversation;
            State = ModalityState.Disconnected;
        }

        public ModalityState State { get; private set; }

        public IDictionary<string, object> Properties { get; } = new Dictionary<string, object>();

        /// <summary>
        /// The endpoint the call went to, when one was chosen.
        /// </summary>
        public ContactEndpoint Endpoint { get; private set; }

        public Participant Participant => m_conversation.SelfParticipant;

        public event EventHandler<ModalityStateChangedEventArgs> ModalityStateChanged;

        public bool CanInvoke(ModalityAction action)
        {
            switch (action)
            {
                case ModalityAction.Connect:
                    return State == ModalityState.Notified || (State == ModalityState.Disconnected && m_conversation.Remote != null);
                case ModalityAction.Disconnect:
                    return State != ModalityState.Disconnected && State != ModalityState.Invalid;
                case ModalityAction.Hold:
                    return State == ModalityState.Connected;
                case ModalityAction.Retrieve:
                    return State == ModalityState.OnHold;
                default:
                    return InCall;
            }
        }

        /// <summary>
        /// Answers a ringing call (also a parked call ringing back), holding any other call.
        /// </summary>
        public void Accept()
        {
            Check(ModalityAction.Connect, State == ModalityState.Notified);
            m_conversation.Client.HoldOtherCalls(this);
            if (m_conversation.State == ConversationState.Parked)
            {
                m_conversation.LeaveOrbit(ConversationState.Active, null, null);
            }
            SetState(ModalityState.Connecting);
            SetState(ModalityState.Connected);
        }

        /// <summary>
        /// Calls the other participant: Connecting until the far end answers or refuses
        /// (LyncClientDriver). A park orbit's retrieve address whose call has gone refuses at once.
        /// </summary>
        public IAsyncResult BeginConnect(AsyncCallback callback, object state)
        {
            return AsyncOperation.Start(() =>
            {
                var remote = m_conversation.Remote;
                Check(ModalityAction.Connect, State == ModalityState.Disconnected && remote != null);
                m_conversation.Client.HoldOtherCalls(this);
                Endpoint = remote.Endpoint;
                SetState(ModalityState.Connecting);

                var orbit = m_conversation.Client.FindOrbit(remote.Contact.Uri);
                if (orbit != null && orbit.Parked == null)
                {
                    Hangup();
                    throw new LyncClientException("No call is parked on " + orbit.FriendlyOrbit + ".");
                }
            }, callback, state);
        }

        public void EndConnect(IAsyncResult asyncResult)
        {
            AsyncOperation.End(asyncResult);
        }

        public IAsyncResult BeginDisconnect(ModalityDisconnectReason reason, AsyncCallback callback, object state)
        {
            return AsyncOperation.Start(() =>
            {
                Check(ModalityAction.Disconnect, CanInvoke(ModalityAction.Disconnect));
                Hangup();
            }, callback, state);
        }

        public void EndDisconnect(IAsyncResult asyncResult)
        {
            AsyncOperation.End(asyncResult);
        }

        public IAsyncResult BeginHold(AsyncCallback callback, object state)
        {
            return AsyncOperation.Start(() =>
            {
                Check(ModalityAction.Hold, CanInvoke(ModalityAction.Hold));
                SetState(ModalityState.OnHold);
            }, callback, state);
        }

        public void EndHold(IAsyncResult asyncResult)
        {
            AsyncOperation.End(asyncResult);
        }

        public IAsyncResult BeginRetrieve(AsyncCallback callback, object state)
        {
            return AsyncOperation.Start(() =>
            {
                Check(ModalityAction.Retrieve, CanInvoke(ModalityAction.Retrieve));
                m_conversation.Client.HoldOtherCalls(this);
                SetState(ModalityState.Connected);
            }, callback, state);
        }

        public void EndRetrieve(IAsyncResult asyncResult)
        {
            AsyncOperation.End(asyncResult);
        }

        /// <summary>
        /// Offers the other party to the contact; the transfer completes when the target answers
        /// and fails when it refuses (LyncClientDriver). Until then the call stays as it is.
        /// </summary>
        public IAsyncResult BeginTransfer(Contact contact, TransferOptions options, AsyncCallback callback, object state)
        {
            return Transfer(contact.Uri, callback, state);
        }

        public IAsyncResult BeginTransfer(ContactEndpoint endpoint, TransferOptions options, AsyncCallback callback, object state)
        {
            return Transfer(endpoint.Uri, callback, state);
        }

        /// <summary>
        /// targetState is the state of the call at the target (Connected); properties holds the
        /// target's address.
        /// </summary>
        public void EndTransfer(out ModalityState targetState, out IList<string> properties, IAsyncResult asyncResult)
        {
            var result = (KeyValuePair<ModalityState, IList<string>>)AsyncOperation.End(asyncResult);
            targetState = result.Key;
            properties = result.Value;
        }

        /// <summary>
        /// Joins the other party of this call and of the given conversation (both connected or
        /// held), and leaves both calls.
        /// </summary>
        public IAsyncResult BeginConsultativeTransfer(Conversation conversation, TransferOptions options, AsyncCallback callback, object state)
        {
            return AsyncOperation.Start(() =>
            {
                var other = conversation.Modalities[ModalityTypes.AudioVideo];
                Check(ModalityAction.ConsultativeTransfer, InCall && other.InCall && other != this);
                var target = conversation.Remote.Contact.Uri;
                SetState(ModalityState.Transferring);
                other.SetState(ModalityState.Transferring);
                m_conversation.Client.Record(m_conversation.Client.Transfers, m_conversation.Remote.Contact.Uri, target);
                Hangup();
                other.Hangup();
                return new KeyValuePair<ModalityState, IList<string>>(ModalityState.Connected, new List<string> { target });
            }, callback, state);
        }

        public void EndConsultativeTransfer(out ModalityState targetState, out IList<string> properties, IAsyncResult asyncResult)
        {
            EndTransfer(out targetState, out properties, asyncResult);
        }

        #region Stand-in internals

        internal bool InCall => State == ModalityState.Connected || State == ModalityState.OnHold;

        private IAsyncResult Transfer(string target, AsyncCallback callback, object state)
        {
            lock (m_conversation.Client.Sync)
            {
                Check(ModalityAction.Transfer, InCall && m_transfer == null);
                m_transferTarget = target;
                return m_transfer = AsyncOperation.Pending(callback, state);
            }
        }

        internal bool IsTransferringTo(string uri)
        {
            return m_transfer != null && string.Equals(m_transferTarget, uri, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// The transfer target answers (the other party goes to it and this call ends) or refuses
        /// (the call stays).
        /// </summary>
        internal void TargetAnswered(bool answered)
        {
            AsyncOperation transfer;
            lock (m_conversation.Client.Sync)
            {
                transfer = m_transfer;
                m_transfer = null;
            }
            if (transfer == null)
            {
                return;
            }
            if (!answered)
            {
                transfer.Complete(null, new LyncClientException(m_transferTarget + " did not take the call."));
                return;
            }
            SetState(ModalityState.Transferring);
            m_conversation.Client.Record(m_conversation.Client.Transfers, m_conversation.Remote.Contact.Uri, m_transferTarget);
            Hangup();
            transfer.Complete(new KeyValuePair<ModalityState, IList<string>>(ModalityState.Connected, new List<string> { m_transferTarget }), null);
        }

        /// <summary>
        /// The far end of this outgoing call answers; a park orbit's retrieve address answers with
        /// the parked caller, who leaves the orbit.
        /// </summary>
        internal void Answered()
        {
            var remote = m_conversation.Remote;
            var parked = m_conversation.Client.FindOrbit(remote.Contact.Uri)?.Parked;
            if (parked != null)
            {
                var caller = parked.Remote;
                var pickedUp = new Participant(caller.Contact, false, null);
                foreach (var property in caller.Properties)
                {
                    pickedUp.Properties[property.Key] = property.Value;
                }
                m_conversation.Remove(remote);
                m_conversation.Add(pickedUp);
            }
            SetState(ModalityState.Connected);
            parked?.LeaveOrbit(ConversationState.Inactive, "Retrieved", m_conversation.Client.Self.Contact.Uri);
        }

        private void Check(ModalityAction action, bool allowed)
        {
            if (!allowed)
            {
                throw new InvalidOperationException(action + " is not possible while the call is " + State + ".");
            }
        }

        /// <summary>
        /// The call ends (from either end); so does the conversation, unless the call is parked.
        /// </summary>
        internal void Hangup()
        {
            TargetAnswered(false);
            SetState(ModalityState.Disconnected);
            if (m_conversation.State == ConversationState.Active)
            {
                m_conversation.SetState(ConversationState.Terminated);
            }
        }

        internal void SetState(ModalityState state)
        {
            ModalityState old;
            lock (m_conversation.Client.Sync)
            {
                old = State;
                if (old == state)
                {
                    return;
                }
                State = state;
            }
            ModalityStateChanged?.Invoke(this, new ModalityStateChangedEventArgs(old, state));
        }

        internal Conversation Conversation => m_conversation;

        #endregion
    }

    public class InstantMessageModality : Modality
    {
        internal InstantMessageModality(Conversation conversation) : base(conversation)
        {
        }

        /// <summary>
        /// Sends the message to every other participant (LyncClientDriver.MessagesTo shows it).
        /// </summary>
        public IAsyncResult BeginSendMessage(IDictionary<InstantMessageContentType, string> message, AsyncCallback callback, object state)
        {
            return AsyncOperation.Start(() =>
            {
                var recipients = Conversation.Participants.Where(p => !p.IsSelf).ToList();
                if (recipients.Count == 0)
                {
                    throw new InvalidOperationException("The conversation has no one to send to.");
                }
                SetState(ModalityState.Connected);
                foreach (var recipient in recipients)
                {
                    foreach (var text in message.Values)
                    {
                        Conversation.Client.Record(Conversation.Client.Messages, recipient.Contact.Uri, text);
                    }
                }
            }, callback, state);
        }

        public void EndSendMessage(IAsyncResult asyncResult)
        {
            AsyncOperation.End(asyncResult);
        }
    }

    public class ModalityStateChangedEventArgs : EventArgs
    {
        internal ModalityStateChangedEventArgs(ModalityState oldState, ModalityState newState)
        {
            OldState = oldState;
            NewState = newState;
        }

        public ModalityState OldState { get; }

        public ModalityState NewState { get; }
    }
}
