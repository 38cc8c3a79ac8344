/*
 * Declares the raising side of the contact notifications, pairing each event by name with a Raise
 * method. The detailed-contact methods take an IUIDetailedContact, and the list method takes the
 * enum value. The group methods take the same argument object that their events carry.
 */
using System;
using Contracts.Call_Manager.Interfaces;
using Contracts.EventBroker.Enum;

namespace Contracts.EventBroker
{
    public interface IContactEventBrokerInternal
    {
        event EventHandler<DetailedContactClearedEventArgs> DetailedContactClearedInternal;
        /// <summary>
        /// Clearing and changing both take the IUIDetailedContact concerned, not event arguments.
        /// </summary>
        void RaiseDetailedContactCleared(IUIDetailedContact contact);

        event EventHandler<DetailedContactChangedEventArgs> DetailedContactChangedInternal;
        void RaiseDetailedContactChanged(IUIDetailedContact contact);

        event EventHandler<DisplayedContactListChangedEventArgs> DisplayedContactListChangedInternal;
        void RaiseDisplayedContactListChanged(DisplayedContactList displayedContactList);

        event EventHandler<ContactGroupAddedArg> ContactGroupAddedInternal;
        /// <summary>
        /// ContactGroupAddedArg is also the type returned by
        /// ISkypeClientConnector.FindSkypeContactGroupToShow, so that result can be passed straight
        /// in.
        /// </summary>
        void RaiseContactGroupAdded(ContactGroupAddedArg contactGroupToAdd);

        event EventHandler<ContactGroupRemovedArg> ContactGroupRemovedInternal;
        void RaiseContactGroupRemoved(ContactGroupRemovedArg contactGroupToRemove);

        event EventHandler<CurrentContactGroupChangedArg> CurrentContactGroupChangedInternal;
        void RaiseCurrentContactGroupChanged(CurrentContactGroupChangedArg contactGroupToDisplay);

        event EventHandler<EventArgs> ClearSearchInternal;
        void RaiseClearSearch();

    }
}
