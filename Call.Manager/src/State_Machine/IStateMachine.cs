using System;

namespace Call.Manager.State_Machine
{
	// this lets us create the state machine for the client, the active call and the layout
	internal interface IState<out TStateInterface>
	{
		/// <summary>
		/// Called when a timer requested through the state machine expires; returns the next state.
		/// </summary>
		TStateInterface OnTimer(ITimerContext context);
		/// <summary>
		/// Lets the machine compare the current state with another state object.
		/// </summary>
		bool DoesStateEqual(object state);
	}

	// very simple timer context
	// givent to the state machine/state pair by IClassStateMachine
	internal interface ITimerContext
	{
		/// <summary>
		/// Identifies the timer, so a state can match an expiry against the timer it is waiting
		/// for.
		/// </summary>
		ulong ContextId { get; }
		uint ElapsedTime { get; }
		DateTime EndTime { get; }
	}

	// same as the above but this also holds the state that handles the timer
	internal interface ITimerContextWithState<TStateInterface> : ITimerContext
		where TStateInterface : class, IState<TStateInterface>
	{
		/// <summary>
		/// Settable so the timer can be handed to a different state than the one that requested it.
		/// </summary>
		IState<TStateInterface> HandlingState { get; set; }
	}

	internal interface IStateMachineLogger
	{
		void StateTransition(object stateFrom, object stateTo, string format, params object[] args);
		void StateEvent(object state, string format, string stateEvent = "");
	}
}
