/*
 * Wraps one conversation as a call. Its display values (start time, timer text, alert level, menu
 * builder and transfer destination) are set by the entry actions of a Stateless state machine.
 * Callers drive the call through the On* methods, each of which fires one trigger. Call data,
 * flags and feature checks are read through to the current conversation, which UpdateConversation
 * can swap without touching the state. The participant's UI contact is built lazily and cached
 * until that swap. AttachCallInformation and ResetCallInformation track one extra piece of call
 * information alongside the state.
 */
using System;
using System.Linq;
using Call.Manager.Call_Repository.Enum;
using Call.Manager.LayoutStateMachine.MenuBuilder;
using Contracts;
using Contracts.Call_Manager;
using Contracts.Call_Manager.Enums;
using Contracts.Call_Manager.Interfaces;
using Contracts.EventBroker.Enum;
using Contracts.Skype_Connector.Enums;
using Contracts.Skype_Connector.Interfaces;
using Utilities;
using Stateless;

namespace Call.Manager.Call_Repository
{
    internal class SkypeCall : ISkypeCall, IUICall
    {
        #region Inner Types
        private enum State
        {
            Idle,
            Disconnected,
            Connecting,
            Notified,
            Connected,
            Hold,
            PreparingToTransfer,
            Transferring,
            Parked
        }

        private enum Trigger
        {
            Disconnected,
            Connecting,
            Notified,
            Connected,
            Hold,
            PreparingToTransfer,
            Transferring,
            Parked
        }
        #endregion

        #region Members

        private ISkypeConversation m_conversation;

        private readonly ILogger m_logger;
        private readonly IRunTimeAccessor m_accessor;
        private readonly IMenuBuilderFactory m_builderFactory;
        private readonly Func<ISkypeContact, UISkypeCallContact> m_skypeCallContactFactory;

        private readonly StateMachine<State, Trigger> m_state;
        /// <summary>
        /// Set the first time the call enters Connected and never cleared afterwards. Every later
        /// Connected entry therefore reuses it, including one that follows Disconnected and
        /// Connecting.
        /// </summary>
        private DateTime? m_originalConnectedTime;
        /// <summary>
        /// Cached factory result. Null means the next Contact read rebuilds it from the current
        /// participant.
        /// </summary>
        private IUIContact m_contact;
        /// <summary>
        /// Parameterised form of PreparingToTransfer, so the destination contact travels with the
        /// trigger into CallIsPreparingTransferring.
        /// </summary>
        private readonly StateMachine<State, Trigger>.TriggerWithParameters<ISkypeContact> m_preparingToTransferTrigger;

        #endregion

        #region ISkypeCall
        public bool CheckCallFlag(CallFlag flag) { return m_conversation.CheckCallFlag(flag); }

        public string GetCallData(CallDataStringType type)
        {
            return m_conversation.GetCallData(type);
        }

        public ISkypeContact GetCallData(CallDataContactType type)
        {
            return m_conversation.GetCallData(type);
        }

        public string SkypeConversationId
        {
            get { return m_conversation.GetCallData(CallDataStringType.ConversationId); }
        }

        public CallRef CallReference
        {
            get { return m_conversation.CallReference; }
        }

        public ISkypeContact Participant
        {
            get { return m_conversation.GetCallData(CallDataContactType.Participant); }
        }

        public IUIContact Contact 
        {
            // Built on first read and cached. UpdateConversation clears the cache so that the
            // contact follows the new conversation's participant.
            get { return m_contact ?? (m_contact = CreateUIContact()); }
        }

        public CallInformation CallInformation { get; private set; }

        public string QueueName
        {
            get
            {
                return m_conversation.GetCallData(CallDataStringType.QueueName);
            }
        }

        public CallInformationType CallInfoType { get; private set; }

        private IUIContact CreateUIContact()
        {
            // The factory receives the current Participant, which may be null if the conversation
            // has none.
            return m_skypeCallContactFactory(Participant);
        }

        public DateTime CurrentStartTime { get; private set; }

        public string TimerResourceString { get; private set; }

        public bool CanInvokeFeature(CallFeature feature) { return m_conversation.CanInvokeFeature(feature); }

        public IMenuBuilder MenuBuilder { get; private set; }

        public AlertLevel AlertLevel { get; private set; }

        public ISkypeContact TransferDestination { get; private set; }
        #endregion

