/*
 * Bundles the dependencies that layout states share into one object, so a state can be built from
 * a single parameter. Every property is assigned once in the constructor and has no setter.
 */
using Call.Manager.State_Machine;
using Contracts.Call_Manager.Interfaces;
using Contracts.EventBroker;

namespace Call.Manager.LayoutStateMachine
{
    internal class LayoutStateParameters : ILayoutStateParameters
    {
        public IClassStateMachine<ILayoutState> LayoutStateMachine { get; }
        public ILayoutStateFactory StateFactory { get; }
        public IApplicationEventBrokerInternal ApplicationEventBroker { get; }
        public IActiveRegionEventBrokerInternal ActiveRegionEventBroker { get; }
        public IContactEventBrokerInternal ContactEventBroker { get; }
        public IWaitingRegionEventBrokerInternal WaitingRegionEventBroker { get; }
        public IHandledRegionEventBrokerInternal HandledRegionEventBroker { get; }
        public ICallManagerInternal CallManager { get; }

        public IHandleUnHandled UnHandled { get; }
        public IContactFactory ContactFactory { get; }

        /// <summary>
        /// Parameters arrive in a different order from the property list. Each has a distinct type,
        /// so a positional mix-up cannot compile.
        /// </summary>
        public LayoutStateParameters(IStateMachines stateMachines, ILayoutStateFactory stateFactory, 
            IActiveRegionEventBrokerInternal activeRegionEventBroker, IContactEventBrokerInternal contactEventBroker, IWaitingRegionEventBrokerInternal waitingRegionEventBroker, 
            ICallManagerInternal callManager, IHandleUnHandled unHandled, IContactFactory contactFactory, IHandledRegionEventBrokerInternal handledRegionEventBroker,
            IApplicationEventBrokerInternal applicationEventBroker)
        {
            // This is the only value read from another object rather than stored as passed. It is
            // captured once, so a later change to the container's LayoutClassStateMachine does not
            // reach this property.
            LayoutStateMachine = stateMachines.LayoutClassStateMachine;
            StateFactory = stateFactory;
            ActiveRegionEventBroker = activeRegionEventBroker;
            WaitingRegionEventBroker = waitingRegionEventBroker;
            CallManager = callManager;
            UnHandled = unHandled;
            ContactFactory = contactFactory;
            HandledRegionEventBroker = handledRegionEventBroker;
            ApplicationEventBroker = applicationEventBroker;
            ContactEventBroker = contactEventBroker;
        }

    }

}
