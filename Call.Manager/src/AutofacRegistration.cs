/*
 * Wires the call manager's services into an Autofac container when the module is loaded, choosing
 * for each type which interfaces it answers to and how long an instance lives. Coordinating
 * services such as the call manager, task sequencer, search service, state-machine factories, menu
 * builders and event brokers are single instances, so every consumer shares one object and its
 * state. Calls, contacts, repositories and the individual states of the three state machines are
 * created fresh on each resolve. Several singletons are exposed under two interfaces at once, so
 * both views reach the same object.
 */
using Autofac;
using Call.Manager.EventBroker;
using Call.Manager.InactiveCallManager;
using Call.Manager.Search;
using Call.Manager.Statistics;
using Call.Manager.State_Machine;
using Call.Manager.Call_Repository;
using Call.Manager.SkypeClientStateMachine;
using Call.Manager.SkypeClientStateMachine.SkypeClientStates;
using Call.Manager.Actions;
using Call.Manager.LayoutStateMachine.MenuBuilder;
using Call.Manager.LayoutStateMachine.MenuBuilder.Builders;
using Call.Manager.LayoutStateMachine;
using Call.Manager.LayoutStateMachine.LayoutCallStates;
using Call.Manager.TaskSequencer;
using Call.Manager.ActiveCallStateMachine;
using Call.Manager.ActiveCallStateMachine.ActiveCallStates;
using Contracts;
using Contracts.Call_Manager.Interfaces;
using Contracts.EventBroker;
using Contracts.Menus;
using Contracts.Skype_Connector.Interfaces;

