using System;
using Contracts.Call_Manager.Interfaces;

namespace Contracts.EventBroker
{
    /// <summary>
    /// The detailed contact that was put in the active region.
    /// </summary>
    public class DetailedContactChangedEventArgs : EventArgs
    {
        public DetailedContactChangedEventArgs(IUIDetailedContact contact)
        {
            Contact = contact;
        }

        public IUIDetailedContact Contact { get; }
    }
}
