/*
 * Turns contact-related notifications into Rx observables. A producer calls a Raise method, which
 * writes a trace line through the logger and then fires the matching Internal event. Each public
 * observable property wraps that event with Observable.FromEventPattern, so each subscriber's
 * handler is attached when it subscribes and detached when its subscription is disposed. Observers
 * only see raises that happen while they are subscribed, and nothing is buffered or replayed. Some
 * streams rebuild the event args or unwrap them to their payload before emitting; others pass the
 * delivered args object straight through.
 */
using System;
using System.Reactive.Linq;
using Contracts;
using Contracts.EventBroker;
using Contracts.EventBroker.Enum;
using Utilities;
using Contracts.Call_Manager.Interfaces;

namespace Call.Manager.EventBroker
{
    /// <summary>
    /// One instance implements both the subscriber-facing and the producer-facing interface, so the
    /// Internal event fields are the only link between the code that raises and the code that
    /// observes.
    /// </summary>
    class ContactEventBroker : IContactEventBroker, IContactEventBrokerInternal
    {
        private readonly ILogger m_logger;

        public ContactEventBroker(ILogger logger)
        {
            m_logger = logger;
        }

        #region IContactEventBroker implementation
        public IObservable<DetailedContactClearedEventArgs> DetailedContactCleared
        {
            get
            {
                // Each read of this property builds a new observable, and each Subscribe on it
                // adds one handler to DetailedContactClearedInternal, so two subscriptions mean
                // two handlers and two deliveries per raise. The Select emits a new
                // DetailedContactClearedEventArgs built from the delivered args' Contact rather
                // than the delivered object itself.
                return Observable.FromEventPattern<DetailedContactClearedEventArgs>(
                    h => DetailedContactClearedInternal +=
                       h, h => DetailedContactClearedInternal -= h).Select(x => new DetailedContactClearedEventArgs(x.EventArgs.Contact));
            }
        }
        #endregion // IContactEventBroker

        #region IContactEventBrokerInternal implementation
        public event EventHandler<DetailedContactClearedEventArgs> DetailedContactClearedInternal;

        public void RaiseDetailedContactCleared(IUIDetailedContact contact)
        {
            // The trace is written before raising, so it appears in the log even if a handler
            // throws. Formatting a null contact through the format argument does not throw here.
            m_logger.Trace("RaiseDetailedContactCleared - <{0}>",contact);
            DetailedContactClearedInternal.Raise(this, new DetailedContactClearedEventArgs(contact));
        }
        #endregion // IContactEventBrokerInternal
        
        #region IContactEventBroker implementation
        public IObservable<DetailedContactChangedEventArgs> DetailedContactChanged
        {
            get
            {
                // This is the same wrapping as DetailedContactCleared: observers get a fresh
                // DetailedContactChangedEventArgs copied from the delivered args' Contact.
                return Observable.FromEventPattern<DetailedContactChangedEventArgs>(
                h => DetailedContactChangedInternal +=
                   h, h => DetailedContactChangedInternal -= h).Select(x => new DetailedContactChangedEventArgs(x.EventArgs.Contact));
            }
        }
        #endregion // IContactEventBroker

        #region IContactEventBrokerInternal implementation
        public event EventHandler<DetailedContactChangedEventArgs> DetailedContactChangedInternal;

        public void RaiseDetailedContactChanged(IUIDetailedContact contact)
        {
            m_logger.Trace("RaiseDetailedContactChanged - <{0}>", contact);
            DetailedContactChangedInternal.Raise(this, new DetailedContactChangedEventArgs(contact));
        }
        #endregion // IContactEventBrokerInternal

        #region IContactEventBroker implementation
        public IObservable<DisplayedContactList> DisplayedContactListChanged
        {
            get
            {
                // Unlike the contact streams, this one drops the args wrapper and emits the
                // DisplayedContactList payload itself. Observers therefore never see
                // DisplayedContactListChangedEventArgs.
                return Observable.FromEventPattern<DisplayedContactListChangedEventArgs>(
                    h => DisplayedContactListChangedInternal +=
                       h, h => DisplayedContactListChangedInternal -= h).Select(x => x.EventArgs.DisplayedContactList );
            }
        }
        #endregion // IContactEventBroker
        #region IContactEventBrokerInternal implementation
        public event EventHandler<DisplayedContactListChangedEventArgs> DisplayedContactListChangedInternal;

