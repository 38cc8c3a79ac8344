using System;
using Contracts.Call_Manager.Interfaces;

namespace Contracts.EventBroker
{
    /// <summary>
    /// The call that left the handled region.
    /// </summary>
    public class HandledCallRemovedEventArgs : EventArgs
    {
        public HandledCallRemovedEventArgs(IUICall uiCall)
        {
            UICall = uiCall;
        }

        public IUICall UICall { get; }
    }
}
