using System;
using Contracts.Call_Manager.Interfaces;

namespace Contracts.EventBroker
{
    /// <summary>
    /// A waiting call whose details changed; subscribers read the new state from the call.
    /// </summary>
    public class WaitingCallChangedEventArgs : EventArgs
    {
        public WaitingCallChangedEventArgs(IUICall uiCall)
        {
            UICall = uiCall;
        }

        public IUICall UICall { get; }
    }
}
