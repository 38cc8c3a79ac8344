/*
 * Keeps a detailed-contact panel in sync with the contact event broker. Each
 * DetailedContactChanged event is moved onto the UI dispatcher and projected into bindable
 * properties (notes, availability, display lines, company, default address and photo). The event's
 * endpoint list rebuilds the Addresses bag through the injected factory. Choosing an endpoint in
 * SelectedEndpoint runs that endpoint's own selection command.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reactive.Linq;
using System.Windows.Media.Imaging;
using Contracts.Call_Manager.Interfaces;
using Contracts.EventBroker;
using Contracts.ViewModel.ActiveRegion;
using Localisation.Globalisation;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using Utilities;
using Utilities.Windows;

namespace ViewModels.MainWindow.ActiveRegion.ActivePanel
{
	public class DetailedContactViewModel : Utilities.Observable, IDetailedContactViewModel
	{
		private IDisposable m_endpointsSubscription;

		public ObservableBag<IContactEndpointViewModel> Addresses { get; } =
			new ObservableBag<IContactEndpointViewModel>();

		/// <summary>
		/// The factory turns each raw endpoint into the view model shown in Addresses; it is called
		/// once per endpoint on every endpoint update.
		/// </summary>
		public DetailedContactViewModel(IContactViewModel contactViewModel,
			IContactEventBroker contactEvents,
			IResourceLookup resourceLookup,
			Func<IUIActionableEndpoint, IContactEndpointViewModel> endpointFactory)
		{
			m_resourceLookup = resourceLookup;
			m_endpointFactory = endpointFactory;

			ContactViewModel = contactViewModel;

			// Every property below subscribes to this chain separately, so the dispatcher hop and
			// the projection run once per property for each event.
			var detailedContactObservable = 
				contactEvents.DetailedContactChanged.ObserveOnUIDispatcher()
				.Select(c => c.Contact);

			Note1 = detailedContactObservable.Select(c => c.Note1).ToReadOnlyReactiveProperty();
			Note2 = detailedContactObservable.Select(c => c.Note2).ToReadOnlyReactiveProperty();
			Note3 = detailedContactObservable.Select(c => c.Note3).ToReadOnlyReactiveProperty();

			// The event payload holds a detailed contact whose inner Contact carries the
			// displayable fields; the notes above come from the outer object.
			var detailedContactObservableToIUIContact = detailedContactObservable
				.Select(c => c.Contact);

			Availability = detailedContactObservableToIUIContact
				.Select(c => c.Availability).ToReadOnlyReactiveProperty();

			Line1 = detailedContactObservableToIUIContact.Select(c => c.Line1).ToReadOnlyReactiveProperty();
			// Line2 and Line3 are writable ReactiveProperties, so the view can overwrite them
			// until the next event replaces the value.
			Line2 = detailedContactObservableToIUIContact.Select(c => m_resourceLookup.Lookup(c.Line2, c.Line2)).ToReactiveProperty();
			Line3 = detailedContactObservableToIUIContact.Select(c => c.Line3).ToReactiveProperty();

			Company = detailedContactObservableToIUIContact.Select(c => c.Company).ToReadOnlyReactiveProperty();
			
			DefaultAddress = detailedContactObservableToIUIContact.Select(c => c.DefaultAddress).ToReactiveProperty();
			// Because DefaultAddress is writable, this flag also follows edits made through the
			// view: clearing the address to "" or spaces turns it false.
			HasDefaultAddress = DefaultAddress.Select(a => string.IsNullOrWhiteSpace(a) == false).ToReadOnlyReactiveProperty();


			// CreateImage reads Image.Value to reuse the current bitmap, so the photo is only
			// decoded again when the contact id changes or no bitmap is held yet.
			Image = detailedContactObservableToIUIContact.Select(CreateImage).ToReadOnlyReactiveProperty();

			// The endpoint subscription is kept in a field rather than exposed as a property,
			// because no bindable value is produced from it.
			m_endpointsSubscription = detailedContactObservable.Select(c => c.EndPoints).Subscribe(OnEndpointsChanged);
		}

		public ReadOnlyReactiveProperty<Contracts.Skype_Connector.Enums.SkypeContactAvailability> Availability { get; }

		public ReadOnlyReactiveProperty<string> Company { get; }

		public IContactViewModel ContactViewModel { get; }

		public ReactiveProperty<string> DefaultAddress { get; }

		public ReadOnlyReactiveProperty<bool> HasDefaultAddress { get; }

		public ReadOnlyReactiveProperty<System.Windows.Media.ImageSource> Image { get; }

		public ReadOnlyReactiveProperty<string> Line1 { get; }

		public ReactiveProperty<string> Line2 { get; }
		public ReactiveProperty<string> Line3 { get; }

		public ReadOnlyReactiveProperty<string> Note1 { get; }

		public ReadOnlyReactiveProperty<string> Note2 { get; }

		public ReadOnlyReactiveProperty<string> Note3 { get; }

		public IContactEndpointViewModel SelectedEndpoint
		{
			get
			{
				return m_selectedEndpoint;
			}
			// Assigning an endpoint executes its selection command with the endpoint's address,
			// but only when CanExecute(null) allows it; assigning null just clears the selection.
			set
			{
				m_selectedEndpoint = value;
				var endpointViewModel = m_selectedEndpoint;
				var command = endpointViewModel?.EndpointSelectionCommand;
				if (command != null && command.CanExecute(null))
				{
					command.Execute(endpointViewModel?.Address);
				}
			}
		}

		private string m_id = string.Empty;
		private IContactEndpointViewModel m_selectedEndpoint;
		private readonly IResourceLookup m_resourceLookup;
		private readonly Func<IUIActionableEndpoint, IContactEndpointViewModel> m_endpointFactory;

		/// <summary>
		/// Example: two events for contact "A" in a row: the first decodes the photo; the second
		/// finds the same id and a non-null bitmap and returns it without touching Photo. A
		/// missing, empty or unreadable photo yields null, and the next event tries again.
		/// </summary>
		private System.Windows.Media.ImageSource CreateImage(IUIContact contact)
		{
			var idChanged = string.Equals(contact.Id, m_id) == false;
			if (idChanged)
			{
				m_id = contact.Id;
			}
			if (idChanged == false
			    && Image.Value != null)
			{
				return Image.Value;
			}

			var stream = contact.Photo;

			if (stream == null)
			{
				return null;
			}

			byte[] bytes;

			// The photo is first copied fully into memory, so a copy failure or an empty stream is
			// caught here before any decoding starts.
			using (var temp = new MemoryStream())
			{
				try
				{
					stream.CopyTo(temp);
					bytes = temp.ToArray();
					if (bytes.Length == 0)
					{
						return null;
					}
				}
				catch
				{
					//ReSharper disable once CatchAllClause
					return null;
				}
			}

			try
			{
				BitmapImage bitmap;
				using (var mem = new MemoryStream(bytes))
				{
					mem.Position = 0;
					bitmap = new BitmapImage();
					bitmap.BeginInit();
					bitmap.StreamSource = mem;
					// OnLoad makes the bitmap read all bytes during EndInit, so disposing the
					// MemoryStream at the end of the using block does not break the image. Freeze
					// makes it immutable and usable across threads.
					bitmap.CacheOption = BitmapCacheOption.OnLoad;
					bitmap.EndInit();
					bitmap.Freeze();
				}

				return bitmap;

			}
			catch
			{
				//ReSharper disable once CatchAllClause
			}
			return null;

		}

		private void OnEndpointsChanged(IEnumerable<IUIActionableEndpoint> contactEndpoints)
		{
			// The bag is cleared first and the new view models are then added in a single
			// AddRange, so the list is rebuilt from scratch on each update.
			Addresses.Clear();

			var endpointViewModels = new List<IContactEndpointViewModel>();
			foreach (var contactEndpoint in contactEndpoints)
			{
				endpointViewModels.Add(m_endpointFactory(contactEndpoint));
			}

			Addresses.AddRange(endpointViewModels);
		}
	}
}
