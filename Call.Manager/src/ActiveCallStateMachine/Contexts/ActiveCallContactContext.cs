/*
 * Carries the contact for a state that has no call of its own.
 */
using Contracts.Call_Manager.Interfaces;

namespace Call.Manager.ActiveCallStateMachine.Contexts
{
	internal class ActiveCallContactContext
	{
		public IDetailedContact Contact { get; }

		public ActiveCallContactContext(IDetailedContact contact)
		{
			Contact = contact;
		}
	}
}