namespace Call.Manager
{
    /// <summary>
    /// Autofac module: it takes effect only when added to a ContainerBuilder with RegisterModule,
    /// which then calls Load.
    /// </summary>
    public class AutofacRegistration : Module
    {
        /// <summary>
        /// No service is registered twice here, so the order of these lines does not decide which
        /// implementation wins; constructor dependencies are resolved later, when the built
        /// container is used.
        /// </summary>
        protected override void Load(ContainerBuilder builder)
        {
            // One CallManager serves all three interfaces, so events arriving through
            // ISkypeClientConnectorEvents act on the same object that ICallManager and
            // ICallManagerInternal callers use.
            builder.RegisterType<CallManager>().As<ICallManager>().As<ICallManagerInternal>().As<ISkypeClientConnectorEvents>().SingleInstance();

            // A single task sequencer is shared; StateMachines passes this same instance to all
            // three state machines it builds.
            builder.RegisterType<TaskSequencer.TaskSequencer>().As<ITaskSequencer>().SingleInstance();

            builder.RegisterType<DailyStatisticsReset>().As<IScheduledAction>().SingleInstance();

            // Each resolve yields a new logger; StateMachines asks for a Func<string,
            // IStateMachineLogger>, which Autofac builds from this registration, so every call of
            // it gives a fresh logger.
            builder.RegisterType<StateMachineLogger>().As<IStateMachineLogger>().InstancePerDependency();
            // Per-dependency: each consumer gets its own repository, and one held by a singleton
            // lives as long as that singleton.
            builder.RegisterType<CallRepository>().As<ICallRepository>().InstancePerDependency();
            builder.RegisterType<SkypeCall>().As<ISkypeCall>().InstancePerDependency();
            builder.RegisterType<LayoutStateMachine.MenuBuilder.Menu>().As<IMenu>().InstancePerDependency();
            builder.RegisterType<ActionCollection>().As<IActionCollection>().InstancePerDependency();

            // Both interfaces reach one instance, so inspection sees whatever the manager records.
            builder.RegisterType<InactiveCallManager.InactiveCallManager>().As<IInactiveCallManager>().As<IInactiveCallInspector>().SingleInstance();
            builder.RegisterType<UIActionableContact>().As<IUIActionableContact>().InstancePerDependency();

            // ExternallyOwned: the container never disposes these, so the code that resolves one
            // decides when to release it.
            builder.RegisterType<RecentGroups>().As<IRecentGroups>().InstancePerDependency().ExternallyOwned();  

            builder.RegisterType<SkypeGroups>().As<ISkypeGroups>().InstancePerDependency().ExternallyOwned();

            builder.RegisterType<DetailedContact>().As<IDetailedContact>().InstancePerDependency();

            // Search and group lookups share one SearchService instance and any state it keeps.
            builder.RegisterType<SearchService>().As<ISearchService>().As<IGroupService>().SingleInstance();

            builder.RegisterType<SearchResultsProvider>().As<ISearchResultsProvider>().InstancePerDependency();

            builder.RegisterType<HandleUnHandled>().As<IHandleUnHandled>().SingleInstance();
            
            // Single instance, so the three state machines it builds in its constructor exist once
            // per container.
            builder.RegisterType<StateMachines>().As<IStateMachines>().SingleInstance();

            // Menu builders are registered only under their concrete types and as singletons, so
            // any state one keeps is shared by every menu it builds.
            builder.RegisterType<MenuBuilderConnected>().As<MenuBuilderConnected>().SingleInstance();
            builder.RegisterType<MenuBuilderHold>().As<MenuBuilderHold>().SingleInstance();
            builder.RegisterType<MenuBuilderParked>().As<MenuBuilderParked>().SingleInstance();
            builder.RegisterType<MenuBuilderNone>().As<MenuBuilderNone>().SingleInstance();
            builder.RegisterType<MenuBuilderOffering>().As<MenuBuilderOffering>().SingleInstance();
            builder.RegisterType<MenuBuilderRingback>().As<MenuBuilderRingback>().SingleInstance();
            builder.RegisterType<MenuBuilderTransferring>().As<MenuBuilderTransferring>().SingleInstance();
            builder.RegisterType<MenuBuilderSupervisedTransfer>().As<MenuBuilderSupervisedTransfer>().SingleInstance();
            builder.RegisterType<MenuBuilderSupervisedTransferSwapped>().As<MenuBuilderSupervisedTransferSwapped>().SingleInstance();
            builder.RegisterType<MenuBuilderStartingSupervisedTransfer>().As<MenuBuilderStartingSupervisedTransfer>().SingleInstance();

            builder.RegisterType<MenuBuilderFactory>().As<IMenuBuilderFactory>().SingleInstance();
            builder.RegisterType<StatisticsTracker>().As<IStatisticsTracker>().SingleInstance();
            builder.RegisterType<MenuBuilderHelper>().As<IMenuBuilderHelper>().SingleInstance();

            // Singleton, so the registry lookup in its constructor runs once per container; a
            // client installed afterwards is not seen until a new container is built.
            builder.RegisterType<ClientStarterService>().As<IClientStarterService>().SingleInstance();

            builder.RegisterType<ContactFactory>().As<IContactFactory>().InstancePerDependency();
            // Registered with no As clause, so these contact types resolve only by their concrete
            // class, each time as a new object.
            builder.RegisterType<UIDetailedContactCard>().InstancePerDependency();
            builder.RegisterType<UISkypeCallContact>().InstancePerDependency();
            builder.RegisterType<UISkypeSearchContact>().InstancePerDependency();
            builder.RegisterType<UISkypeSelfContact>().InstancePerDependency();
            builder.RegisterType<UIDetailedContact>().As<IUIDetailedContact>().InstancePerDependency();

            //SkypeClientState
            builder.RegisterType<SkypeClientStateParameters>().As<ISkypeClientStateParameters>().SingleInstance();
            // One shared parameters object and factory for the SkypeClient machine, while each
            // state class below is registered as itself and rebuilt on every resolve, so a fresh
            // resolve of a state starts from a new object.
            builder.RegisterType<SkypeClientStateFactory>().As<ISkypeClientStateFactory>().SingleInstance();
            builder.RegisterType<SkypeClientLoading>().As<SkypeClientLoading>().InstancePerDependency();
            builder.RegisterType<SkypeAssemblyLoadFailure>().As<SkypeAssemblyLoadFailure>().InstancePerDependency();
            builder.RegisterType<SkypeClientLoggedIn>().As<SkypeClientLoggedIn>().InstancePerDependency();
            builder.RegisterType<SkypeClientWaitForAuthorization>().As<SkypeClientWaitForAuthorization>().InstancePerDependency();
            builder.RegisterType<SkypeClientLoggedOut>().As<SkypeClientLoggedOut>().InstancePerDependency();
            builder.RegisterType<SkypeClientNotLoggedIn>().As<SkypeClientNotLoggedIn>().InstancePerDependency();
            builder.RegisterType<SkypeClientNotStarted>().As<SkypeClientNotStarted>().InstancePerDependency();
            builder.RegisterType<SkypeClientShutdown>().As<SkypeClientShutdown>().InstancePerDependency();
            builder.RegisterType<SkypeClientStartedStateUnknown>().As<SkypeClientStartedStateUnknown>().InstancePerDependency();
            builder.RegisterType<SkypeClientVersionNotSupported>().As<SkypeClientVersionNotSupported>().InstancePerDependency();

            //ActiveCallState
            builder.RegisterType<ActiveCallStateParameters>().As<IActiveCallStateParameters>().SingleInstance();
            // Same split for active calls: one parameters object and one factory, with every state
            // below created anew per resolve and reachable only by its exact type.
            builder.RegisterType<ActiveCallStateFactory>().As<IActiveCallStateFactory>().SingleInstance();
            builder.RegisterType<ActiveCallNoActiveCalls>().As<ActiveCallNoActiveCalls>().InstancePerDependency();
            builder.RegisterType<ActiveCallNoActiveCallsWithContact>().As<ActiveCallNoActiveCallsWithContact>().InstancePerDependency();
            builder.RegisterType<ActiveCallOffering>().As<ActiveCallOffering>().InstancePerDependency();
            builder.RegisterType<ActiveCallOfferingWithContact>().As<ActiveCallOfferingWithContact>().InstancePerDependency();
            builder.RegisterType<ActiveCallRingback>().As<ActiveCallRingback>().InstancePerDependency();
            builder.RegisterType<ActiveCallConnected>().As<ActiveCallConnected>().InstancePerDependency();
            builder.RegisterType<ActiveCallMultipleConnected>().As<ActiveCallMultipleConnected>().InstancePerDependency();
            builder.RegisterType<ActiveCallHeld>().As<ActiveCallHeld>().InstancePerDependency();
            builder.RegisterType<ActiveCallParked>().As<ActiveCallParked>().InstancePerDependency();
            builder.RegisterType<ActiveCallParkedFor>().As<ActiveCallParkedFor>().InstancePerDependency();
            builder.RegisterType<ActiveCallConnectedWithHeld>().As<ActiveCallConnectedWithHeld>().InstancePerDependency();
            builder.RegisterType<ActiveCallConnectedWithContact>().As<ActiveCallConnectedWithContact>().InstancePerDependency();
            builder.RegisterType<ActiveCallSupervisedTransferWaitForHoldPrimaryBeforeMakeCallOnConsultative>().As<ActiveCallSupervisedTransferWaitForHoldPrimaryBeforeMakeCallOnConsultative>().InstancePerDependency();
            builder.RegisterType<ActiveCallSupervisedTransferOnHoldPrimaryWaitForRingbackConsultative>().As<ActiveCallSupervisedTransferOnHoldPrimaryWaitForRingbackConsultative>().InstancePerDependency();
            builder.RegisterType<ActiveCallSupervisedTransferOnHoldPrimaryRingbackConsultative>().As<ActiveCallSupervisedTransferOnHoldPrimaryRingbackConsultative>().InstancePerDependency();
            builder.RegisterType<ActiveCallSupervisedTransferOnHoldPrimaryConnectedConsultative>().As<ActiveCallSupervisedTransferOnHoldPrimaryConnectedConsultative>().InstancePerDependency();
            builder.RegisterType<ActiveCallSupervisedTransferOnConnectedPrimaryHeldConsultative>().As<ActiveCallSupervisedTransferOnConnectedPrimaryHeldConsultative>().InstancePerDependency();
            builder.RegisterType<ActiveCallSupervisedTransferOnSwapHeld>().As<ActiveCallSupervisedTransferOnSwapHeld>().InstancePerDependency();

            //LayoutState
            builder.RegisterType<LayoutStateParameters>().As<ILayoutStateParameters>().SingleInstance();
            // The layout machine follows the same split of singleton parameters and factory with
            // per-resolve states.
            builder.RegisterType<LayoutStateFactory>().As<ILayoutStateFactory>().SingleInstance();
            builder.RegisterType<LayoutNoActiveCalls>().As<LayoutNoActiveCalls>().InstancePerDependency();
            builder.RegisterType<LayoutPrimaryCall>().As<LayoutPrimaryCall>().InstancePerDependency();
            builder.RegisterType<LayoutRelatedCall>().As<LayoutRelatedCall>().InstancePerDependency();
            builder.RegisterType<LayoutRelatedContact>().As<LayoutRelatedContact>().InstancePerDependency();
            builder.RegisterType<LayoutPrimaryWithRelatedCall>().As<LayoutPrimaryWithRelatedCall>().InstancePerDependency();
            builder.RegisterType<LayoutPrimaryWithRelatedContact>().As<LayoutPrimaryWithRelatedContact>().InstancePerDependency();

            //Event Brokers
            builder.RegisterType<ApplicationEventBroker>().As<IApplicationEventBroker>().As<IApplicationEventBrokerInternal>().SingleInstance();
            builder.RegisterType<HealthStateEventBroker>().As<IHealthStateEventBroker>().As<IHealthStateEventBrokerInternal>().SingleInstance();
            builder.RegisterType<ActiveRegionEventBroker>().As<IActiveRegionEventBroker>().As<IActiveRegionEventBrokerInternal>().SingleInstance();
            builder.RegisterType<ContactEventBroker>().As<IContactEventBroker>().As<IContactEventBrokerInternal>().SingleInstance();
            builder.RegisterType<WaitingRegionEventBroker>().As<IWaitingRegionEventBroker>().As< IWaitingRegionEventBrokerInternal>().SingleInstance();
            builder.RegisterType<HandledRegionEventBroker>().As<IHandledRegionEventBroker>().As<IHandledRegionEventBrokerInternal>().SingleInstance();
        }
    }
}
