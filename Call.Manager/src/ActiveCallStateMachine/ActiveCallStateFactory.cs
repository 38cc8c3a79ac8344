/*
 * Builds each active-call state for the state machine by calling one injected creation delegate
 * per state type, so whoever supplies the delegates also supplies the states' own dependencies.
 * The constructor stores eighteen delegates in readonly fields. Each Create method invokes its
 * delegate with the given context and returns the result as IActiveCallState. The context type
 * decides what the new state knows: nothing for the idle state, a contact alone, one call, one
 * call with a contact, an active and a held call, a set of connected calls, or a call with a
 * transfer destination and later a primary and consultative call pair.
 */
using System;
using Call.Manager.ActiveCallStateMachine.ActiveCallStates;
using Call.Manager.ActiveCallStateMachine.Contexts;
using Contracts.Call_Manager.Interfaces;

namespace Call.Manager.ActiveCallStateMachine
{
	internal class ActiveCallStateFactory : IActiveCallStateFactory
	{
		/// <summary>
		/// Delegates for states built around at most one call, some paired with a contact; the idle
		/// state's delegate takes no argument at all.
		/// </summary>
		private readonly Func<ActiveCallNoActiveCalls> m_activeCallNoActiveCallsFactory;
		private readonly Func<ActiveCallContactContext, ActiveCallNoActiveCallsWithContact> m_activeCallNoActiveCallsWithContactFactory;
		private readonly Func<ActiveCallSingleContext, ActiveCallOffering> m_activeCallOfferingFactory;
		private readonly Func<ActiveCallWithContactContext, ActiveCallOfferingWithContact> m_activeCallOfferingWithContactFactory;
		private readonly Func<ActiveCallSingleContext, ActiveCallRingback> m_activeCallRingbackFactory;
		private readonly Func<ActiveCallSingleContext, ActiveCallConnected> m_activeCallConnectedFactory;
		private readonly Func<ActiveCallSingleContext, ActiveCallHeld> m_activeCallHeldFactory;
		private readonly Func<ActiveCallSingleContext, ActiveCallParked> m_activeCallParkedFactory;
		private readonly Func<ActiveCallWithContactContext, ActiveCallParkedFor> m_activeCallParkedForFactory;

		/// <summary>
		/// Delegates for states with more than one call: connected with held, several connected,
		/// and the supervised transfer sequence. In that sequence the first two states take the
		/// initial context, which has one call and a destination, and the later states take the
		/// context with both primary and consultative calls.
		/// </summary>
		private readonly Func<ActiveCallWithHeldContext, ActiveCallConnectedWithHeld> m_activeCallConnectedWithHeldFactory;
		private readonly Func<ActiveCallWithMultipleConnectedContext, ActiveCallMultipleConnected> m_activeCallMultipleConnectedFactory;
		private readonly Func<ActiveCallWithContactContext, ActiveCallConnectedWithContact> m_activeCallConnectedWithContactFactory;
		private readonly Func<ActiveCallWithSupervisedTransferInitialContext, ActiveCallSupervisedTransferWaitForHoldPrimaryBeforeMakeCallOnConsultative> m_activeCallSupervisedTransferWaitForHoldPrimaryBeforeMakeCallOnConsultativeFactory;
		private readonly Func<ActiveCallWithSupervisedTransferInitialContext, ActiveCallSupervisedTransferOnHoldPrimaryWaitForRingbackConsultative> m_activeCallSupervisedTransferOnHoldPrimaryWaitForRingbackConsultativeFactory;
		private readonly Func<ActiveCallWithSupervisedTransferContext, ActiveCallSupervisedTransferOnHoldPrimaryRingbackConsultative> m_activeCallSupervisedTransferOnHoldPrimaryRingbackConsultativeFactory;
		private readonly Func<ActiveCallWithSupervisedTransferContext, ActiveCallSupervisedTransferOnHoldPrimaryConnectedConsultative> m_activeCallSupervisedTransferOnHoldPrimaryConnectedConsultativeFactory;
		private readonly Func<ActiveCallWithSupervisedTransferContext, ActiveCallSupervisedTransferOnConnectedPrimaryHeldConsultative> m_activeCallSupervisedTransferOnConnectedPrimaryHeldConsultativeFactory;
		private readonly Func<ActiveCallWithSupervisedTransferContext, ActiveCallSupervisedTransferOnSwapHeld> m_activeCallSupervisedTransferOnSwapHeldFactory;

