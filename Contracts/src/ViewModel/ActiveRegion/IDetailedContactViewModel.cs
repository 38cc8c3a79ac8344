/*
 * Describes the contact shown in detail as reactive properties the view binds to, with the
 * selected endpoint as a plain settable property.
 */
using System.Windows.Media;
using Contracts.Skype_Connector.Enums;
using Reactive.Bindings;

namespace Contracts.ViewModel.ActiveRegion
{
    /// <summary>
    /// The contact shown in detail. Setting SelectedEndpoint runs that endpoint's selection
    /// command.
    /// </summary>
    public interface IDetailedContactViewModel
    {
        IContactViewModel ContactViewModel { get; }
        ReadOnlyReactiveProperty<SkypeContactAvailability> Availability { get; }
        ReadOnlyReactiveProperty<ImageSource> Image { get; }
        ReadOnlyReactiveProperty<string> Line1 { get; }
        /// <summary>
        /// Line2, Line3 and DefaultAddress are writable ReactiveProperty values, unlike the
        /// read-only Line1, Company and notes, so a consumer can set them directly.
        /// </summary>
        ReactiveProperty<string> Line2 { get; }
        ReactiveProperty<string> Line3 { get; }
        ReadOnlyReactiveProperty<string> Company { get; }
        ReactiveProperty<string> DefaultAddress { get; }
        /// <summary>
        /// The interface offers no setter for HasDefaultAddress, so setting DefaultAddress is the
        /// only way a consumer can affect it.
        /// </summary>
        ReadOnlyReactiveProperty<bool> HasDefaultAddress { get; }
        ReadOnlyReactiveProperty<string> Note1 { get; }
        ReadOnlyReactiveProperty<string> Note2 { get; }
        ReadOnlyReactiveProperty<string> Note3 { get; }
        IContactEndpointViewModel SelectedEndpoint { get; set; }
    }
}
