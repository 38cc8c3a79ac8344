/*
 * Tracks parked calls and calls being transferred. Each call's view model sits in an observable
 * bag for binding, and its Autofac Owned wrapper sits in a parallel list so the instance's
 * lifetime scope can be disposed on removal or on ClearUI. Handled-call added and removed events
 * create, update or drop these view models, matched by CallReference. A per-second tick recomputes
 * how many calls are handled and the longest wait among them. The selection, pickup and
 * background-click commands forward to the selected call's own commands, or to the action sent
 * with the last application state change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autofac.Features.OwnedInstances;
using Contracts;
using Contracts.Call_Manager.Interfaces;
using Contracts.EventBroker;
using Contracts.EventBroker.Enum;
using Contracts.Preference;
using Reactive.Bindings.Extensions;
using Utilities;
using Utilities.Windows;

namespace ViewModels.MainWindow.CallsHandled
{
    public class CallsHandledViewModel : Observable, ICallsHandledViewModel
    {
        private readonly TransferredCallViewModel.TransferredCallViewModelFactory m_transferredCallViewModelFactory;
        private readonly IAdvancedPreferences m_advancedPreferences;
        /// <summary>
        /// On every add of a new handled call, this is set to the value from
        /// CalculateShortestFallDuration.
        /// </summary>
        private double m_handledCallsFallDuration;
        private readonly ParkedCallViewModel.ParkedCallViewModelFactory m_parkedCallViewModelFactory;

        /// <summary>
        /// Guards the two Owned lists; removal also updates the bags while holding this lock.
        /// </summary>
        private readonly object m_callsLock = new object();

        /// <summary>
        /// Runs parallel to m_transferredCalls, so removing or clearing a call must touch both
        /// collections.
        /// </summary>
        private readonly List<Owned<ITransferredCallViewModel>> m_ownedTransferredCalls =
            new List<Owned<ITransferredCallViewModel>>();

        private readonly ObservableBag<ITransferredCallViewModel> m_transferredCalls =
            new ObservableBag<ITransferredCallViewModel>();

        private readonly List<Owned<IParkedCallViewModel>> m_ownedParkedCalls = new List<Owned<IParkedCallViewModel>>();

        private readonly ObservableBag<IParkedCallViewModel> m_parkedCalls = new ObservableBag<IParkedCallViewModel>();
        private TimeSpan? m_longestHandledCallWaitTime;
        private int m_numberOfHandledCalls;
        private bool m_isAnimated;
        /// <summary>
        /// Written only through SelectedCall; read by the selection and pickup commands.
        /// </summary>
        private ICallBaseViewModel m_selectedCall;
        /// <summary>
        /// Stays null until the first application state change arrives, so a background click
        /// before then does nothing.
        /// </summary>
        private Action m_clickOnBackgroundAction;


        public CallsHandledViewModel(IHandledRegionEventBroker handledRegionEventBroker,
            IApplicationEventBroker applicationEventBroker, IHealthStateEventBroker healthStateEventBroker,
            ParkedCallViewModel.ParkedCallViewModelFactory parkedCallViewModelFactory,
            TransferredCallViewModel.TransferredCallViewModelFactory transferredCallViewModelFactory,
            ISecondTicker secondTicker, IPreferenceManager preferenceManager)
        {
            m_parkedCallViewModelFactory = parkedCallViewModelFactory;
            m_transferredCallViewModelFactory = transferredCallViewModelFactory;
            m_advancedPreferences = preferenceManager.AdvancedPreferences;

            SelectionCommand = new DelegateCommand(SelectCall, "Select call", "Select call");
            // With no selected call, CanPickupCall returns false, so the command stays disabled.
            PickupCallCommand = new DelegateCommand(PickupCall, CanPickupCall, "Pickup call", "Pickup call");
            // These subscriptions have no dispatcher hop, so the handlers run on whatever thread
            // the broker publishes on.
            handledRegionEventBroker.HandledCallAdded.Subscribe(OnHandledCallAdded);
            handledRegionEventBroker.HandledCallRemoved.Subscribe(OnHandledCallRemoved);
            applicationEventBroker.ClearUI.ObserveOnUIDispatcher().Subscribe(x => OnClearUI());
            // Each state change replaces the stored action, including with null.
            healthStateEventBroker.ApplicationStateChanged.Subscribe(x => m_clickOnBackgroundAction = x.ClickOnBackgroundAction);
            
            secondTicker.OnTick += OnSecondTick;
            BackgroundClickedCommand = new DelegateCommand(BackgroundClicked, "Handle background click", "Handle background click");
            // Re-read from preferences after each new handled call as well.
            IsAnimated = !m_advancedPreferences.DisableAnimation;
        }

        private void OnClearUI()
        {
            // Every Owned wrapper is disposed before the lists and bags are emptied, so no view
            // model's lifetime scope outlives the clear.
            foreach (var parked in m_ownedParkedCalls)
            {
                parked.Dispose();
            }

            m_ownedParkedCalls.Clear();
            m_parkedCalls.Clear();

            foreach (var transferred in m_ownedTransferredCalls)
            {
                transferred.Dispose();
            }

            m_ownedTransferredCalls.Clear();
            m_transferredCalls.Clear();
        }

        /// <summary>
        /// Assigning the current selection to itself re-runs the setter, which executes the
        /// selected call's selection command again.
        /// </summary>
        private void SelectCall() { SelectedCall = m_selectedCall; }
        private bool CanPickupCall() { return m_selectedCall?.DefaultCommand.CanExecute(null) ?? false; }
        private void PickupCall() { m_selectedCall?.DefaultCommand.Execute(m_selectedCall?.CallReference); }

        private void OnSecondTick(object sender, EventArgs e)
        {
            UpdateHandledCallInformation();
        }

        public double HandledCallsFallDuration { get { return m_handledCallsFallDuration; } set { SetAndRaiseIfChanged(ref m_handledCallsFallDuration, value); } }
        public TimeSpan? LongestHandledCallWaitTime { get { return m_longestHandledCallWaitTime; } set { SetAndRaiseIfChanged(ref m_longestHandledCallWaitTime, value); } }
        public int NumberOfHandledCalls { get { return m_numberOfHandledCalls; } set { SetAndRaiseIfChanged(ref m_numberOfHandledCalls, value); } }
        public bool IsAnimated { get { return m_isAnimated; } set { SetAndRaiseIfChanged(ref m_isAnimated, value); } }
        public IEnumerable<IParkedCallViewModel> CallsParked { get { return m_parkedCalls; } }
        public IEnumerable<ITransferredCallViewModel> CallsTransferred { get { return m_transferredCalls; } }

        public System.Windows.Input.ICommand PickupCallCommand { get; }
        public System.Windows.Input.ICommand SelectionCommand { get; }
        public System.Windows.Input.ICommand BackgroundClickedCommand { get; }

        /// <summary>
        /// Runs on every second tick. For example, two parked calls waiting 0:30 and 1:10 plus one
        /// transfer waiting 0:45 give NumberOfHandledCalls 3 and LongestHandledCallWaitTime 1:10.
        /// With no calls, the wait time is null rather than zero.
        /// </summary>
        private void UpdateHandledCallInformation()
        {
            NumberOfHandledCalls = m_parkedCalls.Count + m_transferredCalls.Count;

            var longestDuration = TimeSpan.Zero;
            longestDuration = GetMaximumTimeSpan(longestDuration, GetLongestDuration(m_parkedCalls));
            longestDuration = GetMaximumTimeSpan(longestDuration, GetLongestDuration(m_transferredCalls));

            LongestHandledCallWaitTime = (NumberOfHandledCalls <= 0) ? (TimeSpan?)null : longestDuration;
        }

        private static TimeSpan GetLongestDuration<TItem>(ObservableBag<TItem> models)
        {
            // Enumerates under the bag's Sync object. Any guards the empty case, because Max
            // throws on an empty sequence; only items that implement ITemporalViewModel contribute
            // a duration.
            lock (models.Sync)
            {
                return (models.Any()) ? models.OfType<ITemporalViewModel>().Max(c => c.Duration) : TimeSpan.Zero;
            }
        }

        private static TimeSpan GetMaximumTimeSpan(TimeSpan currentMaximum, TimeSpan potentialNewMaximum)
        {
            return (potentialNewMaximum > currentMaximum) ? potentialNewMaximum : currentMaximum;
        }

        /// <summary>
        /// Parked calls are searched first, so a CallReference present in both bags resolves to the
        /// parked view model.
        /// </summary>
        private ICallBaseViewModel FindCall(IUICall call)
        {
            var parked = m_parkedCalls.FirstOrDefault(c => c.CallReference.Equals(call.CallReference));

            if (parked != null)
            {
                return parked;
            }

            return m_transferredCalls.FirstOrDefault(c => c.CallReference.Equals(call.CallReference));
        }

        private void OnHandledCallAdded(HandledCallAddedEventArgs args)
        {
            // A repeated add for a known CallReference refreshes that view model's call and
            // actions instead of creating a second one. It returns before the fall duration and
            // animation flag are touched.
            var existingCall = FindCall(args.UICall);
            if (existingCall != null)
            {
                existingCall.SetCall(args.UICall, args.CallAction, args.DefaultAction);
                return;
            }

            // Parked and ParkedFor share the parked bag. Any other call type creates nothing here
            // but still reaches the two property updates below.
            switch (args.CallType)
            {
                case HandledCallType.Parked:
                case HandledCallType.ParkedFor:
                    var parked = m_parkedCallViewModelFactory(args.UICall, args.DestinationContact, args.CallAction, args.DefaultAction);
                    // The bag gets the inner view model for binding; the wrapper is kept so its
                    // lifetime scope can be disposed later.
                    m_parkedCalls.Add(parked.Value);

                    lock (m_callsLock)
                    {
                        m_ownedParkedCalls.Add(parked);
                    }
                    break;

                case HandledCallType.Transferring:
                    var transferred = m_transferredCallViewModelFactory(args.UICall, args.DestinationContact, args.CallAction, args.DefaultAction);
                    m_transferredCalls.Add(transferred.Value);

                    lock (m_callsLock)
                    {
                        m_ownedTransferredCalls.Add(transferred);
                    }
                    break;
            }

            HandledCallsFallDuration = CalculateShortestFallDuration();
            IsAnimated = !m_advancedPreferences.DisableAnimation;
        }

        private double CalculateShortestFallDuration()
        {
            // Returns a fixed 15 whatever calls are present.
            return 15;
        }

        private void OnHandledCallRemoved(HandledCallRemovedEventArgs args)
        {
            var viewModel = FindCall(args.UICall);

            if (viewModel == null)
            {
                return;
            }

            lock (m_callsLock)
            {
                // Looks up the wrapper again by CallReference, checking parked wrappers first to
                // match FindCall's order. The wrapper is then removed from its list and disposed,
                // and its view model is taken out of the matching bag.
                var parked = m_ownedParkedCalls.FirstOrDefault(c => c.Value.CallReference.Equals(viewModel.CallReference));

                if (parked != null)
                {
                    m_ownedParkedCalls.Remove(parked);
                    parked.Dispose();
                    m_parkedCalls.Remove((IParkedCallViewModel)viewModel);
                }
                else
                {
                    var transferred = m_ownedTransferredCalls.FirstOrDefault(c => c.Value.CallReference.Equals(viewModel.CallReference));

                    if (transferred != null)
                    {
                        m_ownedTransferredCalls.Remove(transferred);
                        transferred.Dispose();
                        m_transferredCalls.Remove((ITransferredCallViewModel)viewModel);
                    }
                }
            }

            // Runs after the Owned wrapper has been disposed and outside the lock.
            viewModel.DisposeIfDisposable();
        }

        public ICallBaseViewModel SelectedCall
        {
            get { return m_selectedCall; }
            set
            {
                m_selectedCall = value;

                var selectionCommand = m_selectedCall?.SelectionCommand;
                if (selectionCommand != null && selectionCommand.CanExecute(null))
                {
                    // As in the secondary-calls panel, CanExecute is checked with null while
                    // Execute receives the CallReference.
                    selectionCommand.Execute(m_selectedCall?.CallReference);
                }
            }
        }

        private void BackgroundClicked()
        {
            // Invokes the latest action from ApplicationStateChanged, or does nothing while none
            // has arrived or the last one was null.
            m_clickOnBackgroundAction?.Invoke();
        }
    }
}