		/// <summary>
		/// The parameter order differs from the field order (ringback is eleventh and
		/// offering-with-contact is last), so callers passing arguments by position must follow
		/// this list. No argument is checked for null, so a missing delegate fails with
		/// NullReferenceException only when its Create method runs.
		/// </summary>
		public ActiveCallStateFactory(
			Func<ActiveCallNoActiveCalls> activeCallNoActiveCallsFactory,
			Func<ActiveCallContactContext, ActiveCallNoActiveCallsWithContact> activeCallNoActiveCallsWithContactFactory, 
			Func<ActiveCallSingleContext, ActiveCallOffering> activeCallOfferingFactory,
			Func<ActiveCallSingleContext, ActiveCallConnected> activeCallConnectedFactory,
			Func<ActiveCallSingleContext, ActiveCallHeld> activeCallHeldFactory,
			Func<ActiveCallSingleContext, ActiveCallParked> activeCallParkedFactory,
			Func<ActiveCallWithContactContext, ActiveCallParkedFor> activeCallParkedForFactory,
			Func<ActiveCallWithHeldContext, ActiveCallConnectedWithHeld> activeCallConnectedWithHeldFactory,
			Func<ActiveCallWithContactContext, ActiveCallConnectedWithContact> activeCallConnectedWithContactFactory,
			Func<ActiveCallWithSupervisedTransferInitialContext, ActiveCallSupervisedTransferWaitForHoldPrimaryBeforeMakeCallOnConsultative> activeCallSupervisedTransferWaitForHoldPrimaryBeforeMakeCallOnConsultativeFactory,
			Func<ActiveCallSingleContext, ActiveCallRingback> activeCallRingbackFactory,
			Func<ActiveCallWithSupervisedTransferInitialContext, ActiveCallSupervisedTransferOnHoldPrimaryWaitForRingbackConsultative> activeCallSupervisedTransferOnHoldPrimaryWaitForRingbackConsultativeFactory,
			Func<ActiveCallWithSupervisedTransferContext, ActiveCallSupervisedTransferOnHoldPrimaryRingbackConsultative> activeCallSupervisedTransferOnHoldPrimaryRingbackConsultativeFactory,
			Func<ActiveCallWithSupervisedTransferContext, ActiveCallSupervisedTransferOnHoldPrimaryConnectedConsultative> activeCallSupervisedTransferOnHoldPrimaryConnectedConsultativeFactory,
			Func<ActiveCallWithSupervisedTransferContext, ActiveCallSupervisedTransferOnConnectedPrimaryHeldConsultative> activeCallSupervisedTransferOnConnectedPrimaryHeldConsultativeFactory,
			Func<ActiveCallWithSupervisedTransferContext, ActiveCallSupervisedTransferOnSwapHeld> activeCallSupervisedTransferOnSwapHeldFactory,
			Func<ActiveCallWithMultipleConnectedContext, ActiveCallMultipleConnected> activeCallMultipleConnectedFactory,
			Func<ActiveCallWithContactContext, ActiveCallOfferingWithContact> activeCallOfferingWithContactFactory)
		{
			m_activeCallNoActiveCallsFactory = activeCallNoActiveCallsFactory;
			m_activeCallNoActiveCallsWithContactFactory = activeCallNoActiveCallsWithContactFactory;
			m_activeCallOfferingFactory = activeCallOfferingFactory;
			m_activeCallConnectedFactory = activeCallConnectedFactory;
			m_activeCallHeldFactory = activeCallHeldFactory;
			m_activeCallParkedFactory = activeCallParkedFactory;
			m_activeCallParkedForFactory = activeCallParkedForFactory;
			m_activeCallConnectedWithHeldFactory = activeCallConnectedWithHeldFactory;
			m_activeCallConnectedWithContactFactory = activeCallConnectedWithContactFactory;
			m_activeCallSupervisedTransferWaitForHoldPrimaryBeforeMakeCallOnConsultativeFactory = activeCallSupervisedTransferWaitForHoldPrimaryBeforeMakeCallOnConsultativeFactory;
			m_activeCallRingbackFactory = activeCallRingbackFactory;
			m_activeCallSupervisedTransferOnHoldPrimaryWaitForRingbackConsultativeFactory = activeCallSupervisedTransferOnHoldPrimaryWaitForRingbackConsultativeFactory;
			m_activeCallSupervisedTransferOnHoldPrimaryRingbackConsultativeFactory = activeCallSupervisedTransferOnHoldPrimaryRingbackConsultativeFactory;
			m_activeCallSupervisedTransferOnHoldPrimaryConnectedConsultativeFactory = activeCallSupervisedTransferOnHoldPrimaryConnectedConsultativeFactory;
			m_activeCallSupervisedTransferOnConnectedPrimaryHeldConsultativeFactory = activeCallSupervisedTransferOnConnectedPrimaryHeldConsultativeFactory;
			m_activeCallSupervisedTransferOnSwapHeldFactory = activeCallSupervisedTransferOnSwapHeldFactory;
			m_activeCallMultipleConnectedFactory = activeCallMultipleConnectedFactory;
			m_activeCallOfferingWithContactFactory = activeCallOfferingWithContactFactory;
		}

		/// <summary>
		/// Takes no context, so the new state gets no per-call data from this method.
		/// </summary>
		public IActiveCallState CreateActiveCallNoActiveCalls()
		{
			return m_activeCallNoActiveCallsFactory();
		}

