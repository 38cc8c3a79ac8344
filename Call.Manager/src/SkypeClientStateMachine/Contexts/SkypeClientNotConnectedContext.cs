/*
 * Empty context passed between the states used before any user is logged in.
 */
using Call.Manager.State_Machine;

namespace Call.Manager.SkypeClientStateMachine.Contexts
{
    internal class SkypeClientNotConnectedContext : IStateContextBase
    {
    }
}
