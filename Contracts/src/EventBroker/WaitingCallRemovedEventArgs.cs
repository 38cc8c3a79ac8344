using System;
using Contracts.Call_Manager.Interfaces;

namespace Contracts.EventBroker
{
    /// <summary>
    /// The call that left the waiting region.
    /// </summary>
    public class WaitingCallRemovedEventArgs : EventArgs
    {
        public WaitingCallRemovedEventArgs(IUICall uiCall)
        {
            UICall = uiCall;
        }

        public IUICall UICall { get; }
    }
}
