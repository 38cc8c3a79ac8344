/*
 * Holds the connected calls for the multiple-connected state, keeping the sequence passed in
 * without enumerating it.
 */
using System.Collections.Generic;
using Call.Manager.Call_Repository;
using Call.Manager.ActiveCallStateMachine;

namespace Call.Manager.ActiveCallStateMachine.Contexts
{
	internal class ActiveCallWithMultipleConnectedContext
	{
		public IEnumerable<ISkypeCall> Connected { get; }

		public ActiveCallWithMultipleConnectedContext(IEnumerable<ISkypeCall> connected)
		{
			Connected = connected;
		}
	}
}
