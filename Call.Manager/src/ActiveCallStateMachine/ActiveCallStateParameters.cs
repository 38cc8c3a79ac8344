/*
 * Bundles the services that every active-call state reaches through StateParams. These are the
 * active-call and layout state machines, the state factory, inactive-call inspection and
 * management, the client connector, unhandled-event handling, groups, menu builders, statistics,
 * contact creation and the two event brokers. The constructor only assigns its arguments, except
 * that it reads both state machines from IStateMachines at the moment of construction.
 */
using Call.Manager.InactiveCallManager;
using Call.Manager.LayoutStateMachine.MenuBuilder;
using Call.Manager.Search;
using Call.Manager.State_Machine;
using Call.Manager.Statistics;
using Contracts.Call_Manager.Interfaces;
using Contracts.EventBroker;
using Contracts.Skype_Connector.Interfaces;

namespace Call.Manager.ActiveCallStateMachine
{
	internal class ActiveCallStateParameters : IActiveCallStateParameters
	{
		/// <summary>
		/// The base state uses this to log events against the current state.
		/// </summary>
		public IClassStateMachine<IActiveCallState> ActiveCallStateMachine { get; }
		public IApplicationEventBrokerInternal ApplicationEventBroker { get; }
		public IActiveCallStateFactory StateFactory { get; }
		public IClassStateMachine<Call.Manager.LayoutStateMachine.ILayoutState> LayoutStateMachine { get; }
		public IInactiveCallInspector InactiveCallInspector { get; }
		public IInactiveCallManager InactiveCallManager { get; }
		public ISkypeClientConnector Connector { get; }
		public IStatisticsTracker Statistics { get; }
		/// <summary>
		/// Receives each event that a state leaves to ActiveCallStateBase's default handlers.
		/// </summary>
		public IHandleUnHandled UnHandled { get; }
		public IGroupService Groups { get; }
		public IMenuBuilderFactory MenuBuilders { get; }
		public IContactFactory ContactFactory { get; }
		public IContactEventBrokerInternal ContactEventBrokerInternal { get; }

		public ActiveCallStateParameters(
			IStateMachines stateMachines,
			IActiveCallStateFactory stateFactory,
			IInactiveCallInspector inactiveCallInspector,
			IInactiveCallManager inactiveCallManager,
			ISkypeClientConnector connector,
			IHandleUnHandled unHandled,
			IGroupService groups,
			IApplicationEventBrokerInternal applicationEventBroker,
			IMenuBuilderFactory menuBuilders, IStatisticsTracker statistics,
			IContactFactory contactFactory,
			IContactEventBrokerInternal contactEventBrokerInternal)
		{
			// Read once here, so stateMachines must already expose its machines when this object
			// is built, and later changes to it are not seen.
			ActiveCallStateMachine = stateMachines.ActiveCallClassStateMachine;
			StateFactory = stateFactory;
			LayoutStateMachine = stateMachines.LayoutClassStateMachine;
			InactiveCallInspector = inactiveCallInspector;
			Connector = connector;
			UnHandled = unHandled;
			Groups = groups;
			ApplicationEventBroker = applicationEventBroker;
			MenuBuilders = menuBuilders;
			Statistics = statistics;
			InactiveCallManager = inactiveCallManager;
			ContactFactory = contactFactory;
			ContactEventBrokerInternal = contactEventBrokerInternal;
		}
	}
}
