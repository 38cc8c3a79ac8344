using System;
using Contracts.Call_Manager.Interfaces;

namespace Contracts.EventBroker
{
    /// <summary>
    /// A call that entered the waiting region. CallAction runs on selection and DefaultAction on a
    /// double click.
    /// </summary>
    public class WaitingCallAddedEventArgs : EventArgs
    {
        public WaitingCallAddedEventArgs(IUICall uiCall, Action callAction, Action defaultAction)
        {
            UICall = uiCall;
            CallAction = callAction;
            DefaultAction = defaultAction;
        }

        public IUICall UICall { get; }
        public Action CallAction { get; }
        public Action DefaultAction { get; }
    }
}