        public void RaiseDisplayedContactListChanged(DisplayedContactList displayedContactList)
        {
            m_logger.Trace(string.Format("RaiseDisplayedContactListChanged - <{0}>",displayedContactList));
            DisplayedContactListChangedInternal.Raise(this, new DisplayedContactListChangedEventArgs(displayedContactList));
        }
        #endregion // IContactEventBrokerInternal


        #region IContactEventBroker implementation
        public IObservable<ContactGroupAddedArg> ContactGroupAdded
        {
            get
            {
                // The group streams pass the args delivered to the Internal event through without
                // copying, so observers can reach every member of ContactGroupAddedArg, not just
                // selected fields.
                return Observable.FromEventPattern<ContactGroupAddedArg>(
                    h => ContactGroupAddedInternal +=
                       h, h => ContactGroupAddedInternal -= h).Select(x => x.EventArgs);
            }
        }
        #endregion // IContactEventBroker
        #region IContactEventBrokerInternal implementation
        public event EventHandler<ContactGroupAddedArg> ContactGroupAddedInternal;

        public void RaiseContactGroupAdded(ContactGroupAddedArg contactGroupToAdd)
        {
            // GroupId is read for the trace before raising, so a null contactGroupToAdd throws
            // here and no handler runs.
            m_logger.Trace(string.Format("RaiseContactGroupAdded - for GroupId:<{0}>", contactGroupToAdd.GroupId));
            ContactGroupAddedInternal.Raise(this, contactGroupToAdd);
        }
        #endregion // IContactEventBrokerInternal
        #region IContactEventBroker implementation

        public IObservable<ContactGroupRemovedArg> ContactGroupRemoved
        {
            get
            {
                return Observable.FromEventPattern<ContactGroupRemovedArg>(
                    h => ContactGroupRemovedInternal +=
                       h, h => ContactGroupRemovedInternal -= h).Select(x => x.EventArgs);
            }
        }
        #endregion // IContactEventBroker
        #region IContactEventBrokerInternal implementation
        public event EventHandler<ContactGroupRemovedArg> ContactGroupRemovedInternal;

        public void RaiseContactGroupRemoved(ContactGroupRemovedArg contactGroupToRemove)
        {
            // As in RaiseContactGroupAdded, a null argument fails on the GroupId read before the
            // event is fired.
            m_logger.Trace(string.Format("RaiseContactGroupRemoved - for GroupId:<{0}>", contactGroupToRemove.GroupId));
            ContactGroupRemovedInternal.Raise(this, contactGroupToRemove);
        }
        #endregion // IContactEventBrokerInternal
        #region IContactEventBroker implementation

        public IObservable<CurrentContactGroupChangedArg> CurrentContactGroupChanged
        {
            get
            {
                return Observable.FromEventPattern<CurrentContactGroupChangedArg>(
                    h => CurrentContactGroupChangedInternal +=
                       h, h => CurrentContactGroupChangedInternal -= h).Select(x => x.EventArgs);
            }
        }
        #endregion // IContactEventBroker
        #region IContactEventBrokerInternal implementation
        public event EventHandler<CurrentContactGroupChangedArg> CurrentContactGroupChangedInternal;

        public void RaiseCurrentContactGroupChanged(CurrentContactGroupChangedArg contactGroupToDisplay)
        {
            // The GroupId read happens before raising, so a null argument stops the raise
            // entirely.
            m_logger.Trace(string.Format("RaiseCurrentContactGroupChanged - for address <{0}>", contactGroupToDisplay.GroupId));
            CurrentContactGroupChangedInternal.Raise(this, contactGroupToDisplay);
        }
        #endregion // IContactEventBrokerInternal


        public event EventHandler<EventArgs> ClearSearchInternal;

        public void RaiseClearSearch()
        {
            m_logger.Trace("RaiseClearSearch");
            // A new empty EventArgs is raised, and ClearSearch emits that object. It carries no
            // data, so only the arrival of the notification matters to observers.
            ClearSearchInternal.Raise(this, new EventArgs());
        }

        public IObservable<EventArgs> ClearSearch
        {
            get
            {
                // This follows the same subscribe and dispose pattern as the other streams, and
                // the EventArgs pass through unchanged.
                return Observable.FromEventPattern<EventArgs>(
                    h => ClearSearchInternal +=
                       h, h => ClearSearchInternal -= h).Select(x => x.EventArgs);
            }
        }
    }
}