		/// <summary>
		/// The context holds only a contact, with no call attached.
		/// </summary>
		public IActiveCallState CreateActiveCallNoActiveCallsWithContact(ActiveCallContactContext context)
		{
			return m_activeCallNoActiveCallsWithContactFactory(context);
		}

		public IActiveCallState CreateActiveCallRingback(ActiveCallSingleContext context)
		{
			return m_activeCallRingbackFactory(context);
		}

		/// <summary>
		/// Offering and ringback states take the same one-call context as the connected, held and
		/// parked states.
		/// </summary>
		public IActiveCallState CreateActiveCallOffering(ActiveCallSingleContext context)
		{
			return m_activeCallOfferingFactory(context);
		}

		public IActiveCallState CreateActiveCallConnected(ActiveCallSingleContext context)
		{
			return m_activeCallConnectedFactory(context);
		}

		/// <summary>
		/// For example, CreateActiveCallHeld(new ActiveCallSingleContext(call)) passes that context
		/// to m_activeCallHeldFactory and returns the ActiveCallHeld it builds, with call as its
		/// only call.
		/// </summary>
		public IActiveCallState CreateActiveCallHeld(ActiveCallSingleContext context)
		{
			return m_activeCallHeldFactory(context);
		}

		public IActiveCallState CreateActiveCallParked(ActiveCallSingleContext context)
		{
			return m_activeCallParkedFactory(context);
		}

		public IActiveCallState CreateActiveCallParkedFor(ActiveCallWithContactContext context)
		{
			return m_activeCallParkedForFactory(context);
		}

		/// <summary>
		/// The context carries both calls, and ActiveCallSingleContext's Join constructor can later
		/// reduce it to either one of them.
		/// </summary>
		public IActiveCallState CreateActiveCallConnectedWithHeld(ActiveCallWithHeldContext context)
		{
			return m_activeCallConnectedWithHeldFactory(context);
		}

		public IActiveCallState CreateActiveCallConnectedWithContact(ActiveCallWithContactContext context)
		{
			return m_activeCallConnectedWithContactFactory(context);
		}

		/// <summary>
		/// First supervised transfer step: the context holds only one call and the destination,
		/// with no consultative call in it yet.
		/// </summary>
		public IActiveCallState CreateActiveCallSupervisedTransferWaitForHoldPrimaryBeforeMakeCallOnConsultative(ActiveCallWithSupervisedTransferInitialContext context)
		{
			return m_activeCallSupervisedTransferWaitForHoldPrimaryBeforeMakeCallOnConsultativeFactory(context);
 		}

		/// <summary>
		/// Takes the same initial context type as the previous method, so the same context object
		/// can be passed on to this state.
		/// </summary>
		public IActiveCallState CreateActiveCallSupervisedTransferOnHoldPrimaryWaitForRingbackConsultative(ActiveCallWithSupervisedTransferInitialContext context)
		{
			return m_activeCallSupervisedTransferOnHoldPrimaryWaitForRingbackConsultativeFactory(context);
		}

		/// <summary>
		/// From here on the context names PrimaryCall and ConsultativeCall along with the
		/// Destination, and the remaining supervised transfer methods take this same type.
		/// </summary>
		public IActiveCallState CreateActiveCallSupervisedTransferOnHoldPrimaryRingbackConsultative(ActiveCallWithSupervisedTransferContext context)
		{
			return m_activeCallSupervisedTransferOnHoldPrimaryRingbackConsultativeFactory(context);
		}

		public IActiveCallState CreateActiveCallSupervisedTransferOnHoldPrimaryConnectedConsultative(ActiveCallWithSupervisedTransferContext context)
		{
			return m_activeCallSupervisedTransferOnHoldPrimaryConnectedConsultativeFactory(context);
		}

		public IActiveCallState CreateActiveCallSupervisedTransferOnConnectedPrimaryHeldConsultative(ActiveCallWithSupervisedTransferContext context)
		{
			return m_activeCallSupervisedTransferOnConnectedPrimaryHeldConsultativeFactory(context);
		}

		public IActiveCallState CreateActiveCallSupervisedTransferOnSwapHeld(ActiveCallWithSupervisedTransferContext context)
		{
			return m_activeCallSupervisedTransferOnSwapHeldFactory(context);
		}

		/// <summary>
		/// The connected calls reach the state as the context's sequence; this method neither
		/// counts nor enumerates them.
		/// </summary>
		public IActiveCallState CreateActiveCallMultipleConnected(ActiveCallWithMultipleConnectedContext context)
		{
			return m_activeCallMultipleConnectedFactory(context);
		}

		/// <summary>
		/// Takes the same context type as CreateActiveCallParkedFor and
		/// CreateActiveCallConnectedWithContact: one call plus a contact.
		/// </summary>
		public IActiveCallState CreateActiveCallOfferingWithContact(ActiveCallWithContactContext context)
		{
			return m_activeCallOfferingWithContactFactory(context);
		}
	}
}