        public SkypeCall(ISkypeConversation conversation, ILogger logger, IRunTimeAccessor accessor, IMenuBuilderFactory builderFactory, Func<ISkypeContact, UISkypeCallContact> skypeCallContactFactory)
        {
            m_conversation = conversation;
            m_logger = logger;
            m_accessor = accessor;
            m_builderFactory = builderFactory;
            m_skypeCallContactFactory = skypeCallContactFactory;
            CallInfoType = CallInformationType.None;
            CallInformation = null;

            // Every call starts in Idle. Idle permits every trigger except PreparingToTransfer and
            // Transferring, so the machine can begin mid-call, for example directly in Hold.
            m_state = new StateMachine<State, Trigger>(State.Idle);
            // Until a state is entered, the call offers the None menu and has no start time or
            // timer text.
            MenuBuilder = m_builderFactory.None;

            // Must be created before the PreparingToTransfer state is configured, because
            // OnEntryFrom below refers to it.
            m_preparingToTransferTrigger = m_state.SetTriggerParameters<ISkypeContact>(Trigger.PreparingToTransfer);

            // In Stateless, firing a trigger that the current state neither permits nor ignores
            // throws InvalidOperationException. For example, OnTransferring while Idle throws,
            // while a repeated OnHold while on hold is ignored.
            m_state.Configure(State.Idle)
                .Permit(Trigger.Notified, State.Notified)
                .Permit(Trigger.Connecting, State.Connecting)
                .Permit(Trigger.Connected, State.Connected)
                .Permit(Trigger.Disconnected, State.Disconnected)
                .Permit(Trigger.Hold, State.Hold)
                .Permit(Trigger.Parked, State.Parked);

            // An ignored trigger leaves the state without re-running OnEntry, so a repeated
            // Disconnected does not restart the disconnect timer. From here only Parked or
            // Connecting can follow.
            m_state.Configure(State.Disconnected)
                .OnEntry(CallIsDisconnected)
                .Permit(Trigger.Parked, State.Parked)
                .Permit(Trigger.Connecting, State.Connecting)
                .Ignore(Trigger.Disconnected);

            // Only Connected, Disconnected or Hold can follow Connecting. Notified and Parked
            // would throw here.
            m_state.Configure(State.Connecting)
                .OnEntry(CallIsConnecting)
                .Permit(Trigger.Connected, State.Connected)
                .Permit(Trigger.Disconnected, State.Disconnected)
                .Permit(Trigger.Hold, State.Hold)
                .Ignore(Trigger.Connecting);

            // Ignoring Connecting lets a late connecting event arrive after the offer without
            // changing the alerting state.
            m_state.Configure(State.Notified)
                .OnEntry(CallIsNotified)
                .Permit(Trigger.Connected, State.Connected)
                .Permit(Trigger.Disconnected, State.Disconnected)
                .Permit(Trigger.Hold, State.Hold)
                .Ignore(Trigger.Connecting)
                .Ignore(Trigger.Notified);

            // Re-firing Connected is ignored, so CallIsConnected does not run again while the call
            // stays connected.
            m_state.Configure(State.Connected)
                .OnEntry(CallIsConnected)
                .Permit(Trigger.Disconnected, State.Disconnected)
                .Permit(Trigger.Hold, State.Hold)
                .Permit(Trigger.PreparingToTransfer, State.PreparingToTransfer)
                .Permit(Trigger.Transferring, State.Transferring)
                .Ignore(Trigger.Connecting)
                .Ignore(Trigger.Connected);

            // Hold is the only state other than Connected from which both transfer states and
            // Parked are reachable.
            m_state.Configure(State.Hold)
                .OnEntry(CallIsOnHold)
                .Permit(Trigger.Connected, State.Connected)
                .Permit(Trigger.Disconnected, State.Disconnected)
                .Permit(Trigger.PreparingToTransfer, State.PreparingToTransfer)
                .Permit(Trigger.Transferring, State.Transferring)
                .Permit(Trigger.Parked, State.Parked)
                .Ignore(Trigger.Hold);

            // The entry action leaves TransferDestination alone, so a destination chosen in
            // PreparingToTransfer stays visible during the transfer. The exit action clears it
            // however the call leaves.
            m_state.Configure(State.Transferring)
                .OnEntry(CallIsTransferring)
                .OnExit(OnLeavingTransferring)
                .Permit(Trigger.Connected, State.Connected)
                .Permit(Trigger.Hold, State.Hold)
                .Permit(Trigger.Disconnected, State.Disconnected) //If you transfer a call Ex: to voice mail, the call will disconnect when the transfer has completed
                .Ignore(Trigger.Transferring);

            // OnEntryFrom runs the action only when the state is entered through the parameterised
            // trigger, which is the only way in. The state has no Ignore, so a second
            // OnPreparingToTransfer throws. Timer, menu and alert level stay as they were in
            // Connected or Hold.
            m_state.Configure(State.PreparingToTransfer)
                .OnEntryFrom(m_preparingToTransferTrigger, CallIsPreparingTransferring)
                .Permit(Trigger.Connected, State.Connected)
                .Permit(Trigger.Hold, State.Hold)
                .Permit(Trigger.Disconnected, State.Disconnected)
                .Permit(Trigger.Transferring, State.Transferring);

            // A parked call ignores Disconnected and leaves only when it is offered again or
            // dialled out.
            m_state.Configure(State.Parked)
                .OnEntry(CallIsParked)
                .Permit(Trigger.Notified, State.Notified)
                .Permit(Trigger.Connecting, State.Connecting)
                .Ignore(Trigger.Disconnected);
        }

