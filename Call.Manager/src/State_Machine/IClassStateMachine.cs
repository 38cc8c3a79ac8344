using System;
using Contracts;

namespace Call.Manager.State_Machine
{
	// provides call forwarding for state events to our state and to also create and track timers to be sent later to the state
	internal interface IClassStateMachine<TStateInterface> where TStateInterface : class, IState<TStateInterface>
	{
		/// <summary>
		/// The timer remembers the state that asked for it, so the event can be routed back to that
		/// state later.
		/// </summary>
		ITimerContextWithState<TStateInterface> RequestTimerEvent(IState<TStateInterface> currentState, IRunTimeAccessor runtimeAccessor, uint timeDelayInMilliseconds);
		void CallState(Action<TStateInterface> func);
		/// <summary>
		/// The function returns the next state, which the machine stores as current.
		/// </summary>
		void TransitionState(Func<TStateInterface, TStateInterface> func);
		TResult QueryState<TResult>(Func<TStateInterface, TResult> func);
		void Start();
		/// <summary>
		/// The caller's member name is filled in by the compiler when no event name is given.
		/// </summary>
		void LogStateEvent(object state, string format, [System.Runtime.CompilerServices.CallerMemberName] string stateEvent = "");
	}

	internal interface IHandleUnHandled
	{
		/// <summary>
		/// Called when a state does not handle an event; the event name defaults to the caller's
		/// member name.
		/// </summary>
		void UnHandledStateEvent(string stateName, [System.Runtime.CompilerServices.CallerMemberName]string eventName = "");
		/// <summary>
		/// Returns a value of the state type so a state can return this call directly from a
		/// transition method.
		/// </summary>
		T UnHandledStateTransition<T>(string stateName, [System.Runtime.CompilerServices.CallerMemberName]string eventName = "");
	}
}
