using System;
using Contracts.EventBroker.Enum;

namespace Contracts.EventBroker
{
    /// <summary>
    /// The contact list that is now shown.
    /// </summary>
    public class DisplayedContactListChangedEventArgs : EventArgs
    {
        public DisplayedContactListChangedEventArgs(DisplayedContactList displayedContactList)
        {
            DisplayedContactList = displayedContactList;
        }

        public DisplayedContactList DisplayedContactList { get; }
    }
}
