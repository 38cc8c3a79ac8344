/*
 * Gathers the services that every Skype client state needs into one object, so a state constructor
 * takes a single parameter bundle instead of each dependency. The constructor copies each argument
 * into a read-only property. Two exceptions: the three state machines are read from IStateMachines
 * at construction, and the call repository is kept as a factory delegate. States reach the
 * connector, event brokers, unhandled reporter and other services through these properties, and
 * get a repository by calling CreateNewConversationManager.
 */
using Autofac;
using Call.Manager.ActiveCallStateMachine;
using Call.Manager.Call_Repository;
using Call.Manager.InactiveCallManager;
using Call.Manager.LayoutStateMachine;
using Call.Manager.Search;
using Call.Manager.State_Machine;
using Call.Manager.Statistics;
using Localisation.Globalisation;
using System;
using Contracts;
using Contracts.Call_Manager.Interfaces;
using Contracts.EventBroker;
using Contracts.Skype_Connector.Interfaces;

namespace Call.Manager.SkypeClientStateMachine
{
    internal class SkypeClientStateParameters : ISkypeClientStateParameters
    {
        /// <summary>
        /// Kept as a delegate rather than a repository, so no ICallRepository is produced until
        /// CreateNewConversationManager is called.
        /// </summary>
        private readonly Func<ICallRepository> m_createConversationManager;

        public IClassStateMachine<ISkypeClientState> SkypeClientMachine { get;}
        public ISkypeClientConnector Connector { get; }
        public IApplicationEventBrokerInternal ApplicationEventBroker { get; }
        public IHealthStateEventBrokerInternal HealthStateEventBroker { get;}
        public IRunTimeAccessor Accessor { get; }

        public IClassStateMachine<IActiveCallState> ActiveCallStateMachine { get; }
        public IClassStateMachine<ILayoutState> LayoutStateMachine { get; }
        public IInactiveCallManager InactiveCallManager { get; }
        /// <summary>
        /// The reporter behind every default handler in SkypeClientStateBase, for both unhandled
        /// events and unhandled transitions.
        /// </summary>
        public IHandleUnHandled UnHandled { get; }
        public IContactFactory ContactFactory { get; }
        public IGroupService GroupService { get; }
        public IResourceLookup ResourceLookup { get; }
        public ICallManagerInternal CallManager { get; }
        public IConsoleTelemetry Telemetry { get; }
        public IClientStarterService Starter { get; }
        public IStatisticsTracker Statistics { get; }

        public SkypeClientStateParameters(IStateMachines stateMachines, ISkypeClientConnector connector,
            IApplicationEventBrokerInternal applicationEventBroker,
            IHealthStateEventBrokerInternal healthStateEventBroker,
            IRunTimeAccessor accessor, Func<ICallRepository> createConversationManager,
            IInactiveCallManager inactiveCallManager, IHandleUnHandled unHandled,
            IContactFactory contactFactory, IGroupService groupService, IStatisticsTracker statistics,
            IResourceLookup resourceLookup, ICallManagerInternal callManager, IConsoleTelemetry telemetry, IClientStarterService starter)
        {
            m_createConversationManager = createConversationManager;
            // The machine references are read once here; a later change to what IStateMachines
            // returns is not seen through this object.
            SkypeClientMachine = stateMachines.SkypeClientClassStateMachine;
            Connector = connector;
            ApplicationEventBroker = applicationEventBroker;
            HealthStateEventBroker = healthStateEventBroker;
            Accessor = accessor;
            ActiveCallStateMachine = stateMachines.ActiveCallClassStateMachine;
            LayoutStateMachine = stateMachines.LayoutClassStateMachine;
            InactiveCallManager = inactiveCallManager;
            UnHandled = unHandled;
            ContactFactory = contactFactory;
            GroupService = groupService;
            Statistics = statistics;
            ResourceLookup = resourceLookup;
            CallManager = callManager;
            Telemetry = telemetry;
            Starter = starter;
        }

        /// <summary>
        /// Each call invokes the delegate again; whether two calls yield the same repository
        /// depends entirely on that delegate.
        /// </summary>
        public ICallRepository CreateNewConversationManager()
        {
            return m_createConversationManager();
        }
    }
}
