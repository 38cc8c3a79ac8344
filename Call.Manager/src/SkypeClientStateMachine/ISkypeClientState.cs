/*
 * The Skype client state, the factory for each such state and the services they share. Methods
 * returning ISkypeClientState are transitions suited to IClassStateMachine.TransitionState, which
 * maps one state to the next. Void Action methods suit CallState and keep the current state.
 * Connection events move between loading, not started, not logged in, logged in, waiting for
 * authorization, shutdown, logged out and failure states.
 */
using Call.Manager.ActiveCallStateMachine;
using Call.Manager.Call_Repository;
using Call.Manager.LayoutStateMachine;
using Call.Manager.SkypeClientStateMachine.Contexts;
using Call.Manager.State_Machine;
using Call.Manager.InactiveCallManager;
using Call.Manager.Search;
using Call.Manager.Statistics;
using Contracts;
using Contracts.EventBroker;
using Contracts.EventBroker.Enum;
using Contracts.Skype_Connector.Interfaces;
using Contracts.Call_Manager.Interfaces;
using Localisation.Globalisation;

namespace Call.Manager.SkypeClientStateMachine
{
	// this class is the state of a skype client - it can either be loaded, logged in or not logged in
	internal interface ISkypeClientState : IState<ISkypeClientState>
	{
		//skype client connection/state
		ISkypeClientState CheckStateAtStartup();
		ISkypeClientState OnSkypeNotLoaded();
		ISkypeClientState OnSkypeVersionNotSupported();
		ISkypeClientState OnSkypeAssemblyLoadFailure();
		ISkypeClientState OnSkypeLoaded();
		/// <summary>
		/// Carries the user's own contact. OnSelfChanged later delivers an updated one.
		/// </summary>
		ISkypeClientState OnUserLoggedIn(ISkypeContact self);
		ISkypeClientState OnUserNotLoggedOn(); 
		/// <summary>
		/// Receives the outcome as an AuthorizationState, while ActionAuthorizationFailed has no
		/// argument.
		/// </summary>
		ISkypeClientState ActionAuthorized(AuthorizationState authorisation);
		ISkypeClientState ActionAuthorizationFailed();
		ISkypeClientState OnSelfChanged(ISkypeContact self);

		// skype ui actions
		void ActionDropCall(CallRef callReference);
		void ActionHoldCall(CallRef callReference);
		void ActionMakeCall(string address);
		/// <summary>
		/// Takes two references: the active call first and the held call to join with it second.
		/// </summary>
		void ActionJoinCalls(CallRef activeCallRef, CallRef heldCallRef);
		/// <summary>
		/// Takes the call and the destination as an address string, the same arguments as
		/// ActionBlindTransfer.
		/// </summary>
		void ActionSupervisedTransfer(CallRef callReference, string address);
		void ActionBlindTransfer(CallRef callReference, string address);
		/// <summary>
		/// Voicemail transfer identifies the target by contact id, not by address.
		/// </summary>
		void ActionTransferToVoicemail(CallRef callReference, string contactId);
		void ActionCompleteTransfer(CallRef callReference);
		void ActionSwapHeld(CallRef callReference);
		void ActionDestinationCancel(CallRef callReference);
		void ActionBackgroundClick();
		void ActionStartSkypeClient();
		/// <summary>
		/// Requests are keyed by a detailed contact, and ActionCancelNotifyMe takes the same kind
		/// of argument to undo one.
		/// </summary>
		void ActionNotifyMe(IDetailedContact contact);
		void ActionCancelNotifyMe(IDetailedContact contact);
		void ActionOfferingSelected(CallRef callReference);
		void ActionRingbackSelected(CallRef callReference);

		void ActionAnswerCall(CallRef callReference);
		void ActionHeldSelected(CallRef callReference);
		void ActionUnHoldCall(CallRef callReference);
		void ActionSendIm(string address);
		/// <summary>
		/// The info argument has the type IMenuBuilderHelper.BuildEMailTemplate produces.
		/// </summary>
		void ActionSendEmail(string address, IEmailTemplateInfo info);
		void ActionPark(CallRef callReference);
		/// <summary>
		/// Adds a contact argument to what ActionPark takes.
		/// </summary>
		void ActionParkFor(CallRef callReference, ISkypeContact contact);
		void ActionUnPark(CallRef callReference);
		void ActionParkedSelected(CallRef callReference);