        #region State Triggers
        public void OnDisconnected() { m_state.Fire(Trigger.Disconnected); }

        public void OnConnecting() { m_state.Fire(Trigger.Connecting); }

        public void OnNotified() { m_state.Fire(Trigger.Notified); }

        public void OnConnected() { m_state.Fire(Trigger.Connected); }

        public void OnHold() { m_state.Fire(Trigger.Hold); }

        public void OnParked() { m_state.Fire(Trigger.Parked); }

        /// <summary>
        /// The contact argument reaches CallIsPreparingTransferring through the typed trigger, and
        /// it is stored only if the transition is permitted.
        /// </summary>
        public void OnPreparingToTransfer(ISkypeContact contactDestination) { m_state.Fire(m_preparingToTransferTrigger, contactDestination); }

        public void OnTransferring() { m_state.Fire(Trigger.Transferring); }
        #endregion

        /// <summary>
        /// Replaces the source of all read-through data, including Participant, QueueName and
        /// CallReference. The state, timers and call information are kept. Clearing m_contact makes
        /// the next Contact read build a new contact from the new participant.
        /// </summary>
        public void UpdateConversation(ISkypeConversation conversation)
        {
            m_contact = null;
            m_conversation = conversation;
        }

        #region State Actions
        private void CallIsDisconnected()
        {
            // The disconnect time becomes the new start time, and the empty timer text leaves only
            // the time.
            CurrentStartTime = m_accessor.GetCurrentUtcTime();
            TimerResourceString = string.Empty;
            TransferDestination = null;

            AlertLevel = AlertLevel.Normal;
            MenuBuilder = m_builderFactory.None;
        }

        private void CallIsConnecting()
        {
            m_logger.Trace("Starting Connecting Timer");

            // Each of these actions restarts CurrentStartTime at entry, except CallIsConnected,
            // which keeps the first connect time.
            CurrentStartTime = m_accessor.GetCurrentUtcTime();
            TimerResourceString = "UserCallState_DialingOut";
            TransferDestination = null;

            AlertLevel = AlertLevel.Normal;
            MenuBuilder = m_builderFactory.Ringback;
        }

        private void CallIsNotified()
        {
            m_logger.Trace("Starting Notified Timer");

            CurrentStartTime = m_accessor.GetCurrentUtcTime();
            TimerResourceString = "UserCallState_Offering";
            // Connecting, Notified, Connected, Disconnected and Parked all clear
            // TransferDestination. Hold and Transferring keep it.
            TransferDestination = null;

            // Notified is the only state that sets AlertLevel.Alerting. Every other entry action
            // resets it to Normal.
            AlertLevel = AlertLevel.Alerting;
            MenuBuilder = m_builderFactory.Offering;

            // QueueName is read from the current conversation each time, so this only logs and
            // changes no state.
            if (!string.IsNullOrWhiteSpace(QueueName))
            {
                m_logger.Trace("Call has been identified as coming from queue:<{0}>", QueueName);
            }
        }

        /// <summary>
        /// Example: the call is connected at 10:00, put on hold at 10:05 and connected again at
        /// 10:07. CurrentStartTime stays 10:00, so the connected timer covers the whole call rather
        /// than restarting.
        /// </summary>
        private void CallIsConnected()
        {
            //Resets the connect time if we receive another connect (e.g. came from 'Preparing to transfer'). We want the original time of when we first connected.
            if (!m_originalConnectedTime.HasValue)
            {
                m_originalConnectedTime = m_accessor.GetCurrentUtcTime();
                m_logger.Trace("Starting Connected Timer");
            }
            else
            {
                m_logger.Trace("Resetting Connected Timer to:<{0}>", m_originalConnectedTime);
            }

            // Value is safe to read here because the branch above guarantees that
            // m_originalConnectedTime has been set.
            CurrentStartTime = m_originalConnectedTime.Value;
            TimerResourceString = "UserCallState_Connected";
            TransferDestination = null;

            AlertLevel = AlertLevel.Normal;
            MenuBuilder = m_builderFactory.Connected;
        }

