/*
 * Exposes the three class state machines, for the Skype client, the active call and the layout,
 * from one object.
 */
namespace Call.Manager
{
    using ActiveCallStateMachine;

    using InactiveCallManager;

    using LayoutStateMachine;
    using LayoutStateMachine.MenuBuilder;

    using Search;

    using SkypeClientStateMachine;

    using State_Machine;

    using Statistics;

    internal interface IStateMachines
    {
        IClassStateMachine<ISkypeClientState> SkypeClientClassStateMachine { get; }

        IClassStateMachine<IActiveCallState> ActiveCallClassStateMachine { get; }
        
        IClassStateMachine<ILayoutState> LayoutClassStateMachine { get; }
    }
}
