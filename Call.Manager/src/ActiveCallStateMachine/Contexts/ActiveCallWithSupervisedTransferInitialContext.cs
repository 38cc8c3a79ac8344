/*
 * Holds the one call and the destination address that a supervised transfer starts with, before
 * any consultative call exists.
 */
using Call.Manager.Call_Repository;

namespace Call.Manager.ActiveCallStateMachine.Contexts
{
	internal class ActiveCallWithSupervisedTransferInitialContext
	{
		public ISkypeCall ActiveCall { get; }
		public string Destination { get; }

		public ActiveCallWithSupervisedTransferInitialContext(ISkypeCall activeCall, string destination)
		{
			ActiveCall = activeCall;
			Destination = destination;
		}
	}
}
