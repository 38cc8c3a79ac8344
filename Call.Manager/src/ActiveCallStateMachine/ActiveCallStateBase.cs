/*
 * Serves as the common base of every active-call state: each call event or user action is a
 * virtual method that returns the next IActiveCallState, and a derived state overrides only the
 * ones it handles. Timer, call-status and endpoint-selection events it does not override go to
 * StateParams.UnHandled together with the concrete state's class name. Transfer, swap, cancel and
 * click actions, contact selection changes and search cancel only log through the active-call
 * state machine and return null. Selection, hold, park, answer and call-matching members are
 * abstract, so every concrete state must decide them itself.
 */
using Call.Manager.Call_Repository;
using Call.Manager.State_Machine;
using Contracts;
using Contracts.Call_Manager.Interfaces;

namespace Call.Manager.ActiveCallStateMachine
{
	internal abstract class ActiveCallStateBase : IActiveCallState, IState<IActiveCallState>
	{
		protected ILogger Logger { get; }
		protected IActiveCallStateParameters StateParams { get; }

		/// <summary>
		/// GetType() returns the runtime class, so the handlers defined here report the derived
		/// state's class name rather than this base class.
		/// </summary>
		private string StateName => GetType().Name;

		protected ActiveCallStateBase(ILogger logger, IActiveCallStateParameters stateParams)
		{
			Logger = logger;
			StateParams = stateParams;
		}

		/// <summary>
		/// This is a reference comparison: it returns true only for this very object, so another
		/// instance of the same state class gives false.
		/// </summary>
		public bool DoesStateEqual(object state)
		{
			return this == state;
		}

		/// <summary>
		/// Like the next four call events, this passes the state name and the event name to the
		/// unhandled-event handler and returns whatever that handler yields.
		/// </summary>
		public virtual IActiveCallState OnTimer(ITimerContext context)
		{
			return StateParams.UnHandled.UnHandledStateTransition<IActiveCallState>(StateName, "OnTimer");
		}
		public virtual IActiveCallState OnDisconnected(ISkypeCall skypeCall)
		{
			return StateParams.UnHandled.UnHandledStateTransition<IActiveCallState>(StateName, "OnDisconnected");
		}
		public virtual IActiveCallState OnConnecting(ISkypeCall skypeCall)
		{
			return StateParams.UnHandled.UnHandledStateTransition<IActiveCallState>(StateName, "OnConnecting");
		}
		public virtual IActiveCallState OnNotified(ISkypeCall skypeCall)
		{
			return StateParams.UnHandled.UnHandledStateTransition<IActiveCallState>(StateName, "OnNotified");
		}
		public virtual IActiveCallState OnConnected(ISkypeCall skypeCall)
		{
			return StateParams.UnHandled.UnHandledStateTransition<IActiveCallState>(StateName, "OnConnected");
		}
		public virtual IActiveCallState OnHold(ISkypeCall skypeCall)
		{
			return StateParams.UnHandled.UnHandledStateTransition<IActiveCallState>(StateName, "OnHold");
		}
		public virtual IActiveCallState OnTransferring(ISkypeCall skypeCall)
		{
			// Logs against this state through the state machine and returns null instead of a new
			// state, as do the action defaults below.
			StateParams.ActiveCallStateMachine.LogStateEvent(this, "OnTransferring won't be handled on this state");
			return null;
		}

		public virtual IActiveCallState ActionSupervisedTransfer(CallRef callReference, string address)
		{
			StateParams.ActiveCallStateMachine.LogStateEvent(this, $"[{callReference}] Supervised Transfer cannot be performed on this state [Destination={address}]");
			return null;
		}

		public virtual IActiveCallState ActionCompleteTransfer(CallRef callReference)
		{
			StateParams.ActiveCallStateMachine.LogStateEvent(this, "Complete Transfer cannot be performed on this state");
			return null;
		}

		public virtual IActiveCallState ActionSwapHeld(CallRef callReference)
		{
			StateParams.ActiveCallStateMachine.LogStateEvent(this, "Swap Held cannot be performed on this state");
			return null;
		}

		public virtual IActiveCallState ActionDestinationCancel(CallRef callReference)
		{
			StateParams.ActiveCallStateMachine.LogStateEvent(this, "Destination Cancel cannot be performed on this state");
			return null;
		}
		public virtual IActiveCallState ActionBackgroundClick()
		{
			StateParams.ActiveCallStateMachine.LogStateEvent(this, "Destination Cancel cannot be performed on this state");
			return null;
		}

		public abstract IActiveCallState OnSearchContactSelected(IDetailedContact skypeContact);

		public virtual IActiveCallState OnSelectedSearchContactChanged(IDetailedContact skypeContact)
		{
			// ToString is called directly, so a null contact throws NullReferenceException here.
			StateParams.ActiveCallStateMachine.LogStateEvent(this, skypeContact.ToString());
			return null;
		}

		public virtual IActiveCallState OnSearchContactEndpointSelected(IDetailedContact skypeContact, string address)
		{
			return StateParams.UnHandled.UnHandledStateTransition<IActiveCallState>(StateName, "OnSearchContactEndpointSelected");
		}

		public abstract IActiveCallState ActionHeldSelected(CallRef callReference);

		public abstract IActiveCallState ActionUnHoldCall(CallRef callReference);

		public abstract IActiveCallState ActionParkedSelected(CallRef callReference);

		public abstract IActiveCallState ActionUnPark(CallRef callReference);

		public virtual IActiveCallState OnSearchCancelled(int queryId)
		{
			// The query id is only logged, and the contact group is shown no matter which query
			// was cancelled.
			StateParams.ActiveCallStateMachine.LogStateEvent(this, $"QueryId:<{queryId}>");
			StateParams.Groups.ShowContactGroup();
			return null;
		}

		public abstract IActiveCallState ActionOfferingSelected(CallRef callReference);

		public abstract IActiveCallState ActionRingbackSelected(CallRef callReference);

		public abstract IActiveCallState ActionAnswerCall(CallRef callReference);

		/// <summary>
		/// Virtual with a false default, so states that take part in a supervised transfer can
		/// override it.
		/// </summary>
		public virtual bool IsInSupervisedTransfer => false;

		public abstract bool IsActiveCall(ISkypeCall call);
		public abstract bool CanHandle(ISkypeCall call, HandleTypes type);
	}
}
