using System;
using Contracts.Call_Manager.Interfaces;

namespace Contracts.EventBroker
{
    /// <summary>
    /// The call that stopped being the related call.
    /// </summary>
    public class RelatedCallClearedEventArgs : EventArgs
    {
        public RelatedCallClearedEventArgs(IUICall uiCall)
        {
            UICall = uiCall;
        }

        public IUICall UICall { get; }
    }
}
