using System;
using Contracts.Call_Manager.Interfaces;
using Localisation.Globalisation;
using Utilities;
using Contracts;
using Autofac.Features.OwnedInstances;

namespace ViewModels.MainWindow.CallsWaiting
{
  /// <summary>
  /// A queued call row; the header is highlighted when the call information is a warning.
  /// </summary>
  public class WaitingCallViewModel : CallBaseViewModel, IWaitingCallViewModel
  {
    public delegate Owned<IWaitingCallViewModel> WaitingCallViewModelFactory(IUICall call,
                                                         Action selectionAction,
                                                         Action defaultAction);

    private bool m_headerHighlighted;

    public WaitingCallViewModel(IUICall call,
                                Action selectionAction,
                                Action defaultAction,
                                IRunTimeAccessor runTimeAccessor,
                                ISecondTicker secondTicker,
                                IUITransitionTicker transitionTicker,
                                ILogger logger,
                                IResourceLookup resourceLookup)
      : base(call, selectionAction, defaultAction, runTimeAccessor, secondTicker, transitionTicker, logger, resourceLookup)
    {
      // A missing CallInformation gives false, so the header is not highlighted.
      HeaderHighlighted = call.CallInformation?.Format == Contracts.Call_Manager.Enums.CallInformationFormat.Warning;

      // 15 seconds in milliseconds, that is 15000, is passed as the time to reach maximum
      // priority.
      SetTimeToReachMaxPriority(TimeSpan.FromSeconds(15).TotalMilliseconds);
    }
    
    /// <summary>
    /// A value indicating whether or not this call's header is highlighted.
    /// </summary>
    public bool HeaderHighlighted
    {
      get
      {
        return m_headerHighlighted;
      }
      private set
      {
        SetAndRaiseIfChanged(ref m_headerHighlighted, value);
      }
    }

    /// <summary>
    /// Sets the call, binding the ui to the new call object.
    /// </summary>
    /// <param name="call">The <see cref="IUICall"/> to bind the ui to.</param>
    /// <param name="selectionAction">Action to set the selected call</param>
    /// <param name="defaultAction">Action to accept the default action for the call</param>
    public override void SetCall(IUICall call, Action selectionAction, Action defaultAction)
    {
      base.SetCall(call, selectionAction, defaultAction);
      // Re-evaluated on every update so the highlight follows the warning state of the latest call
      // data; base state is refreshed first.
      HeaderHighlighted = call.CallInformation?.Format == Contracts.Call_Manager.Enums.CallInformationFormat.Warning;
    }
  }
}
