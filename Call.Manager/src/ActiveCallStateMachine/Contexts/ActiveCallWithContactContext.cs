/*
 * Pairs one call with a contact for the states that need both.
 */
using Call.Manager.Call_Repository;
using Call.Manager.ActiveCallStateMachine;
using Contracts.Call_Manager.Interfaces;

namespace Call.Manager.ActiveCallStateMachine.Contexts
{
	internal class ActiveCallWithContactContext
	{
		public ISkypeCall ActiveCall { get; }
		public IDetailedContact Contact { get; }

		public ActiveCallWithContactContext(ISkypeCall activeCall, IDetailedContact contact)
		{
			ActiveCall = activeCall;
			Contact = contact;
		}

		/// <summary>
		/// This constructor and the next copy the call from an existing context and attach the
		/// given contact, so the contact can be replaced while the same call is kept.
		/// </summary>
		public ActiveCallWithContactContext(ActiveCallSingleContext context, IDetailedContact contact)
		{
			ActiveCall = context.ActiveCall;
			Contact = contact;
		}

		public ActiveCallWithContactContext(ActiveCallWithContactContext context, IDetailedContact contact)
		{
			ActiveCall = context.ActiveCall;
			Contact = contact;
		}
	}
}
