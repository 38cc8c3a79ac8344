using System;
using Contracts.Call_Manager.Interfaces;
using Contracts.EventBroker.Enum;

namespace Contracts.EventBroker
{
    /// <summary>
    /// A call that entered the handled region, with the contact it was transferred or parked for
    /// (which may be null). CallAction runs on selection and DefaultAction on a double click.
    /// </summary>
    public class HandledCallAddedEventArgs : EventArgs
    {
        public HandledCallAddedEventArgs(IUICall uiCall, IUIContact destinationContact, HandledCallType callType,
            Action callAction, Action defaultAction)
        {
            UICall = uiCall;
            DestinationContact = destinationContact;
            CallType = callType;
            CallAction = callAction;
            DefaultAction = defaultAction;
        }

        public IUICall UICall { get; }
        public IUIContact DestinationContact { get; }
        public HandledCallType CallType { get; }
        public Action CallAction { get; }
        public Action DefaultAction { get; }
    }
}
