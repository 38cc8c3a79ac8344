/*
 * Keeps the list of secondary calls shown in the active region, fed by the broker's added and
 * removed streams. Both streams are moved onto the UI dispatcher before they touch the list, and
 * the list's default WPF collection view is sorted with CallComparer.Default. An add for a call
 * that is already listed updates that view model in place; otherwise the factory builds a new one.
 * A removal drops the matching view model and then hands it to DisposeIfDisposable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;
using Contracts.EventBroker;
using Reactive.Bindings.Extensions;
using Utilities;
using Utilities.Windows;

namespace ViewModels.MainWindow.ActiveRegion.SecondaryCalls
{
    public class SecondaryCallsPanelViewModel : Observable, ISecondaryCallsPanelViewModel
    {
        private readonly SecondaryCallViewModel.SecondaryCallViewModelFactory m_secondaryCallViewModelFactory;
        private ISecondaryCallViewModel m_selectedCall;

        /// <summary>
        /// Entries are keyed by CallReference through FindCall, and every read and write of the bag
        /// goes through m_secondaryCallsLock.
        /// </summary>
        private readonly ObservableBag<ISecondaryCallViewModel> m_secondaryCalls =
            new ObservableBag<ISecondaryCallViewModel>();
        private readonly object m_secondaryCallsLock = new object();

        public SecondaryCallsPanelViewModel(IActiveRegionEventBroker activeRegionEvents, SecondaryCallViewModel.SecondaryCallViewModelFactory secondaryCallViewModelFactory)
        {
            m_secondaryCallViewModelFactory = secondaryCallViewModelFactory;

            // ObserveOnUIDispatcher delivers each event on the UI thread, so the bound collection
            // changes only on the thread that owns the view. The cast below throws if the default
            // view is not a ListCollectionView.
            activeRegionEvents.SecondaryCallAdded.ObserveOnUIDispatcher().Subscribe(OnSecondaryCallAdded);
            activeRegionEvents.SecondaryCallRemoved.ObserveOnUIDispatcher().Subscribe(OnSecondaryCallRemoved);

            ((ListCollectionView)CollectionViewSource.GetDefaultView(SecondaryCalls)).CustomSort = CallComparer.Default;
        }

        public IEnumerable<ISecondaryCallViewModel> SecondaryCalls => m_secondaryCalls;

        public ISecondaryCallViewModel SelectedCall
        {
            get { return m_selectedCall; }
            set
            {
                m_selectedCall = value;

                var selectionCommand = m_selectedCall?.SelectionCommand;
                if (selectionCommand != null && selectionCommand.CanExecute(null))
                {
                    // CanExecute is asked with null, but Execute receives the selected call's
                    // CallReference. Setting null stores the empty selection and runs nothing.
                    selectionCommand.Execute(m_selectedCall?.CallReference);
                }
            }
        }

        private ISecondaryCallViewModel FindCall(Contracts.Call_Manager.Interfaces.IUICall call)
        {
            lock (m_secondaryCallsLock)
            {
                return m_secondaryCalls.FirstOrDefault(c => c.CallReference.Equals(call.CallReference));
            }
        }

        private void OnSecondaryCallAdded(SecondaryCallAddedEventArgs args)
        {
            var secondaryCallViewModel = FindCall(args.UICall);
            if (secondaryCallViewModel != null)
            {
                secondaryCallViewModel.SetCall(args.UICall, args.CallAction, args.DefaultAction);
                return;
            }

            lock (m_secondaryCallsLock)
            {
                // Only this path uses args.Type; an update of an existing call keeps the type it
                // was created with.
                m_secondaryCalls.Add(m_secondaryCallViewModelFactory(args.UICall, args.CallAction, args.DefaultAction, args.Type));
            }
        }

        private void OnSecondaryCallRemoved(SecondaryCallRemovedEventArgs args)
        {
            var secondaryCallViewModel = FindCall(args.UICall);
            if (secondaryCallViewModel == null)
            {
                return;
            }

            lock (m_secondaryCallsLock)
            {
                m_secondaryCalls.Remove(secondaryCallViewModel);
            }

            // Disposal comes after the item has left the bag and the lock has been released.
            secondaryCallViewModel.DisposeIfDisposable();
        }
    }
}
