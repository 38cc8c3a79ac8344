using System;
using Contracts.Call_Manager.Interfaces;
using Contracts.EventBroker.Enum;

namespace Contracts.EventBroker
{
    /// <summary>
    /// A call shown next to the primary call, and why. CallAction runs on selection and
    /// DefaultAction on a double click.
    /// </summary>
    public class SecondaryCallAddedEventArgs : EventArgs
    {
        public SecondaryCallAddedEventArgs(IUICall uiCall, SecondaryCallType type, Action callAction, Action defaultAction)
        {
            UICall = uiCall;
            Type = type;
            CallAction = callAction;
            DefaultAction = defaultAction;
        }

        public IUICall UICall { get; }
        public SecondaryCallType Type { get; }
        public Action CallAction { get; }
        public Action DefaultAction { get; }
    }
}
