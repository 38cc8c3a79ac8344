/*
 * Bundles the services a layout state uses. These are the layout state machine itself, the factory
 * for next states, event brokers for the application, active, contact, waiting and handled
 * regions, the call manager, the unhandled-event handler and the contact factory.
 */
using Call.Manager.InactiveCallManager;
using Call.Manager.State_Machine;
using Contracts.Call_Manager.Interfaces;
using Contracts.EventBroker;

namespace Call.Manager.LayoutStateMachine
{
	internal interface ILayoutStateParameters
	{
		IClassStateMachine<ILayoutState> LayoutStateMachine { get; }
		ILayoutStateFactory StateFactory { get; }
		IApplicationEventBrokerInternal ApplicationEventBroker { get; }
		IActiveRegionEventBrokerInternal ActiveRegionEventBroker { get; }
		IContactEventBrokerInternal ContactEventBroker { get; }
		IWaitingRegionEventBrokerInternal WaitingRegionEventBroker { get; }
		IHandledRegionEventBrokerInternal HandledRegionEventBroker { get; }
		ICallManagerInternal CallManager { get; }
		IHandleUnHandled UnHandled { get; }
		IContactFactory ContactFactory { get; }
	}
}
