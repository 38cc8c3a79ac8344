using Call.Manager.Call_Repository;
using Call.Manager.State_Machine;

namespace Call.Manager.SkypeClientStateMachine.Contexts
{
    /// <summary>
    /// Context for the logged-in state; holds the call repository created when authorisation
    /// succeeds, one per login.
    /// </summary>
    internal class SkypeClientLoggedInContext : IStateContextBase
    {
        /// <summary>
        /// This is interface to the call repository, the repositories are quite specialised. They managed a set of
        /// calls and look after the detail very closely. They also return objects that are specific to the repository
        /// </summary>
        public ICallRepository CallRepository { get; }

        public SkypeClientLoggedInContext(ICallRepository callRepository)
        {
            CallRepository = callRepository;
        }
    }
}
