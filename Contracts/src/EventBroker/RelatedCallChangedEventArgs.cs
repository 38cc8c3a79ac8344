using System;
using Contracts.Call_Manager.Interfaces;

namespace Contracts.EventBroker
{
    /// <summary>
    /// The call that is now shown as the related call.
    /// </summary>
    public class RelatedCallChangedEventArgs : EventArgs
    {
        public RelatedCallChangedEventArgs(IUICall uiCall)
        {
            UICall = uiCall;
        }

        public IUICall UICall { get; }
    }
}
