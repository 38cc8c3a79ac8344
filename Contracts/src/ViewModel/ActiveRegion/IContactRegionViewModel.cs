using System;
using Contracts.EventBroker.Enum;
using Reactive.Bindings;

namespace Contracts.ViewModel.ActiveRegion
{
    /// <summary>
    /// The contact region: search results or group contacts, as DisplayedContactList says.
    /// RequestSearchFocus asks the view to focus the search box.
    /// </summary>
    public interface IContactRegionViewModel
    {
        event EventHandler RequestSearchFocus;
        IContactSearchResultsViewModel ContactSearchResultsViewModel { get; }
        IGroupContactsViewModel GroupContactsViewModel { get; }
        ReadOnlyReactiveProperty<DisplayedContactList> DisplayedContactList { get; }
    }
}
