using System;
using Contracts.Call_Manager.Interfaces;

namespace Contracts.EventBroker
{
    /// <summary>
    /// The call that stopped being the primary call.
    /// </summary>
    public class PrimaryCallClearedEventArgs : EventArgs
    {
        public PrimaryCallClearedEventArgs(IUICall uiCall)
        {
            UICall = uiCall;
        }

        public IUICall UICall { get; }
    }
}
