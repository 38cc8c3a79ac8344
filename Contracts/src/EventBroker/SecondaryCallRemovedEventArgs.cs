using System;
using Contracts.Call_Manager.Interfaces;

namespace Contracts.EventBroker
{
    /// <summary>
    /// The call that left the secondary calls.
    /// </summary>
    public class SecondaryCallRemovedEventArgs : EventArgs
    {
        public SecondaryCallRemovedEventArgs(IUICall uiCall)
        {
            UICall = uiCall;
        }

        public IUICall UICall { get; }
    }
}