		// skype call status
		ISkypeClientState OnTerminated(ISkypeConversation skypeConversation);
		/// <summary>
		/// Call status events take the whole ISkypeConversation rather than a CallRef, and each
		/// returns the next client state.
		/// </summary>
		ISkypeClientState OnDisconnected(ISkypeConversation skypeConversation);
		ISkypeClientState OnConnecting(ISkypeConversation skypeConversation);
		ISkypeClientState OnNotified(ISkypeConversation skypeConversation);
		ISkypeClientState OnConnected(ISkypeConversation skypeConversation);
		ISkypeClientState OnHold(ISkypeConversation skypeConversation);
		/// <summary>
		/// The destination contact arrives here, while OnTransferring receives only the
		/// conversation.
		/// </summary>
		ISkypeClientState OnPreparingToTransfer(ISkypeConversation skypeConversation, ISkypeContact contact);
		ISkypeClientState OnTransferring(ISkypeConversation skypeConversation);
		/// <summary>
		/// Entering and leaving park orbit are separate events, matching IInactiveCallManager's
		/// OnParkOrbit and OffParkOrbit.
		/// </summary>
		ISkypeClientState OnParkOrbit(ISkypeConversation skypeConversation);
		ISkypeClientState OffParkOrbit(ISkypeConversation skypeConversation);

		// skype contacts
		ISkypeClientState OnCallParticipantContactChanged(ISkypeConversation skypeConversation);
		ISkypeClientState OnSearchContactSelected(IDetailedContact skypeContact);
		ISkypeClientState OnSelectedSearchContactChanged(IDetailedContact skypeContact);
		ISkypeClientState OnSearchContactEndpointSelected(IDetailedContact skypeContact, string address);
		/// <summary>
		/// The cancelled search is identified by its int query id.
		/// </summary>
		ISkypeClientState OnSearchCancelled(int queryId);

		//contacts and groups
		ISkypeClientState OnContactGroupSelected(string id, string name, ContactGroupType type);
		ISkypeClientState OnRecentGroupSelected(ISkypeCall skypeCall);
		ISkypeClientState OnGroupAdded(string id, string name, ContactGroupType type, int priority);
		ISkypeClientState OnGroupRemoved(string id);
		ISkypeClientState OnGroupNameChanged(string id, string name);
		ISkypeClientState OnUpdateQueue(ISkypeConversation conversation, string name);
	}

	// factory for create all the states
	internal interface ISkypeClientStateFactory
	{
		/// <summary>
		/// Each creator takes its state's context. Logged in and waiting for authorization have
		/// their own context types, and every other state shares SkypeClientNotConnectedContext.
		/// </summary>
		ISkypeClientState CreateSkypeClientLoading(SkypeClientNotConnectedContext context);
		ISkypeClientState CreateSkypeClientNotStarted(SkypeClientNotConnectedContext context);
		ISkypeClientState CreateSkypeClientStartedStateUnknown(SkypeClientNotConnectedContext context);
		ISkypeClientState CreateSkypeClientNotLoggedIn(SkypeClientNotConnectedContext context);
		ISkypeClientState CreateSkypeClientLoggedIn(SkypeClientLoggedInContext context);
		ISkypeClientState CreateSkypeClientShutdown(SkypeClientNotConnectedContext context);
		ISkypeClientState CreateSkypeClientLoggedOut(SkypeClientNotConnectedContext context);
		ISkypeClientState CreateSkypeClientWaitForAuthorization(SkypeClientAuthorizedContext context);
		ISkypeClientState CreateSkypeClientVersionNotSupported(SkypeClientNotConnectedContext context);
		ISkypeClientState CreateSkypeAssemblyLoadFailure(SkypeClientNotConnectedContext context);
	}

	// all the services the skype client could need
	internal interface ISkypeClientStateParameters
	{
		// state stuff - classes charged with controlling state
		IClassStateMachine<ISkypeClientState> SkypeClientMachine { get; }
		/// <summary>
		/// The client, active call and layout machines all appear here, so a client state can drive
		/// the other two through these parameters.
		/// </summary>
		IClassStateMachine<IActiveCallState> ActiveCallStateMachine { get; }
		IClassStateMachine<ILayoutState> LayoutStateMachine { get; }
		IInactiveCallManager InactiveCallManager { get; }
		/// <summary>
		/// Handles events a state does not support. UnHandledStateTransition returns T, so a
		/// transition method can return its result directly, and the event name defaults to the
		/// calling member.
		/// </summary>
		IHandleUnHandled UnHandled { get; } 

		// skype stuff - the skype client interface and the call repository
		ISkypeClientConnector Connector { get; }
		/// <summary>
		/// Unlike the other members this is a method, so a repository is obtained by calling it
		/// rather than read from a property.
		/// </summary>
		ICallRepository CreateNewConversationManager();

		// broker stuff
		IApplicationEventBrokerInternal ApplicationEventBroker { get; }
		IHealthStateEventBrokerInternal HealthStateEventBroker { get; }

		// accessor stuff
		IStatisticsTracker Statistics { get; }
		IContactFactory ContactFactory { get; }
		IGroupService GroupService { get; }
		/// <summary>
		/// RequestTimerEvent on IClassStateMachine also takes an IRunTimeAccessor, so a state can
		/// pass this one on when asking for a timer.
		/// </summary>
		IRunTimeAccessor Accessor { get; }
		IResourceLookup ResourceLookup { get; }
		ICallManagerInternal CallManager { get; }
		IConsoleTelemetry Telemetry { get; }
		IClientStarterService Starter { get; }
	}
}
