using System;
using Contracts.Call_Manager.Interfaces;

namespace Contracts.EventBroker
{
    /// <summary>
    /// The call that is now the primary call.
    /// </summary>
    public class PrimaryCallChangedEventArgs : EventArgs
    {
        public PrimaryCallChangedEventArgs(IUICall uiCall)
        {
            UICall = uiCall;
        }

        public IUICall UICall { get; }
    }
}
