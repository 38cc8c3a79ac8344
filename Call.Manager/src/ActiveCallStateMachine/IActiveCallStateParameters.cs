/*
 * Gathers the services each active-call state uses into one object passed to its constructor: the
 * state machines it drives, its own factory, call inspection and management, the client connector,
 * statistics, groups, menu builders and event brokers.
 */
using Contracts;
using Contracts.Call_Manager.Interfaces;
using Contracts.EventBroker;
using Contracts.Skype_Connector.Interfaces;

namespace Call.Manager.ActiveCallStateMachine
{
    using InactiveCallManager;

    using LayoutStateMachine;
    using LayoutStateMachine.MenuBuilder;

    using State_Machine;

    using Search;

    using Statistics;

    internal interface IActiveCallStateParameters
    {
        IClassStateMachine<IActiveCallState> ActiveCallStateMachine { get; }

        IApplicationEventBrokerInternal ApplicationEventBroker { get; }

        IActiveCallStateFactory StateFactory { get; }

        /// <summary>
        /// Layout changes go through TransitionState on this machine, as the supervised transfer
        /// state does when moving calls between the primary and related slots.
        /// </summary>
        IClassStateMachine<ILayoutState> LayoutStateMachine { get; }

        IInactiveCallInspector InactiveCallInspector { get; }

        IInactiveCallManager InactiveCallManager { get; }

        ISkypeClientConnector Connector { get; }

        IStatisticsTracker Statistics { get; }

        IHandleUnHandled UnHandled { get; }
        
        IGroupService Groups { get; }

        IMenuBuilderFactory MenuBuilders { get; }
        
        IContactFactory ContactFactory { get; }
        
        IContactEventBrokerInternal ContactEventBrokerInternal { get; }
    }
}
