/*
 * Holds the active call together with the call that is on hold beside it, for states that track
 * both.
 */
using Call.Manager.ActiveCallStateMachine;
using Call.Manager.Call_Repository;

namespace Call.Manager.ActiveCallStateMachine.Contexts
{
	internal class ActiveCallWithHeldContext
	{
		public ISkypeCall ActiveCall { get; }
		public ISkypeCall HeldCall { get; }

		public ActiveCallWithHeldContext(ISkypeCall active, ISkypeCall held)
		{
			ActiveCall = active;
			HeldCall = held;
		}
	}
}
