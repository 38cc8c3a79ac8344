/*
 * Gathers the contact search results and group contacts view models for the contact region. It
 * mirrors the broker's stream of which contact list is displayed as a read-only property. It also
 * re-raises the focus manager's search-focus request as its own event, with itself as sender.
 */
using System;
using Contracts.EventBroker;
using Contracts.ViewModel.ActiveRegion;
using Reactive.Bindings;
using Utilities;

namespace ViewModels.MainWindow.ActiveRegion.ContactRegion
{
    public class ContactRegionViewModel : IContactRegionViewModel
    {
        public event EventHandler RequestSearchFocus;

        public IContactSearchResultsViewModel ContactSearchResultsViewModel { get; }
        public IGroupContactsViewModel GroupContactsViewModel { get; }

        public ReadOnlyReactiveProperty<Contracts.EventBroker.Enum.DisplayedContactList> DisplayedContactList { get; }
        
        public ContactRegionViewModel(IContactSearchResultsViewModel searchResultsViewModel, IGroupContactsViewModel groupContactsViewModel, IFocusManager focusManager, IContactEventBroker contactEventBroker)
        {
            // Until the broker's stream emits for the first time, the property holds the enum's
            // default value.
            DisplayedContactList = contactEventBroker.DisplayedContactListChanged.ToReadOnlyReactiveProperty();
            ContactSearchResultsViewModel = searchResultsViewModel;
            this.GroupContactsViewModel = groupContactsViewModel;
            // The lambda captures this, so the focus manager keeps this view model reachable while
            // it holds the handler.
            focusManager.RequestSearchFocus += (s, e) => RequestSearchFocus.Raise(this);
        }
    }
}
