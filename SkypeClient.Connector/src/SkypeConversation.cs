/*
 * Wraps one Lync client conversation as a console call and translates library events into calls on
 * the event sink. Conversation, participant, contact and audio/video modality events drive these
 * sink calls, including connecting, notified, connected, hold, transfer, park orbit on/off and
 * termination. Call-control methods first check the action with CanInvokeFeature or CanInvoke.
 * They then start an asynchronous Begin* operation whose callback calls the matching End* and only
 * logs failures. Park progress lives in m_parkContextData, which is shared by the park requests,
 * the conversation state handlers and the connect path. m_modalityState filters out repeated
 * modality notifications. TerminateConversation unhooks every handler and raises
 * ConversationTerminated, so no sink calls follow it except those made in the same handler.
 */
using Contracts;
using Contracts.Preference;
using Contracts.Skype_Connector;
using Contracts.Skype_Connector.Enums;
using Contracts.Skype_Connector.Interfaces;
using Localisation.Globalisation;
using Microsoft.Lync.Model;
using Microsoft.Lync.Model.Conversation;
using Microsoft.Lync.Model.Conversation.AudioVideo;
using SkypeClient.Connector.Contacts;
using SkypeClient.Connector.Delegator;
using SkypeClient.Connector.Park;
using SkypeClient.Connector.Queue;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace SkypeClient.Connector
{
	internal class SkypeConversation : ISkypeConversation
	{
		/// <summary>
		/// Starts true and is cleared when the call is parked or when this conversation is used to
		/// unpark another call; CheckCallFlag(NewCall) reports it.
		/// </summary>
		private bool m_newConversation;
		// For inbound calls we may or may not know who the caller is e.g.: hidden 
		// number or a number not in contacts. For outbound calls we know who the 
		// caller is by definition.
		private bool m_callerKnown;
		/// <summary>
		/// Set by the queue detector when the call is Notified, copied from the parked conversation
		/// in UnParkCall, and replaced by UpdateQueue.
		/// </summary>
		private string m_queueName;
		/// <summary>
		/// Taken from the conversation's properties, or a generated GUID when that property is
		/// missing or blank, so GetCallData always returns a non-empty id.
		/// </summary>
		private string m_conversationId;
		/// <summary>
		/// The remote party as seen by the console: a conference contact when there is more than
		/// one non-self participant, otherwise a single contact. ConversationParticipantAdded
		/// rebuilds it.
		/// </summary>
		private ISkypeContact m_participant;
		public CallRef CallReference { get; }
		private readonly Conversation m_conversation;
		public ConversationState State => m_conversation.State;
		private readonly LyncClient m_skypeClient;
		private readonly ISkypeQueueDetector m_skypeQueueDetector;
		private readonly ContactManager m_contactManager;
		private readonly ISkypeClientConnectorEvents m_eventSink;
		private readonly SkypeDelegatorClient m_delegatorClient;
		private readonly ILogger m_logger;
		private readonly IResourceLookup m_resourceLookup;
		/// <summary>
		/// Last modality state passed on to the sink. Invalid is the starting value, so the first
		/// real state always gets past the repeat check in SendModalityState.
		/// </summary>
		private ModalityState m_modalityState = ModalityState.Invalid;
		private readonly Modality m_avModality;
		public ModalityState AvModalityState => m_avModality.State;
		/// <summary>
		/// Static, so it is shared by every instance; each constructor takes the next value, so the
		/// first conversation gets reference 1.
		/// </summary>
		private static int m_nextCallRef;
		/// <summary>
		/// Null when no park is in progress. ParkCall, ParkFor and ImNotifyParkFor create it, it is
		/// rebuilt when the call reaches Parked, its status changes on pickup or hang-up, and
		/// ResetParkContextData drops it once the call connects.
		/// </summary>
		private ParkContextData m_parkContextData;
		private readonly IPreferenceManager m_preferences;
		private readonly ITaskSequencer m_taskSequencer;

		#region Constructor

		public SkypeConversation(
			Conversation conversation,
			LyncClient skypeClient,
			ISkypeQueueDetector skypeQueueDetector,
			ISkypeClientConnectorEvents eventSink,
			SkypeDelegatorClient delegatorClient,
			ILogger logger,
			IResourceLookup resourceLookup,
			IPreferenceManager preferences,
			ITaskSequencer taskSequencer)
		{
			m_logger = logger;
			m_resourceLookup = resourceLookup;
			m_preferences = preferences;
			m_taskSequencer = taskSequencer;

			m_newConversation = true;
			m_callerKnown = true;

			// The increment is atomic, so conversations built on different threads still get
			// distinct references.
			CallReference = new CallRef(Interlocked.Increment(ref m_nextCallRef));
			m_conversationId = conversation.Properties[ConversationProperty.ConversationId] as string;
			if (string.IsNullOrWhiteSpace(m_conversationId))
			{
				m_conversationId = Guid.NewGuid().ToString();
				logger.Warning($"The conversaton id has not been present, so create one <{m_conversationId}> for the conversation");
			}
			logger.Trace("Conversation:[{0}] has been assigned a call reference of [{1}]", m_conversationId, CallReference);

			m_conversation = conversation;
			m_skypeClient = skypeClient;
			m_skypeQueueDetector = skypeQueueDetector;
			m_contactManager = skypeClient.ContactManager;
			// These three handlers are removed again in TerminateConversation; anything added here
			// must also be removed there.
			m_conversation.StateChanged += ConversationStateChanged;
			m_conversation.ParticipantRemoved += ConversationParticipantRemoved;
			m_conversation.ParticipantAdded += ConversationParticipantAdded;
			m_eventSink = eventSink;
			m_delegatorClient = delegatorClient;

			m_avModality = conversation.Modalities[ModalityTypes.AudioVideo];

			if (logger.CanLog(LoggingLevel.Excess))
			{
				logger.Excess("====================== Conversation Properties =============================");
				logger.Excess(DumpAllConversationProperties().ToString());
				logger.Excess("====================== Modality Properties =============================");
				logger.Excess(DumpAllModalityProperties().ToString());
			}

			// Self is already excluded by GetParticipants. Materialising the list means the count
			// and the selection use the same snapshot. For example, two remote parties give a
			// conference contact, while zero give a SkypeContact built from a null contact.
			var participants = GetParticipants().ToList();
			if (participants.Count() > 1)
				m_participant = new SkypeConferenceContact(participants.Select(p => p.Contact));
			else
				m_participant = new SkypeContact(participants.Select(p => p.Contact).FirstOrDefault());

			// Each remote contact is watched for detail changes. ConversationParticipantRemoved
			// and TerminateConversation unsubscribe again.
			foreach (var p in participants)
			{
				p.Contact.ContactInformationChanged += ParticipantContactInformationChanged;
			}

			if (m_avModality != null)
			{
				m_avModality.ModalityStateChanged += AvModalityStateChanged;
				// The handler attached above only sees later changes, so a live state the call is
				// already in (for example an inbound call that is already Notified) is reported
				// now. Disconnected is skipped so an idle conversation does not report a drop.
				if (m_avModality.State != ModalityState.Disconnected)
				{
					SendModalityState(m_avModality.State);
				}
			}
		}

		/// <summary>
		/// Read from preferences on every use, so a changed setting applies to the next transfer
		/// without rebuilding the conversation.
		/// </summary>
		private BlindTransferMode BlindType => m_preferences.SkypePreferences.BlindTransferMode;

		/// <summary>
		/// DialOutAsPrivate is set in Lync's Skype plugin code as a conversation lifetime property.
		/// The default flag for transfer action in Lync's Skype plugin code is ad hoc but as of now it seems to be no immediate impact.
		/// As long as the dial out action happens within the same conversation session.
		/// </summary>
		/// <returns></returns>
		private Microsoft.Lync.Model.Conversation.AudioVideo.TransferOptions GetTransferOption()
		{
			return GetTransferOption(null);
		}

		/// <summary>
		/// Chooses the transfer option from the preference and the target. Standard mode with a
		/// non-voicemail or null endpoint gives PreferDialOutAsPrivate. A voicemail endpoint, or
		/// any other mode, gives PreferConsultativeTransfer.
		/// </summary>
		private Microsoft.Lync.Model.Conversation.AudioVideo.TransferOptions GetTransferOption(ContactEndpoint endpoint)
		{
			return ((BlindType == BlindTransferMode.Standard) && (endpoint?.Type != ContactEndpointType.VoiceMail))
				? TransferOptions.PreferDialOutAsPrivate
				: TransferOptions.PreferConsultativeTransfer;
		}

		/// <summary>
		/// Rebuilds the remote party the same way the constructor does, then compares Ids
		/// ordinally. The sink is only told when the Id actually changes, for example when a second
		/// remote party turns a single contact into a conference contact.
		/// </summary>
		private void ConversationParticipantAdded(object sender, ParticipantCollectionChangedEventArgs e)
		{
			var participants = GetParticipants().ToList();
			m_logger.Trace($"[{CallReference}] has added a new participant:<{e.Participant.Contact.Uri}> IsSelf:<{e.Participant.IsSelf}> OtherParticipatn(s):<{participants.Count}>");

			ISkypeContact participant;
			if (participants.Count() > 1)
				participant = new SkypeConferenceContact(participants.Select(p => p.Contact));
			else
				participant = new SkypeContact(participants.Select(p => p.Contact).FirstOrDefault());

			if (participant.Id.Equals(m_participant.Id, StringComparison.Ordinal))
				return; // Not change of remote party

			m_logger.Trace($"[{CallReference}] The remote party has changed from <{m_participant.Id}> to <{participant.Id}>");
			m_participant = participant;
			// An empty list of changed fields tells the sink that the whole party changed, not
			// particular contact details.
			m_eventSink.OnCallParticipantContactChanged(this, Enumerable.Empty<SkypeContactInformationType>());
		}

		/// <summary>
		/// Stops watching the removed participant's contact details, matching it against the
		/// current participants by exact Uri.
		/// </summary>
		private void ConversationParticipantRemoved(object sender, ParticipantCollectionChangedEventArgs e)
		{
			m_logger.Trace($"[{CallReference}] has removed a participant [{e.Participant.Contact.Uri}]");
			var p = m_conversation.Participants.FirstOrDefault(p1 => string.Equals(p1.Contact.Uri, e.Participant.Contact.Uri, StringComparison.Ordinal));
			if (p != null)
				p.Contact.ContactInformationChanged -= ParticipantContactInformationChanged;
		}

		/// <summary>
		/// Lazily filtered, so each enumeration reflects the participants at that moment.
		/// </summary>
		public IEnumerable<Participant> GetParticipants()
		{
			return m_conversation.Participants.Where(p => !p.IsSelf);
		}

		public Participant SelfParticipant => m_conversation.SelfParticipant;

		/// <summary>
		/// Only single-party calls forward detail changes. The library's information types are cast
		/// value by value to the connector's enum.
		/// </summary>
		private void ParticipantContactInformationChanged(object sender, ContactInformationChangedEventArgs e)
		{
			if (GetParticipants().Count() > 1)
				return; // Can't get caller info from multi-party calls

			var changedInformation = e.ChangedContactInformation.Select(i => (SkypeContactInformationType)i);
			m_eventSink.OnCallParticipantContactChanged(this, changedInformation);
		}

		/// <summary>
		/// Logs the change, dumps full properties at Excess level, then hands the new state to
		/// SendModalityState, which drops repeats.
		/// </summary>
		private void AvModalityStateChanged(object sender, ModalityStateChangedEventArgs e)
		{
			m_logger.Trace("AudioVideo state changed:[{0}] Old:<{1}>  New:<{2}>", 
				CallReference, e.OldState, e.NewState);

			if (m_logger.CanLog(LoggingLevel.Excess))
			{
				m_logger.Excess("====================== Conversation Properties =============================");
				m_logger.Excess(DumpAllConversationProperties().ToString());
				m_logger.Excess("====================== Modality Properties =============================");
				m_logger.Excess(DumpAllModalityProperties().ToString());
			}

			SendModalityState(e.NewState);
		}

		private void SendModalityState(ModalityState modalityState)
		{
			// Repeated states are dropped, so each distinct modality state reaches the console
			// only once. ResendState clears the stored state before coming here, so it always
			// emits the live one.
			if (m_modalityState == modalityState)
			{
				// No change, so don't propagate anything
				return;
			}
			m_modalityState = modalityState;

			// Stores the state before dispatching, so a sink call that re-enters with the same
			// state is ignored. States without a case are stored but not reported.
			switch (modalityState)
			{
				case ModalityState.Disconnected:
					m_eventSink.OnDisconnected(this);
					break;

				case ModalityState.Connecting:
					m_eventSink.OnConnecting(this);
					break;

				case ModalityState.Notified:
					// The queue is looked up before OnNotified so the sink can already read
					// QueueName while handling the notification.
					m_queueName = m_skypeQueueDetector.FindQueue(m_skypeClient, this);
					m_eventSink.OnNotified(this);
					break;

				case ModalityState.ConnectingToCaller:
					// ConnectingToCaller counts as connected only when a parked call is being
					// picked up. In every other case it is ignored and no sink call is made.
					if (m_parkContextData?.Status == ParkStatus.PickedUp)
						AvModalityIsConnected();
					break;

				case ModalityState.Connected:
					AvModalityIsConnected();
					break;

				case ModalityState.OnHold:
					m_eventSink.OnHold(this);
					break;
				case ModalityState.Transferring:
					m_eventSink.OnTransferring(this);
					break;
			}
		}

		/// <summary>
		/// Clears the park data after OnConnected, so the sink can still read park details such as
		/// the orbit while handling the connection.
		/// </summary>
		private void AvModalityIsConnected()
		{
			m_callerKnown = true; //we know who has conencted to consolation now so, regardless of how we made this test call back is confirmed.
			m_eventSink.OnConnected(this);
			ResetParkContextData();
		}

		/// <summary>
		/// Acts only while the conversation is Inactive. A positive delay schedules a second call
		/// with zero delay, which checks the state again when it runs. For example, 500 ms later
		/// the conversation ends only if it is still Inactive. Errors are logged and not rethrown.
		/// </summary>
		public void CloseConversation(int delayInMilliseconds)
		{
			try
			{
				m_logger.Trace($"CloseConversation => State:<{m_conversation.State}>");
				if (m_conversation.State == ConversationState.Inactive)
				{
					if (delayInMilliseconds > 0)
					{
						m_logger.Trace($"Will perform CloseConversation in {delayInMilliseconds}(ms)");
						m_taskSequencer.Schedule(delayInMilliseconds, () => { CloseConversation(0); });
					}
					else
					{
						m_logger.Trace($"conversation window is no longer required, closing:<{m_conversation.State}>");
						m_conversation.End();
					}
				}
			}
			catch (Exception ex)
			{
				// As we try and close more than one, we might try a close on a closed conversation...
				m_logger.Error($"Exception ending conversation:<{ex}>");
			}
		}

		/// <summary>
		/// Handles park and termination transitions. Active and Inactive matter only when leaving
		/// Parked, and other states are only logged.
		/// </summary>
		private void ConversationStateChanged(object sender, ConversationStateChangedEventArgs e)
		{
			m_logger.Trace("Conversation State Changed:[{0}] Old:<{1}>  New:<{2}>", 
				CallReference, e.OldState, e.NewState);

			if (m_logger.CanLog(LoggingLevel.Excess))
			{
				m_logger.Excess("====================== Conversation Properties =============================");
				m_logger.Excess(DumpAllConversationProperties().ToString());
				m_logger.Excess("====================== Modality Properties =============================");
				m_logger.Excess(DumpAllModalityProperties().ToString());
			}

			switch (e.NewState)
			{
				// There are at least 2 ways to park a call: a) via SkypeClient; b) via Delegator
				case ConversationState.Parked:
					ProcessActiveParkedCall(); //leave conersastion window open.
					break;
				case ConversationState.Active:
					if (e.OldState == ConversationState.Parked)
					{
						ProcessActiveUnparkedCall();
					}
					break;
				case ConversationState.Inactive:
					if (e.OldState == ConversationState.Parked)
					{
						ProcessInactiveParkedCall(e);
					}
					break;
				// Order: OnDisconnected, then handlers are unhooked and ConversationTerminated is
				// raised, then OffParkOrbit if the call was parked, and OnTerminated last.
				case ConversationState.Terminated:
					m_eventSink.OnDisconnected(this);
					TerminateConversation();
					if (e.OldState == ConversationState.Parked)
					{
						m_eventSink.OffParkOrbit(this);
					}
					m_eventSink.OnTerminated(this);
					break;
			}
		}

		/// <summary>
		/// When a ParkCall or ParkFor request was made first, the caller name and park-for contact
		/// are kept. A park started elsewhere has no context yet, so the caller is taken from the
		/// current participant. The orbit values may be null if the property is absent.
		/// </summary>
		private void ProcessActiveParkedCall()
		{
			m_newConversation = false;
			var callParkOrbit = m_conversation.Properties[ConversationProperty.CallParkOrbit] as CallParkOrbit;
			m_logger.Trace($"[{CallReference}]Call has been parked on FriendlyOrbit:<{callParkOrbit?.FriendlyOrbit}> SafeRetrieveUri:<{callParkOrbit?.SafeRetrieveUri}>");
			if (m_parkContextData == null)
				m_parkContextData = new ParkContextData(ParkStatus.Parked, m_participant.DisplayNames.FirstOrDefault(), callParkOrbit?.FriendlyOrbit, callParkOrbit?.SafeRetrieveUri);
			else
				m_parkContextData = new ParkContextData(ParkStatus.Parked, m_parkContextData.Caller, callParkOrbit?.FriendlyOrbit, callParkOrbit?.SafeRetrieveUri, m_parkContextData.ParkForContact);

			m_eventSink.OnParkOrbit(this);
			m_logger.Trace($"[{CallReference}]ProcessActiveParkedCall - {m_parkContextData}");
		}

		/// <summary>
		/// Marking the context PickedUp lets a later ConnectingToCaller modality state count as
		/// connected in SendModalityState.
		/// </summary>
		private void ProcessActiveUnparkedCall()
		{
			m_parkContextData?.UpdateStatus(ParkStatus.PickedUp);
			m_eventSink.OffParkOrbit(this); // the conversation won't end at theend of the transfer.
			m_logger.Trace($"[{CallReference}]The parked call should have been either recalled or picked up by console via Skype Client");
		}

		/// <summary>
		/// Chooses the park outcome from the participant that took the call. A blank Uri means
		/// CallerHungUp; a Uri equal to the park-for contact's Id (ignoring case) means
		/// PickedUpByParkFor; any other Uri means PickedUp. Each branch ends with OffParkOrbit.
		/// </summary>
		private void ProcessInactiveParkedCall(ConversationStateChangedEventArgs e)
		{
			var reason = e.Properties[ConversationStateChangeProperty.SfBConversationEventReason];
			var recalledBy = e.Properties[ConversationStateChangeProperty.ParticipantUri] as string;
			if (string.IsNullOrWhiteSpace(recalledBy))
			{
				m_parkContextData?.UpdateStatus(ParkStatus.CallerHungUp);
				m_logger.Trace($"[{CallReference}]The caller may have hung up the parked call. Sfb Reason:<{reason}>");
			}
			else if (recalledBy.Equals(m_parkContextData?.ParkForContact?.Id, StringComparison.OrdinalIgnoreCase))
			{
				m_parkContextData?.UpdateStatus(ParkStatus.PickedUpByParkFor);
				m_logger.Trace($"[{CallReference}]The parked call should have been picked up by the park-for destination <{recalledBy}>. Sfb Reason:<{reason}>");
			}
			else
			{
				m_parkContextData?.UpdateStatus(ParkStatus.PickedUp);
				m_logger.Trace($"[{CallReference}]The parked call should have been picked up by <{recalledBy}>. Sfb Reason:<{reason}>");
			}

			m_eventSink.OffParkOrbit(this);
		}

		/// <summary>
		/// Leaves context whose status is None in place. Any other status is logged and discarded.
		/// </summary>
		private void ResetParkContextData()
		{
			if (m_parkContextData != null && m_parkContextData.Status != ParkStatus.None)
			{
				m_logger.Trace($"[{CallReference}]ResetParkContextData - {m_parkContextData}");
				m_parkContextData = null;
			}
		}

		/// <summary>
		/// After this the instance gets no more library events. Listeners of ConversationTerminated
		/// receive this call's reference. It is reached from the Terminated state and from
		/// RemoveConversation.
		/// </summary>
		private void TerminateConversation()
		{
			m_conversation.StateChanged -= ConversationStateChanged;
			m_conversation.ParticipantRemoved -= ConversationParticipantRemoved;
			m_conversation.ParticipantAdded -= ConversationParticipantAdded;
			m_avModality.ModalityStateChanged -= AvModalityStateChanged;
			foreach (var p in GetParticipants())
			{
				p.Contact.ContactInformationChanged -= ParticipantContactInformationChanged;
			}

			ConversationTerminated?.Invoke(this, new ConversationTerminatedArgs(CallReference));
		}

		public event EventHandler<ConversationTerminatedArgs> ConversationTerminated;

		public Conversation Conversation => m_conversation;

		public override string ToString()
		{
			return $"Participant:{m_participant}";
		}

		#endregion

		#region ISkypeCall Implementation

		/// <summary>
		/// Reports a drop and detaches from the conversation without ending it and without
		/// OnTerminated or OffParkOrbit.
		/// </summary>
		public void RemoveConversation()
		{
			m_eventSink.OnDisconnected(this);
			TerminateConversation();
		}

		/// <summary>
		/// Runs the modality's Accept through a delegate's asynchronous invoke. The callback only
		/// logs completion, so a failure inside Accept is not reported here.
		/// </summary>
		public void AnswerCall()
		{
			if (!CanInvokeFeature(CallFeature.Answer))
				return;

			m_logger.Trace($"Answering Call:<{CallReference}>");
			Action action = new Action(m_avModality.Accept);
			try
			{
				action.BeginInvoke(OnCallAnswered, m_avModality);
			}
			catch (Exception ex)
			{
				m_logger.Error($"Exception answering call:{ex}");
			}
		}

		private void OnCallAnswered(IAsyncResult ar)
		{
			m_logger.Trace($"Answered Call:<{CallReference}> completed:<{ar.IsCompleted}>");
		}

		/// <summary>
		/// Starts an asynchronous disconnect. The resulting Disconnected state arrives through
		/// AvModalityStateChanged, not through this method.
		/// </summary>
		public void DropCall()
		{
			if (!CanInvokeFeature(CallFeature.DropCall))
				return;

			m_logger.Trace($"Dropping Call:<{CallReference}>");
			try
			{
				m_avModality.BeginDisconnect(ModalityDisconnectReason.None, OnCallDropped, m_avModality);
			}
			catch (Exception ex)
			{
				m_logger.Error($"Exception dropping call:{ex}");
			}
		}

		/// <summary>
		/// AsyncState carries the modality passed to BeginDisconnect, so EndDisconnect is called on
		/// the same object.
		/// </summary>
		private void OnCallDropped(IAsyncResult ar)
		{
			m_logger.Trace($"Call Dropped:<{CallReference}> completed:<{ar.IsCompleted}>");
			var modality = (Modality)ar.AsyncState;
			try
			{
				modality.EndDisconnect(ar);
			}
			catch (Exception ex)
			{
				m_logger.Error($"Exception ending drop call:{ex}");
			}
		}

		/// <summary>
		/// The context is created before BeginPark so that the Parked state handler finds the
		/// caller name. If the request cannot be started, the context is discarded again. Nothing
		/// happens when the conversation cannot be parked.
		/// </summary>
		public void ParkCall()
		{
			if (!m_conversation.CanInvoke(ConversationAction.Park))
				return;

			m_parkContextData = new ParkContextData(ParkStatus.Parking, m_participant.DisplayNames.FirstOrDefault());
			m_logger.Trace($"[{CallReference}]ParkCall - {m_parkContextData}");
			try
			{
				m_conversation.BeginPark(OnCallParked, null);
			}
			catch (Exception ex)
			{
				m_logger.Error($"[{CallReference}]Exception parking call:{ex}");
				ResetParkContextData();
			}
		}

		/// <summary>
		/// Same as ParkCall but also stores the target contact. ProcessInactiveParkedCall compares
		/// the retriever against it, and IsRecalled uses it for the recall source.
		/// </summary>
		public void ParkFor(ISkypeContact contact)
		{
			if (!m_conversation.CanInvoke(ConversationAction.Park))
				return;

			m_parkContextData = new ParkContextData(ParkStatus.ParkingFor, m_participant.DisplayNames.FirstOrDefault(), contact);
			m_logger.Trace($"[{CallReference}]ParkFor - {m_parkContextData}");
			try
			{
				m_conversation.BeginPark(OnCallParked, null);
			}
			catch (Exception ex)
			{
				m_logger.Error($"[{CallReference}]Exception parking for:{ex}");
				ResetParkContextData();
			}
		}

		/// <summary>
		/// Ends the park operation and logs any failure. The state change to Parked is handled
		/// separately by ConversationStateChanged.
		/// </summary>
		private void OnCallParked(IAsyncResult ar)
		{
			m_logger.Trace($"[{CallReference}]OnCallParked callback:<{CallReference}> completed:<{ar.IsCompleted}>");
			try
			{
				m_conversation.EndPark(ar);
			}
			catch (Exception ex)
			{
				m_logger.Error($"[{CallReference}]Exception OnCallParked callback: {ex}");
			}
		}

		/// <summary>
		/// Starts an asynchronous hold. OnHold reaches the sink through the modality state change,
		/// not from here.
		/// </summary>
		public void HoldCall()
		{
			if (!CanInvokeFeature(CallFeature.Hold))
				return;

			m_logger.Trace($"Holding Call:<{CallReference}>");
			try
			{
				m_avModality.BeginHold(OnCallHeld, m_avModality);
			}
			catch (Exception ex)
			{
				m_logger.Error($"Exception holding call:{ex}");
			}
		}

		private void OnCallHeld(IAsyncResult ar)
		{
			m_logger.Trace($"Call Held:<{CallReference}> completed:<{ar.IsCompleted}>");
			var modality = (Modality)ar.AsyncState;
			try
			{
				modality.EndHold(ar);
			}
			catch (Exception ex)
			{
				m_logger.Error($"Exception ending hold call:{ex}");
			}
		}

		/// <summary>
		/// Starts an asynchronous retrieve of a held call. The resulting Connected state reaches
		/// the sink through the modality handler.
		/// </summary>
		public void UnHoldCall()
		{
			if (!CanInvokeFeature(CallFeature.UnHold))
				return;

			m_logger.Trace($"Retrieving Call:<{CallReference}>");
			try
			{
				m_avModality.BeginRetrieve(OnCallRetrieved, m_avModality);
			}
			catch (Exception ex)
			{
				m_logger.Error($"Exception unholding call:{ex}");
			}
		}

		private void OnCallRetrieved(IAsyncResult ar)
		{
			m_logger.Trace($"Call Retrieved:<{CallReference}> completed:<{ar.IsCompleted}>");
			var modality = (Modality)ar.AsyncState;
			try
			{
				modality.EndRetrieve(ar);
			}
			catch (Exception ex)
			{
				m_logger.Error($"Exception ending unhold call:{ex}");
			}
		}

		/// <summary>
		/// Joins this call to the held conversation by a consultative transfer with no options. It
		/// requires the same permission as CompleteTransfer.
		/// </summary>
		public void JoinCalls(SkypeConversation held)
		{
			if (!CanInvokeFeature(CallFeature.CompleteTransfer))
				return;

			try
			{
				m_logger.Trace($"Joining Call:<{CallReference}> to Endpoint:<{held}>");
				try
				{
					m_avModality.BeginConsultativeTransfer(held.m_conversation, TransferOptions.None, OnJoinedCall, m_avModality);
				}
				catch (Exception ex)
				{
					m_logger.Error($"Exception joining call:{ex}");
				}
			}
			catch (Exception ex)
			{
				m_logger.Error($"Failed to join calls - [{ex.Message}]");
			}
		}

		/// <summary>
		/// Only ends the operation and logs a failure; the target state and properties are not
		/// used.
		/// </summary>
		private void OnJoinedCall(IAsyncResult ar)
		{
			m_logger.Trace($"Call Join:<{CallReference}> completed:<{ar.IsCompleted}>");
			try
			{
				((Modality)ar.AsyncState).EndConsultativeTransfer(out var targetState, out var properties, ar);

			}
			catch (Exception ex)
			{
				m_logger.Error($"Call joining failed - [{ex.Message}]");
			}
		}

		/// <summary>
		/// Resolves the address, then transfers to the matched endpoint if one exists, otherwise to
		/// the contact. On success it returns the resolved contact's Uri, which can differ from the
		/// address given. It returns an empty string when the transfer is not allowed or fails.
		/// </summary>
		internal string BlindTransfer(string address)
		{
			#region make a blind transfer

			try
			{
				var contact = TryGetContactEndpoint(address, out var endpoint);

				if (endpoint != null ? BlindTransfer(contact, endpoint) : BlindTransfer(contact))
				{
					return contact.Uri;
				}
			}
			catch (Exception ex)
			{
				m_logger.Error($"BlindTransfer - got exception: {ex}");
			}
			return string.Empty;

			#endregion
		}

		/// <summary>
		/// Returns the given contactId when a transfer to the contact's voicemail endpoint has
		/// started. It returns an empty string when the contact cannot be found, has no voicemail
		/// endpoint, the transfer is not allowed, or an exception occurs.
		/// </summary>
		internal string TransferToVoicemail(string contactId)
		{
			#region make a blind transfer for voicemail

			try
			{
				var contact = TryGetVoicemailEndpoint(contactId, out var endpoint);
				if (contact == null)
				{
					m_logger.Trace($"TransferToVoicemail - failed to find contact:[{contactId}]");
					return string.Empty;
				}
				if (endpoint == null)
				{
					m_logger.Trace($"TransferToVoicemail - No voicemail endpoint exists for contact:[{contactId}]");
					return string.Empty;
				}

				if (BlindTransfer(contact, endpoint))
				{
					return contactId;
				}
			}
			catch (Exception ex)
			{
				m_logger.Error($"TransferToVoicemail - got exception: {ex}");
			}
			return string.Empty;

			#endregion
		}

		/// <summary>
		/// True means the transfer was started and the sink was told OnPreparingToTransfer, not
		/// that it completed. A throwing BeginTransfer skips the sink call and returns false.
		/// </summary>
		private bool BlindTransfer(Contact contact)
		{
			try
			{
				if (!CanInvokeFeature(CallFeature.BlindTransfer))
					return false;

				m_logger.Trace($"BlindTransfer to contact <{contact.Uri}>");
				m_avModality.BeginTransfer(contact, GetTransferOption(), OnTransferCall, m_avModality);
				m_eventSink.OnPreparingToTransfer(this, new SkypeContact(contact));
				return true;
			}
			catch (Exception ex)
			{
				m_logger.Error($"BlindTransfer with contact got exception - {ex.Message}");
			}
			return false;
		}

		/// <summary>
		/// Same as the contact overload, but the option is chosen by the endpoint type, so
		/// voicemail endpoints use a consultative transfer option.
		/// </summary>
		private bool BlindTransfer(Contact contact, ContactEndpoint endpoint)
		{
			try
			{
				if (!CanInvokeFeature(CallFeature.BlindTransfer))
					return false;

				m_logger.Trace($"BlindTransfer to ContactEndpoint <{endpoint.Uri}>");
				m_avModality.BeginTransfer(endpoint, GetTransferOption(endpoint), OnTransferCall, m_avModality);
				m_eventSink.OnPreparingToTransfer(this, new SkypeContact(contact));
				return true;
			}
			catch (Exception ex)
			{
				m_logger.Error($"BlindTransfer with ContactEndpoint got exception - {ex.Message}");
			}
			return false;
		}

		/// <summary>
		/// Logs the transfer's target state and returned properties. Failures are logged only and
		/// are not reported to the sink.
		/// </summary>
		private void OnTransferCall(IAsyncResult ar)
		{
			m_logger.Trace($"Call Transfer:<{CallReference}> completed:<{ar.IsCompleted}>");
			try
			{
				((Modality)ar.AsyncState).EndTransfer(out var targetState, out var properties, ar);
				m_logger.Trace($"Call Transfer:<{CallReference}> targetState:<{targetState}> properties<{string.Join(",", properties)}>");
			}
			catch (Exception ex)
			{
				m_logger.Error($"Call Transfer failed - [{ex.Message}]");
			}
		}

		/// <summary>
		/// Hands the consultative conversation to this call's modality to finish a supervised
		/// transfer. The result is handled in OnCompleteTransfer.
		/// </summary>
		public void CompleteTransfer(SkypeConversation consultativeConv)
		{
			try
			{
				if (!CanInvokeFeature(CallFeature.CompleteTransfer))
					return;

				// Pass the consultative conversation to the pending modality for teh transfer.
				m_avModality.BeginConsultativeTransfer(consultativeConv.m_conversation, TransferOptions.None, OnCompleteTransfer, m_avModality);
			}
			catch (Exception ex)
			{
				m_logger.Error($"CompleteTransfer got exception - {ex}");
			}
		}

		public void ResendState()
		{
			// The hold state isn't preserved obey the instant messaging conversation disconnection - when this conversation is teh active 
			// one we need to rebroadcast the state in order to enable the media control buttons for eg.
			m_modalityState = ModalityState.Invalid;
			SendModalityState(m_avModality.State);
		}

		/// <summary>
		/// Blind and supervised transfer share one check that accepts either Transfer or
		/// PrepareForTransfer. Park is checked on the conversation, and the other features on the
		/// AV modality. Every refusal is logged, and unknown features return false.
		/// </summary>
		public bool CanInvokeFeature(CallFeature feature)
		{
			switch (feature)
			{
				case CallFeature.Park:
					bool canPark = m_conversation.CanInvoke(ConversationAction.Park);
					if (!canPark)
						m_logger.Trace("The conversation cannot be parked.");
					return canPark;
				case CallFeature.BlindTransfer:
				case CallFeature.SupervisedTransfer:
					bool canTransfer = m_avModality.CanInvoke(ModalityAction.Transfer) || m_avModality.CanInvoke(ModalityAction.PrepareForTransfer);
					if (!canTransfer)
						m_logger.Trace("The conversation av Modality cannot be transferred.");
					return canTransfer;
				case CallFeature.CompleteTransfer:
					bool canJoin = m_avModality.CanInvoke(ModalityAction.ConsultativeTransfer);
					if (!canJoin)
						m_logger.Trace("The conversation av Modality cannot be Consult And Transferred.");
					return canJoin;
				case CallFeature.Answer:
					bool canAnswer = m_avModality.CanInvoke(ModalityAction.Connect);
					if (!canAnswer)
						m_logger.Trace("The conversation av Modality cannot Connect.");
					return canAnswer;
				case CallFeature.DropCall:
					bool canDisconnect = m_avModality.CanInvoke(ModalityAction.Disconnect);
					if (!canDisconnect)
						m_logger.Trace("The conversation av Modality cannot Disconnect.");
					return canDisconnect;
				case CallFeature.Hold:
					bool canHold = m_avModality.CanInvoke(ModalityAction.Hold);
					if (!canHold)
						m_logger.Trace("The conversation av Modality cannot Hold.");
					return canHold;
				case CallFeature.UnHold:
					bool canUnhold = m_avModality.CanInvoke(ModalityAction.Retrieve);
					if (!canUnhold)
						m_logger.Trace("The conversation av Modality cannot Retrieve.");
					return canUnhold;
				default:
					return false;
			}
		}

		/// <summary>
		/// True only while the call is Parked and its modality is Notified, meaning the parked call
		/// is ringing back at the console. The source is the park-for contact's first display name,
		/// or "Park Orbit" when there is none.
		/// </summary>
		public bool IsRecalled(out string recalledFrom)
		{
			m_logger.Trace($"[{CallReference}]IsRecalled - ModalityState:<{m_modalityState}> ContextData:<{m_parkContextData}>");
			if (m_parkContextData != null && m_parkContextData.Status == ParkStatus.Parked && m_modalityState == ModalityState.Notified)
			{
				recalledFrom = m_parkContextData.ParkForContact?.DisplayNames.FirstOrDefault() ?? "Park Orbit";
				return true;
			}
			recalledFrom = null;
			return false;
		}

		/// <summary>
		/// CallIsDelegated only reports whether a delegator client was supplied. ManagedVoice is
		/// the exact inverse of Internal, so for example "SIP:x" counts as Internal and "tel:+100"
		/// as ManagedVoice.
		/// </summary>
		public bool CheckCallFlag(CallFlag flag)
		{
			switch (flag)
			{
				case CallFlag.CallerKnown:
					return m_callerKnown;
				case CallFlag.NewCall:
					return m_newConversation;
				case CallFlag.CallIsParkedFor:
					return m_parkContextData?.ParkForContact != null;
				case CallFlag.CallIsPickedUpByParkFor:
					return m_parkContextData?.Status == ParkStatus.PickedUpByParkFor;
				case CallFlag.CallIsDelegated:
					return m_delegatorClient != null;
				case CallFlag.Terminated:
					return m_conversation.State == ConversationState.Terminated;
				// An internal caller is a user of the client (sip:); the other calls (phone lines) are
				// the managed voice calls that the statistics count.
				case CallFlag.Internal:
					return m_participant.Id.StartsWith("sip:", StringComparison.OrdinalIgnoreCase);
				case CallFlag.ManagedVoice:
					return !CheckCallFlag(CallFlag.Internal);
				default:
					return false;
			}
		}

		/// <summary>
		/// Park values are null when no park context exists. Unknown types return an empty string
		/// rather than null.
		/// </summary>
		public string GetCallData(CallDataStringType type)
		{
			switch (type)
			{
				case CallDataStringType.CallerId:
					return m_participant.Id;
				case CallDataStringType.CallerName:
					return m_participant.DisplayNames.FirstOrDefault();
				case CallDataStringType.QueueName:
					return m_queueName;
				case CallDataStringType.ConversationId:
					return m_conversationId;
				case CallDataStringType.ParkFriendlyOrbit:
					return m_parkContextData?.FriendlyOrbit;
				case CallDataStringType.ParkSafeRetrieveUri:
					return m_parkContextData?.SafeRetrieveUri;
				case CallDataStringType.DelegatorUri:
					return m_delegatorClient?.Uri;
				case CallDataStringType.DelegatorName:
					return m_delegatorClient?.Name;
				default:
					return string.Empty;
			}
		}

		/// <summary>
		/// Returns the remote party or the stored park-for contact; unknown types and a missing
		/// park context give null.
		/// </summary>
		public ISkypeContact GetCallData(CallDataContactType type)
		{
			switch (type)
			{
				case CallDataContactType.Participant:
					return m_participant;
				case CallDataContactType.ParkForContact:
					return m_parkContextData?.ParkForContact;
				default:
					return null;
			}
		}

		/// <summary>
		/// Logs the target state and each returned property of the consultative transfer; failures
		/// are logged only.
		/// </summary>
		private void OnCompleteTransfer(IAsyncResult ar)
		{
			m_logger.Trace($"Complete Transfer:<{CallReference}> completed:<{ar.IsCompleted}>");
			try
			{
				((Modality)ar.AsyncState).EndConsultativeTransfer(out var targetState, out var properties, ar);
				m_logger.Trace($"OnCompleteTransfer - TargetState:<{targetState}>");
				foreach (var p in properties)
				{
					m_logger.Trace($"OnCompleteTransfer - TargetState:<{p}>");
				}
			}
			catch (Exception ex)
			{
				m_logger.Error($"OnCompleteTransfer got exception - {ex}");
			}
		}

		#endregion

		#region debug

		/// <summary>
		/// Used only for Excess-level logging. Each line is built through SafeAppendLine, and any
		/// exception is written into the output instead of being thrown, so logging never breaks
		/// the constructor or the event handlers.
		/// </summary>
		public StringBuilder DumpAllConversationProperties()
		{
			StringBuilder sb = new StringBuilder();
			try
			{
				sb.SafeAppendLine(()=> $"State:{m_conversation.State}");
				sb.SafeAppendLine(()=> $"SelfParticipants");
				sb.SafeAppendLine(()=> $"  Uri:{m_conversation?.SelfParticipant?.Contact?.Uri}:");
				sb.SafeAppendLine(()=> $"  UnifiedCommunicationType:{m_conversation?.SelfParticipant?.Contact?.UnifiedCommunicationType}:");
				sb.SafeAppendLine(()=> $"  properties");
				foreach (var p in m_conversation?.SelfParticipant?.Properties)
				{
					ModelHelpers.GetObjectAsString(p.Key.ToString(), sb, "    ", p.Value);
				}
				sb.SafeAppendLine(()=> $"  Settings");
				foreach (var s in m_conversation.SelfParticipant?.Contact?.Settings)
				{
					ModelHelpers.GetObjectAsString(s.Key.ToString(), sb, "    ", s.Value);
				}
				sb.SafeAppendLine(()=> $"Participants");
				foreach (var part in m_conversation?.Participants)
				{
					sb.SafeAppendLine(()=> $"  {part?.Contact?.Uri}");
					sb.SafeAppendLine(()=> $"    Uri:{part?.Contact?.Uri}:");
					sb.SafeAppendLine(()=> $"    UnifiedCommunicationType:{part?.Contact?.UnifiedCommunicationType}:");
					sb.SafeAppendLine(()=> $"    properties");
					foreach (var p in part.Properties)
					{
						ModelHelpers.GetObjectAsString(p.Key.ToString(), sb, "      ", p.Value);
					}
					sb.SafeAppendLine(()=> $"    Settings");
					foreach (var s in part?.Contact?.Settings)
					{
						ModelHelpers.GetObjectAsString(s.Key.ToString(), sb, "      ", s.Value);
					}
				}
				sb.SafeAppendLine(()=> "Properties");
				foreach (var p in m_conversation?.Properties?.Keys)
				{
					ModelHelpers.GetObjectAsString(p.ToString(), sb, "  ", m_conversation?.Properties[p]);
				}
			}
			catch (Exception ex)
			{
				sb.SafeAppendLine(()=>$"Exception in dumping conversatipon properties:<{ex}>");
			}
			return sb;
		}

		/// <summary>
		/// Returns an empty builder when there is no AV modality. Property values are formatted by
		/// ModelHelpers, one "[key]:[value]" line each.
		/// </summary>
		public StringBuilder DumpAllModalityProperties()
		{
			if (m_avModality == null)
				return new StringBuilder();

			StringBuilder sb = new StringBuilder();
			try
			{
				sb.SafeAppendLine(()=> $"State:{m_avModality?.State}");
				sb.SafeAppendLine(()=> $"Endpoint:{m_avModality?.Endpoint?.Uri}");
				sb.SafeAppendLine(()=>$"Participant:{m_avModality?.Participant?.Contact?.Uri}");
				sb.SafeAppendLine(()=>"Properties");
				foreach (var key in m_avModality.Properties.Keys)
				{
					var value = ModelHelpers.GetObjectAsString(m_avModality.Properties[key]);
					sb.SafeAppendLine(()=>$"  [{key}]:[{value}]");
				}
			}
			catch (Exception ex)
			{
				sb.SafeAppendLine(()=>$"Exception in dumping conversatipon properties:<{ex}>");
			}
			return sb;
		}

		#endregion

		#region Helper

		/// <summary>
		/// Uses this pending conversation to dial the parked call's safe retrieve Uri and takes
		/// over the parked call's queue name. OnOutboundAvCallParticipantAdded starts the audio
		/// once the participant is in place.
		/// </summary>
		internal void UnParkCall(SkypeConversation parkedConversation, string safeRetrieveUri)
		{
			m_queueName = parkedConversation?.GetCallData(CallDataStringType.QueueName);
			// The caller has already been unparked to IVR, so the pending conversation is no longer the new call.
			m_newConversation = false;

			m_logger.Trace($"UnParkCall - to:<{safeRetrieveUri}> [Parked Conversation Queue:<{m_queueName}>]");
			try
			{
				var contactToMakeCallTo = m_contactManager.GetContactByUri(safeRetrieveUri);
				// Subscribed before AddParticipant so the resulting ParticipantAdded event cannot
				// be missed.
				m_conversation.ParticipantAdded += OnOutboundAvCallParticipantAdded;
				m_conversation.AddParticipant(contactToMakeCallTo);
			}
			catch (Exception ex)
			{
				m_logger.Error($"UnParkCall - got exception: {ex}");
			}
		}

		/// <summary>
		/// Resolves the address as in BlindTransfer and adds the matched endpoint, or the contact
		/// when no endpoint matched. Audio is then connected by OnOutboundAvCallParticipantAdded,
		/// and failures are only traced.
		/// </summary>
		internal void MakeAudioVideoCall(string address)
		{
			#region dial out AV call
			ContactEndpoint endpoint;
			try
			{
				var contact = TryGetContactEndpoint(address, out endpoint);

				m_conversation.ParticipantAdded += OnOutboundAvCallParticipantAdded;
				if (endpoint != null)
				{
					m_logger.Trace($"MakeAudioVideoCall - Adding ContactEndpoint:<{endpoint.Uri}> as a participant");
					m_conversation.AddParticipant(endpoint);
				}
				else
				{
					m_logger.Trace($"MakeAudioVideoCall - Adding Contact:<{contact.Uri}> as a participant");
					m_conversation.AddParticipant(contact);
				}
			}
			catch (Exception ex)
			{
				m_logger.Trace($"MakeAudioVideoCall - got exception: {ex}");
			}

			#endregion
		}

		/// <summary>
		/// Runs for every participant added until the audio modality is Disconnected and both self
		/// and a remote participant exist. Only then does it unsubscribe, so the connect is started
		/// once, and begin connecting the AV modality.
		/// </summary>
		private void OnOutboundAvCallParticipantAdded(object sender, ParticipantCollectionChangedEventArgs e)
		{
			var conv = (Conversation)sender;
			try
			{
				var avModality = conv.Modalities[ModalityTypes.AudioVideo];
				m_logger.Trace($"OnOutboundAvCallParticipantAdded - <{e.Participant.Contact.Uri}> [State:<{avModality?.State}> IsSelf:<{e.Participant.IsSelf}>]");
				if (avModality?.State != ModalityState.Disconnected || !CheckOutboundReady())
				{
					m_logger.Trace("OnOutboundAvCallParticipantAdded - avModality is not disconnected or participant is not ready for outbound call");
					return;
				}

				conv.ParticipantAdded -= OnOutboundAvCallParticipantAdded;
				avModality.BeginConnect(ar =>
				{
					try
					{
						avModality.EndConnect(ar);
					}
					catch (Exception ex)
					{
						m_logger.Trace(
							$"Error adding dialout participant:[{e.Participant}], [{ex.Message}]");
					}
				}, null);
			}
			catch (Exception)
			{
				m_logger.Trace(
					$"Error adding dialout participant:[{e.Participant}]");
			}
		}

		/// <summary>
		/// Ready means the conversation has a self participant and at least one remote participant.
		/// </summary>
		private bool CheckOutboundReady()
		{
			var self = SelfParticipant;
			var destination = GetParticipants()?.FirstOrDefault();
			m_logger.Trace($"CheckOutboundReady - Self:<{self?.Contact.Uri}> Destination:<{destination?.Contact.Uri}>");
			return self != null && destination != null;
		}

		/// <summary>
		/// Returns the contact for the address and, when possible, the endpoint whose Uri equals
		/// the address exactly. For example, "tel:+100" resolving to a sip: contact searches that
		/// contact's endpoints for "tel:+100". A sip: address, or a contact Uri without sip:,
		/// returns the contact with no endpoint.
		/// </summary>
		private Contact TryGetContactEndpoint(string address, out Microsoft.Lync.Model.ContactEndpoint endpoint)
		{
			Contact contactCandidate = null;
			endpoint = null;
			try
			{
				contactCandidate = m_contactManager.GetContactByUri(address);
				m_logger.Trace($"TryGetContactEndpoint with <{address}> - Found ContactUri:<{contactCandidate.Uri}>");

				// Despite the client altering the contact uri, if the address is prefixed with sip:
				// we should be ok to make our choice of endpoint, otherwise iterate through the endpoints.
				if (address.StartsWith("sip:", StringComparison.OrdinalIgnoreCase) ||
					!contactCandidate.Uri.StartsWith("sip:", StringComparison.OrdinalIgnoreCase)
					)
				{
					return contactCandidate;
				}

				// Without an endpoint list the contact itself is used as the target.
				var contactInfo = contactCandidate.GetContactInformation(ContactInformationType.ContactEndpoints) as List<object>;
				if (contactInfo == null)
				{
					return contactCandidate;
				}

				// iterate the endpoints to find a matching one.
				var endpoints = contactInfo.OfType<ContactEndpoint>().ToList();
				foreach (var ep in endpoints)
				{
					m_logger.Trace($"TryGetContactEndpoint with <{address}> - Found ContactEndpoint:<{ep.Uri}> Type:<{ep.Type}>");
				}

				var matched = endpoints.FirstOrDefault(e => string.CompareOrdinal(e.Uri, address) == 0);
				if (matched != null)
				{
					endpoint = matched;
					m_logger.Trace($"TryGetContactEndpoint with <{address}> - Found a matched ContactEndpoint:<{endpoint.Uri}> Type:<{endpoint.Type}>");
				}
			}
			catch (Exception ex)
			{
				// On failure the method still returns whatever contact was found, possibly null,
				// with the endpoint left null.
				m_logger.Error($"TryGetContactEndpoint with <{address}> - Got exception saying [{ex.Message}]");
			}

			return contactCandidate;
		}

		/// <summary>
		/// Returns the contact with its first VoiceMail endpoint, or with a null endpoint when none
		/// exists. Null is returned only when an exception occurred.
		/// </summary>
		private Contact TryGetVoicemailEndpoint(string contactId, out ContactEndpoint endpoint)
		{
			endpoint = null;
			try
			{
				var contact = m_contactManager.GetContactByUri(contactId);
				m_logger.Trace($"TryGetVoicemailEndpoint - ContactId:<{contactId}> - Found ContactUri:<{contact.Uri}>");

				var contactInfo = contact.GetContactInformation(ContactInformationType.ContactEndpoints) as List<object>;
				if (contactInfo == null)
				{
					return contact;
				}

				// iterate the endpoints to find a matching one.
				var endpoints = contactInfo.OfType<ContactEndpoint>().ToList();
				var matched = endpoints.FirstOrDefault(e => e.Type == ContactEndpointType.VoiceMail);
				if (matched == null)
				{
					return contact;
				}

				m_logger.Trace($"TryGetVoicemailEndpoint - ContactId:<{contactId}> - Found a matched ContactEndpoint:<{matched.Uri}> Type:<{matched.Type}>");
				endpoint = matched;
				return contact;
			}
			catch (Exception ex)
			{
				m_logger.Error($"TryGetVoicemailEndpoint - ContactId:<{contactId}> - Got exception saying [{ex.Message}]");
			}
			return null;
		}

		/// <summary>
		/// Records who was parked for whom, then opens an IM to the park-for contact. The On/Off
		/// status chooses which message OnImNotifyParkForParticipantAdded builds.
		/// </summary>
		internal void ImNotifyParkFor(ISkypeConversation parkedConversation, bool onParkOrbit)
		{
			string caller = parkedConversation.GetCallData(CallDataStringType.CallerName);
			string safeRetrieve = parkedConversation.GetCallData(CallDataStringType.ParkSafeRetrieveUri);
			ISkypeContact parkedFor = parkedConversation.GetCallData(CallDataContactType.ParkForContact);
			m_parkContextData = new ParkContextData(onParkOrbit ? ParkStatus.ImOnParkOrbit : ParkStatus.ImOffParkOrbit, caller, safeRetrieve, parkedFor);
			m_logger.Trace($"[{CallReference}]ImNotifyParkFor - {m_parkContextData}");

			#region dial out im call
			try
			{
				var contact = m_contactManager.GetContactByUri(parkedFor?.Id);
				m_conversation.ParticipantAdded += OnImNotifyParkForParticipantAdded;
				m_logger.Trace($"[{CallReference}]ImNotifyParkFor - Adding Contact:<{contact.Uri}> as a participant");
				m_conversation.AddParticipant(contact);
			}
			catch (Exception ex)
			{
				m_logger.Error($"[{CallReference}]ImNotifyParkFor - got exception: {ex}");
			}
			#endregion
		}

		/// <summary>
		/// Ignores the console's own participant and unsubscribes on the first remote one, so only
		/// one message is sent. It picks the pickup or withdrawn template from the stored status.
		/// </summary>
		private void OnImNotifyParkForParticipantAdded(object sender, ParticipantCollectionChangedEventArgs e)
		{
			try
			{
				if (e.Participant.IsSelf)
				{
					m_logger.Trace($"[{CallReference}]OnImNotifyParkForParticipantAdded - ignore the console itself <{e.Participant.Contact.Uri}>.");
					return;
				}

				var conv = (Conversation)sender;
				conv.ParticipantAdded -= OnImNotifyParkForParticipantAdded;

				m_logger.Trace($"[{CallReference}]OnImNotifyParkForParticipantAdded - starting an IM Notify ParkFor to <{e.Participant.Contact.Uri}>.");

				var im = conv.Modalities[ModalityTypes.InstantMessage] as InstantMessageModality;
				string htmlMessage = m_parkContextData?.Status == ParkStatus.ImOnParkOrbit
					? BuildHtmlMessageOnParkOrbit(e.Participant.Contact, m_parkContextData?.SafeRetrieveUri, m_parkContextData?.Caller)
					: BuildHtmlMessageOffParkOrbit(e.Participant.Contact, m_parkContextData?.Caller);

				// send an instant message to the parked for destination...
				var messages = new ConcurrentDictionary<InstantMessageContentType, string>();
				messages.TryAdd(InstantMessageContentType.Html, htmlMessage);

				if(im == null)
				{
					m_logger.Error($"[{CallReference}]OnImNotifyParkForParticipantAdded: IM Modality is unavailable");
					return;
				}
				im.BeginSendMessage(messages, OnImNotifyParkForMessageSent, im);
			}
			catch (Exception ex)
			{
				m_logger.Trace($"[{CallReference}]OnImNotifyParkForParticipantAdded - got exception: {ex.Message}]");
			}
		}

		/// <summary>
		/// Ends the send, then ends this IM conversation ten seconds later on a background task.
		/// </summary>
		private void OnImNotifyParkForMessageSent(IAsyncResult ar)
		{
			try
			{
				var im = ar.AsyncState as InstantMessageModality;
				im?.EndSendMessage(ar);

				// auto close the conversation after 10 seconds...
				Task.Run(async () =>
				{
					await Task.Delay(TimeSpan.FromSeconds(10));
					m_conversation.End();
				});
			}
			catch (Exception ex)
			{
				m_logger.Error($"OnImNotifyParkForMessageSent - got exception: {ex}");
			}
		}

		/// <summary>
		/// The caller name and display name are HTML-encoded. '*' and '#' in the retrieve Uri are
		/// percent-encoded so they stay in the link's href, where a raw '#' would start a fragment.
		/// If any lookup throws, a fixed English message with the same content is returned.
		/// </summary>
		private string BuildHtmlMessageOnParkOrbit(Contact parkForContact, string safeRetrieveUri, string parkForCaller)
		{
			parkForCaller = WebUtility.HtmlEncode(parkForCaller);
			try
			{
				if (safeRetrieveUri.Contains('*'))
					safeRetrieveUri = safeRetrieveUri.Replace("*", "%2A");
				if (safeRetrieveUri.Contains('#'))
					safeRetrieveUri = safeRetrieveUri.Replace("#", "%23");
				var displayName = WebUtility.HtmlEncode(parkForContact.GetContactInformation(ContactInformationType.DisplayName) as string);
				StringBuilder body = new StringBuilder();
				if (string.IsNullOrWhiteSpace(displayName))
					body.Append($"<HTML><BODY>{m_resourceLookup.Lookup("NotifyParkForTemplate_Hi")},<br/>");
				else
					body.Append($"<HTML><BODY>{m_resourceLookup.Lookup("NotifyParkForTemplate_Hi")} {displayName},<br/>");
				body.Append($"{m_resourceLookup.Lookup("NotifyParkForTemplate_CallFromParkedFor", (object)parkForCaller)}.<br/>");
				var href = $"<a href=\"{safeRetrieveUri}\">{m_resourceLookup.Lookup("NotifyParkForTemplate_HyperlinkName")}</a>";
				body.Append($"{m_resourceLookup.Lookup("NotifyParkForTemplate_ClickToPickup", href, $"<b>{m_resourceLookup.Lookup("NotifyParkForTemplate_PickupButton")}</b>")}.<br/>");
				body.Append($"{m_resourceLookup.Lookup("NotifyParkForTemplate_Thanks")}!</BODY></HTML>");

				return body.ToString();
			}
			catch (Exception ex)
			{
				m_logger.Error($"BuildHtmlMessage - got exception: {ex}");
			}
			return "<HTML><BODY>Hi,<br/>" +
			$"I have a call from {parkForCaller} parked for you.<br/>" +
			$"Please click <a href=\"{safeRetrieveUri}\">Pick-Up</a> and then <b>'Click to call'</b> button to pick up the call.<br/>" +
			"Thanks!</BODY></HTML>";
		}

		/// <summary>
		/// Builds the "call withdrawn" notice with the same greeting rules as the pickup message
		/// and a fixed English fallback.
		/// </summary>
		private string BuildHtmlMessageOffParkOrbit(Contact parkForContact, string parkForCaller)
		{
			parkForCaller = WebUtility.HtmlEncode(parkForCaller);
			try
			{
				var displayName = WebUtility.HtmlEncode(parkForContact.GetContactInformation(ContactInformationType.DisplayName) as string);
				StringBuilder body = new StringBuilder();
				if (string.IsNullOrWhiteSpace(displayName))
					body.Append($"<HTML><BODY>{m_resourceLookup.Lookup("NotifyParkForTemplate_Hi")},<br/>");
				else
					body.Append($"<HTML><BODY>{m_resourceLookup.Lookup("NotifyParkForTemplate_Hi")} {displayName},<br/>");
				body.Append($"{m_resourceLookup.Lookup("NotifyParkForTemplate_ParkedCallWithdrawn", (object)parkForCaller)}.<br/>");
				body.Append($"{m_resourceLookup.Lookup("NotifyParkForTemplate_Thanks")}!</BODY></HTML>");

				return body.ToString();
			}
			catch (Exception ex)
			{
				m_logger.Error($"BuildHtmlMessage - got exception: {ex}");
			}
			return $"<HTML><BODY>Hi,<br/>The call from {parkForCaller} has been withdrawn.<br/>Thanks!</BODY></HTML>";
		}

		/// <summary>
		/// Ignores a blank name or one equal to the current name ignoring case, so "Sales" after
		/// "sales" raises no event. Otherwise it stores the name and tells the sink.
		/// </summary>
		public void UpdateQueue(string name, string queue)
		{
			m_logger.Trace($"[{CallReference}]UpdateQueue - name changed from <{m_queueName}> to <{name}> [Queue=>{queue}]");
			if (string.IsNullOrWhiteSpace(name) || name.Equals(m_queueName, StringComparison.OrdinalIgnoreCase))
				return;

			m_queueName = name;
			m_eventSink.OnUpdateQueue(this, name);
		}

		#endregion
	}
}