        /// <summary>
        /// TransferDestination is not cleared here, so a destination chosen in PreparingToTransfer
        /// survives a hold and can still be used by Transferring.
        /// </summary>
        private void CallIsOnHold()
        {
            m_logger.Trace("Starting Hold Timer");

            CurrentStartTime = m_accessor.GetCurrentUtcTime();
            TimerResourceString = "UserCallState_Held";

            AlertLevel = AlertLevel.Normal;
            MenuBuilder = m_builderFactory.Held;
        }

        private void CallIsParked()
        {
            m_logger.Trace("Starting Parked Timer");

            CurrentStartTime = m_accessor.GetCurrentUtcTime();
            TimerResourceString = "UserCallState_Parked";
            TransferDestination = null;

            AlertLevel = AlertLevel.Normal;
            MenuBuilder = m_builderFactory.Parked;
        }

        /// <summary>
        /// Runs on every exit from Transferring, whether to Connected, Hold or Disconnected.
        /// </summary>
        private void OnLeavingTransferring()
        {
            TransferDestination = null;
        }

        private void CallIsTransferring()
        {
            m_logger.Trace("Call is transferring ...");

            CurrentStartTime = m_accessor.GetCurrentUtcTime();
            TimerResourceString = "UserCallState_Transferring";

            AlertLevel = AlertLevel.Normal;
            MenuBuilder = m_builderFactory.Transferring;
        }

        /// <summary>
        /// Only the destination changes. The call keeps the timer, menu and alert level of the
        /// state it came from.
        /// </summary>
        private void CallIsPreparingTransferring(ISkypeContact contactDestination)
        {
            m_logger.Trace("Call is preparing to transfer...");

            TransferDestination = contactDestination;
        }

        #endregion

        /// <summary>
        /// When the conversation has no participant, this returns object's default text, the type's
        /// full name.
        /// </summary>
        public override string ToString()
        {
            if (Participant == null)
            {
                return base.ToString();
            }
            return string.Format("QueueName:<{0}>] Participant:<{1}> - Timer:[{2}-{3}]", QueueName, Participant, TimerResourceString, CurrentStartTime.ToShortTimeString());
        }

        /// <summary>
        /// Returns an empty string when there is no participant or when the participant has no
        /// display names. Otherwise it returns the first display name after formatting.
        /// </summary>
        public string GetSubTitleFromCall()
        {
            if (Participant == null || !Participant.DisplayNames.Any())
            {
                return string.Empty;
            }

            return Participant.DisplayNames.FirstOrDefault().GetFormattedAddress();
        }

        /// <summary>
        /// CallInfoType is stored before the switch, so an unrecognised type is still recorded
        /// while CallInformation becomes null. Delegated is the only type built with
        /// CallInformationFormat.StringFormat.
        /// </summary>
        public void AttachCallInformation(CallInformationType type, object param)
        {
            // Participant may be null here, as checked in ToString above.
            m_logger.Trace("AttachCallCount=> Caller:<{0}> Queue:<{1}> InfoType:<{2}> InfoParam:<{3}>", Participant?.Id, QueueName, type, param);

            CallInfoType = type;
            switch (type)
            {
                case CallInformationType.CallCount:
                    CallInformation = new CallInformation("CallCountToday_Call", param);
                    break;
                case CallInformationType.Recalled:
                    CallInformation = new CallInformation("ConsoleCallRecalledFrom", param);
                    break;
                case CallInformationType.ParkedFor:
                    CallInformation = new CallInformation("UserCallState_Parked", param);
                    break;
                case CallInformationType.Delegated:
                    CallInformation = new CallInformation("ConsoleCallDelegatedBy", param, CallInformationFormat.StringFormat);
                    break;
                default:
                    CallInformation = null;
                    break;
            }
        }

        /// <summary>
        /// Clears only when the requested type is the current one. Example: after
        /// AttachCallInformation(Recalled, x), ResetCallInformation(CallCount) changes nothing,
        /// while ResetCallInformation(Recalled) sets the type to Handled and CallInformation to
        /// null.
        /// </summary>
        public void ResetCallInformation(CallInformationType type)
        {
            m_logger.Trace("ResetCallInformation=> InfoType:<{0}> TypeToReset:<{1}>", CallInfoType, type);
            if (type == CallInfoType)
            {
                CallInfoType = CallInformationType.Handled;
                CallInformation = null;
            }
        }
    }
}
