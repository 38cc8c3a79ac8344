/*
 * Backs the dialog where the user picks a presence and edits a presence note. Values for the
 * logged-in user flow from the broker's SelfChanged stream into reactive properties. The presence
 * items and the note callback arrive through RequestChangePresenceInteraction. Choosing an item
 * runs its own action, and editing the note calls the stored callback. Every availability change
 * clears the list's current item, and a ClearUI signal or a closing attempt raises
 * RequestCloseEvent.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using System.Windows.Data;
using Contracts.EventBroker;
using Contracts.Skype_Connector.Enums;
using Contracts.ViewModel.Dialogs;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using Utilities;
using Utilities.Windows;
using ViewModels.Preference;

namespace ViewModels.Dialogs
{
    public class AvailabilityDialogViewModel: ViewModelBase, IDialogBoxViewModel
    {
        /// <summary>
        /// Default collection view over PresenceItems; moving its position to -1 leaves no item
        /// current.
        /// </summary>
        private readonly ListCollectionView m_view;
        public ObservableBag<PresenceItem> PresenceItems { get; } = new ObservableBag<PresenceItem>();
        private Action<string> m_presenceNoteAction;
        public event EventHandler RequestCloseEvent;

        public AvailabilityDialogViewModel(IApplicationEventBroker applicationEventBroker)
        {
            var selfChanged = applicationEventBroker.SelfChanged;
            // Connect starts the shared SelfChanged source that the pipelines below read from.
            selfChanged.Connect();

            // Availability is the user's Line2 text, delivered on the UI dispatcher; each new
            // value first clears the view's current item.
            Availability = selfChanged.Select(x => x.LoggedInUser.Line2).ObserveOnUIDispatcher()
                .Do(OnAvailabilityChanged).ToReadOnlyReactiveProperty();

            // PresenceNote starts from Line3 but stays writable, so user edits and incoming
            // updates land in the same property.
            PresenceNote = selfChanged.Select(x => x.LoggedInUser.Line3).ToReactiveProperty();
            AvailabilityType = selfChanged.Select(x => PresenceItem.CreateAvailabilityType(x.LoggedInUser.Availability))
                .ToReadOnlyReactiveProperty();

            // ReSharper disable once UnusedVariable
            var availabilityTypeSubs = selfChanged.Select(x => x.LoggedInUser.Availability).ObserveOnUIDispatcher()
                .Do(AvailabilityTypeChanged).ToReadOnlyReactiveProperty(SkypeContactAvailability.Invalid);

            // Any change of PresenceNote, whether typed or pushed from SelfChanged, is forwarded
            // to the stored note callback.
            PresenceNote.PropertyChanged += OnPresenceNoteChanged;

            // DistinctUntilChanged drops an interaction equal to the previous one, so the list is
            // rebuilt and the callback replaced only when a different interaction arrives.
            applicationEventBroker.RequestChangePresenceInteraction
                .DistinctUntilChanged()
                .ObserveOnUIDispatcher()
                .Subscribe(x =>
                {
                    SetPresenceItems(x.PresenceItems);
                    SetPresenceNoteAction(x.ChangePresenceNoteAction);
                });

            applicationEventBroker.ClearUI.ObserveOnUIDispatcher().Subscribe(x =>
            {
                RequestCloseEvent.Raise(this);
            });

            m_view = (ListCollectionView) CollectionViewSource.GetDefaultView(PresenceItems);
        }

        private void AvailabilityTypeChanged(SkypeContactAvailability skypeContactAvailability)
        {
            m_view.MoveCurrentToPosition(-1);
        }

        private void OnAvailabilityChanged(string s)
        {
            m_view.MoveCurrentToPosition(-1);
        }

        public ReadOnlyReactiveProperty<IAvailabilityType> AvailabilityType { get; }

        private void OnPresenceNoteChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Does nothing until SetPresenceNoteAction has supplied a callback.
            m_presenceNoteAction?.Invoke(PresenceNote.Value);
        }

        public ReactiveProperty<string> PresenceNote { get; set; }
        public ReadOnlyReactiveProperty<string> Availability { get; set; }

        /// <summary>
        /// Replaces the whole list; clearing first keeps items from an earlier interaction from
        /// lingering.
        /// </summary>
        public void SetPresenceItems(IEnumerable<PresenceItem> presenceItems)
        {
            PresenceItems.Clear();
            PresenceItems.AddRange(presenceItems);
        }

        public void SetPresenceNoteAction(Action<string> presenceNoteAction)
        {
            m_presenceNoteAction = presenceNoteAction;
        }

        /// <summary>
        /// Write-only: a bound selection runs that item's change action, and a null item or null
        /// action is ignored.
        /// </summary>
        public PresenceItem SelectedPresenceItem
        {
            set { value?.ChangePresenceAction?.Invoke(); }
        }

        /// <summary>
        /// Closing is never refused, and the close request is also raised to RequestCloseEvent
        /// listeners.
        /// </summary>
        public void OnClosing(out bool canClose)
        {
            canClose = true;
            RequestCloseEvent.Raise(this);
        }
    }
}
