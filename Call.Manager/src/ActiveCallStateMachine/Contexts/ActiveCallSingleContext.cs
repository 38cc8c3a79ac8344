/*
 * Holds the single call that one-call states act on.
 */
using Call.Manager.ActiveCallStateMachine;
using Call.Manager.Call_Repository;

namespace Call.Manager.ActiveCallStateMachine.Contexts
{
	internal class ActiveCallSingleContext
	{
		public ISkypeCall ActiveCall { get; }

		public ActiveCallSingleContext(ISkypeCall activeCall)
		{
			ActiveCall = activeCall;
		}

		/// <summary>
		/// Reduces an active-plus-held context to one call, so KeepHeld gives ActiveCall =
		/// context.HeldCall; any other enum value leaves ActiveCall null.
		/// </summary>
		public ActiveCallSingleContext(ActiveCallWithHeldContext context, Join join)
		{
			switch (join)
			{
				case Join.KeepActive:
					ActiveCall = context.ActiveCall;
					break;
				case Join.KeepHeld:
					ActiveCall = context.HeldCall;
					break;
			}
		}

		internal enum Join { KeepActive, KeepHeld }
	}
}
