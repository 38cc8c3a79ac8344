/*
 * Holds the primary call, the consultative call and the destination address for the supervised
 * transfer states that follow the first two steps.
 */
using Call.Manager.Call_Repository;

namespace Call.Manager.ActiveCallStateMachine.Contexts
{
	internal class ActiveCallWithSupervisedTransferContext
	{
		public ISkypeCall PrimaryCall { get; }
		public ISkypeCall ConsultativeCall { get; }
		public string Destination { get; }

		public ActiveCallWithSupervisedTransferContext(ISkypeCall primaryCall, ISkypeCall consultativeCall, string destination)
		{
			PrimaryCall = primaryCall;
			ConsultativeCall = consultativeCall;
			Destination = destination;
		}
	}
}
