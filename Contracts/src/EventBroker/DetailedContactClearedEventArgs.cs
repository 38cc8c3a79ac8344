using System;
using Contracts.Call_Manager.Interfaces;

namespace Contracts.EventBroker
{
    /// <summary>
    /// The detailed contact that was removed from the active region.
    /// </summary>
    public class DetailedContactClearedEventArgs : EventArgs
    {
        public DetailedContactClearedEventArgs(IUIDetailedContact contact)
        {
            Contact = contact;
        }

        public IUIDetailedContact Contact { get; }
    }
}
