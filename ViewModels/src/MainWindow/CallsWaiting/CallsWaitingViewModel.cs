/*
 * Keeps an observable, sorted list of waiting-call view models in step with broker events, and
 * derives the waiting count and the longest-wait text from that list. Added, removed and changed
 * events are moved onto the UI dispatcher before the handlers run. An add whose call reference is
 * already listed re-binds the existing view model instead of creating a second one. Each view
 * model comes from an Autofac owned-instance factory, so its Owned wrapper is kept beside the
 * displayed list and disposed on removal. A once-per-second tick recomputes LongestWaitTime.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;
using Autofac.Features.OwnedInstances;
using Contracts.EventBroker;
using Localisation;
using Localisation.Globalisation;
using Reactive.Bindings.Extensions;
using ApplicationCore;
using Utilities;
using Utilities.Windows;

namespace ViewModels.MainWindow.CallsWaiting
{
  public class CallsWaitingViewModel : Observable, ICallsWaitingViewModel
  {
    /// <summary>
    /// Guards lookups in m_calls and the paired updates of m_ownedCalls and m_calls, so the two
    /// lists change together.
    /// </summary>
    private readonly object m_callsLock = new object();
    /// <summary>
    /// Holds the Owned wrappers so their lifetime scopes can be disposed when a call leaves;
    /// m_calls holds only each wrapper's Value.
    /// </summary>
    private readonly List<Owned<IWaitingCallViewModel>> m_ownedCalls = new List<Owned<IWaitingCallViewModel>>();
    private readonly ObservableBag<IWaitingCallViewModel> m_calls = new ObservableBag<IWaitingCallViewModel>();
    private readonly WaitingCallViewModel.WaitingCallViewModelFactory m_waitingCallViewModelFactory;
    private readonly IResourceLookup m_lookup;
    private string m_longestWaitTime;
    private int m_numberOfWaitingCalls;
    private IWaitingCallViewModel m_selectedCall;

    public CallsWaitingViewModel(IWaitingRegionEventBroker waitingRegionEventBroker,
                                 WaitingCallViewModel.WaitingCallViewModelFactory waitingCallViewModelFactory,
                                 ISecondTicker secondTicker,
                                 IResourceLookup lookup)
    {
      m_waitingCallViewModelFactory = waitingCallViewModelFactory;
      m_lookup = lookup;
      waitingRegionEventBroker.WaitingCallAdded.ObserveOnUIDispatcher().Subscribe(OnCallAdded);
      waitingRegionEventBroker.WaitingCallRemoved.ObserveOnUIDispatcher().Subscribe(OnCallRemoved);
      waitingRegionEventBroker.WaitingCallChanged.ObserveOnUIDispatcher().Subscribe(OnCallChanged);
      // The wait time is refreshed every second even when no broker event arrives, so the text
      // keeps counting up.
      secondTicker.OnTick += OnTick;

      // Sort the call collection automatically
      ((ListCollectionView)CollectionViewSource.GetDefaultView(Calls)).CustomSort = CallComparer.Default;
    }

    /// <summary>
    /// A string representing the longest time a call has been waiting in a queue to be processed.
    /// </summary>
    public string LongestWaitTime
    {
      get { return m_longestWaitTime; }
      set { SetAndRaiseIfChanged(ref m_longestWaitTime, value); }
    }

    /// <summary>
    /// The number of calls currently waiting.
    /// </summary>
    public int NumberOfWaitingCalls
    {
      get { return m_numberOfWaitingCalls; }
      set { SetAndRaiseIfChanged(ref m_numberOfWaitingCalls, value); }
    }

    /// <summary>
    /// The currently selected call
    /// </summary>
    public IWaitingCallViewModel SelectedCall
    {
      get { return m_selectedCall; }
      set
      {
        // The selection is stored without a change notification. The selected call's
        // SelectionCommand runs with its CallReference only when the command exists and can
        // execute, so setting null runs nothing.
        m_selectedCall = value;
        var selectionCommand = m_selectedCall?.SelectionCommand;
        if (selectionCommand != null && selectionCommand.CanExecute(null))
        {
          selectionCommand.Execute(m_selectedCall?.CallReference);
        }
      }
    }

    /// <summary>
    /// Collection of calls to display.
    /// </summary>
    public IEnumerable<IWaitingCallViewModel> Calls => m_calls;

    private IWaitingCallViewModel FindCall(Contracts.Call_Manager.Interfaces.IUICall call)
    {
      lock (m_callsLock)
      {
        // Matches on CallReference equality rather than on instance, and returns null when no
        // listed call shares the reference.
        return m_calls.FirstOrDefault(c => c.CallReference.Equals(call.CallReference));
      }
    }

    private void OnCallAdded(WaitingCallAddedEventArgs args)
    {
      var existingCall = FindCall(args.UICall);

      // A repeated add re-binds the existing view model; the count is unchanged, so the method
      // returns early.
      if (existingCall != null)
      {
        existingCall.SetCall(args.UICall, args.CallAction, args.DefaultAction);
        return;
      }

      lock (m_callsLock)
      {
        // The view model is created inside the lock, so the wrapper and its Value are added to
        // both lists as one step.
        var ownedCall = m_waitingCallViewModelFactory(args.UICall, args.CallAction, args.DefaultAction);

        m_ownedCalls.Add(ownedCall);
        m_calls.Add(ownedCall.Value);
      }

      NumberOfWaitingCalls = m_calls.Count;
    }

    private void OnCallRemoved(WaitingCallRemovedEventArgs args)
    {
      var viewModel = FindCall(args.UICall);

      if (viewModel == null)
      {
        return;
      }

      // Dispose of the auto-factory-created owned instance for cleanup
      lock (m_callsLock)
      {
        // The wrapper is found by call reference, because m_ownedCalls stores wrappers, not the
        // view models themselves.
        var ownedCall = m_ownedCalls.FirstOrDefault(c => c.Value.CallReference.Equals(viewModel.CallReference));
        
        // Both lists shrink only when a matching wrapper is found, which keeps them paired.
        if (ownedCall != null)
        {
          m_ownedCalls.Remove(ownedCall);
          ownedCall.Dispose();
          m_calls.Remove(viewModel);
        }
      }

      NumberOfWaitingCalls = m_calls.Count;
      viewModel.DisposeIfDisposable();
    }

    private void OnCallChanged(WaitingCallChangedEventArgs args)
    {
      var call = args.UICall;
      var viewModel = FindCall(call);

      if (viewModel == null)
      {
        return;
      }

      // When CallInformation is null, both Lookup arguments are null.
      viewModel.CallInformationDisplayString = m_lookup.Lookup(call.CallInformation?.Information, call.CallInformation?.Parameter);
    }

    private void OnTick(object sender, EventArgs e)
    {
      UpdateCallsWaitingInformation();
    }

    private void UpdateCallsWaitingInformation()
    {
      IWaitingCallViewModel earliestCall;
      lock (m_calls.Sync)
      {
        // The smallest StateStartTime is the call that has waited longest; with calls that started
        // 40 s and 15 s ago, the 40 s call is picked. An empty list yields null, and the text
        // becomes empty.
        earliestCall = m_calls.OrderBy(c => c.StateStartTime).FirstOrDefault();
      }

      LongestWaitTime = earliestCall != null
        ? earliestCall.GetStateTimeString()
        : string.Empty;
    }
  }
}
