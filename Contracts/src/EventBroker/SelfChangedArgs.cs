using System;
using Contracts.Call_Manager.Interfaces;

namespace Contracts.EventBroker
{
    /// <summary>
    /// The signed-in user, sent again whenever the user's own details change.
    /// </summary>
    public class SelfChangedArgs : EventArgs
    {
        public SelfChangedArgs(IUIContact loggedInUser)
        {
            LoggedInUser = loggedInUser;
        }

        public IUIContact LoggedInUser { get; }
    }
}
