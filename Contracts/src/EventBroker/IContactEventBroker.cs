/*
 * Declares the contact observables: a detailed contact cleared or changed, which contact list is
 * shown, contact groups added, removed or made current, and requests to clear the search.
 */
using System;
using System.Reactive.Subjects;
using Contracts.Call_Manager.Interfaces;
using Contracts.EventBroker.Enum;

namespace Contracts.EventBroker
{
    public interface IContactEventBroker
    {
        IObservable<DetailedContactClearedEventArgs> DetailedContactCleared { get; }
        IObservable<DetailedContactChangedEventArgs> DetailedContactChanged { get; }
        /// <summary>
        /// Emits the bare DisplayedContactList value, whereas the matching internal event carries
        /// DisplayedContactListChangedEventArgs.
        /// </summary>
        IObservable<DisplayedContactList> DisplayedContactListChanged { get; }
        IObservable<ContactGroupAddedArg> ContactGroupAdded { get; }
        IObservable<ContactGroupRemovedArg> ContactGroupRemoved { get; }
        IObservable<CurrentContactGroupChangedArg> CurrentContactGroupChanged { get; }
        IObservable<EventArgs> ClearSearch { get; }

    }
}
