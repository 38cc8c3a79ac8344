/*
 * View model for one call in a call list. It copies caller name, company, state start time and
 * call-information text from an IUICall. A second ticker refreshes the time-in-state text on each
 * tick, and each emission of a transition ticker recomputes a priority value on the UI dispatcher.
 * Selection and default commands run caller-supplied actions and write a trace line. SetCall can
 * swap in a new call at any time, and Dispose unhooks both tickers.
 */
using System;
using System.Reactive.Linq;
using System.Windows.Input;
using Contracts;
using Contracts.Call_Manager.Interfaces;
using Localisation.Globalisation;
using Reactive.Bindings.Extensions;
using Utilities;
using Utilities.Windows;

namespace ViewModels.MainWindow
{
    public class CallBaseViewModel : Observable, ICallBaseViewModel, ITemporalViewModel, IDisposable
    {
        private readonly ILogger m_logger;
        private readonly IResourceLookup m_resourceLookup;
        private readonly ISecondTicker m_secondTicker;
        private string m_callerCompany;
        private string m_callerDisplayName;
        private bool m_isDisposed;
        private Action m_selectionAction;

        private string m_timeInStateString;

        private Action m_defaultAction;
        /// <summary>
        /// Time in milliseconds for the priority to reach its maximum, 15000 by default. Derived
        /// classes may change it through SetTimeToReachMaxPriority.
        /// </summary>
        private double m_maxPriorityMilliSeconds = TimeSpan.FromSeconds(15).TotalMilliseconds;
        private double m_callPriority;
        private readonly IDisposable m_transitionSubscription;
        private string m_callInformationDisplayString;

        public CallBaseViewModel(
            IUICall call,
            Action selectionAction,
            Action defaultAction,
            IRunTimeAccessor runTimeAccessor,
            ISecondTicker secondTicker,
            IUITransitionTicker transitionTicker,
            ILogger logger,
            IResourceLookup resourceLookup)
        {
            RunTimeAccessor = runTimeAccessor;
            m_secondTicker = secondTicker;
            m_logger = logger;
            m_resourceLookup = resourceLookup;

            // The tick handler only calls UpdateTime, so hooking it before the call's fields are
            // set does no harm.
            m_secondTicker.OnTick += OnTimerTick;
            SetCallInternal(call, selectionAction, defaultAction);
            // This builds a short label for the command text. A name such as "<Select>b__0" splits
            // on '<' and '>' into three parts, "", "Select" and "b__0", so "Select" is used. A
            // name of any other shape is used whole.
            var selectionMethodName = selectionAction.Method.Name;
            var methodNameComponents = selectionMethodName.Split(new[] {'<', '>'});
            var methodName = methodNameComponents.Length == 3 ? methodNameComponents[1] : selectionMethodName;
            SelectionCommand =
                new DelegateCommand(
                    PerformSelectionAction,
                    string.Format("Perform selection action on call {0}", call.Contact.Line1),
                    string.Format("Selected Action:{0}", methodName));
            DefaultCommand =
                new DelegateCommand(
                    PerformDefaultAction,
                    string.Format("Perform default action on call {0}", call.Contact.Line1),
                    string.Format("Dbl Click Action:{0}", methodName));

            // Transition Ticker used to update the priority for the call which in turn might 
            // trigger the update of the priority display timer - the timer will also be updated every second 
            // in the OnTimerTick method below
            m_transitionSubscription =
                transitionTicker.GetTicker()
                    .ObserveOnUIDispatcher()
                    .Subscribe(t => { UpdatePriority(); });
        }

        protected IRunTimeAccessor RunTimeAccessor { get; set; }

        public DateTime StateStartTime { get; private set; }

        public string CallerCompany
        {
            get { return m_callerCompany; }
            private set { SetAndRaiseIfChanged(ref m_callerCompany, value, "CallerCompany"); }
        }

        public string CallerDisplayName
        {
            get { return m_callerDisplayName; }
            private set { SetAndRaiseIfChanged(ref m_callerDisplayName, value, "CallerDisplayName"); }
        }

        /// <summary>
        /// StateStartTime stays at DateTime.MinValue until a non-null call has been applied. Until
        /// then the time text is empty rather than a huge duration.
        /// </summary>
        public string GetStateTimeString()
        {
            if (StateStartTime == DateTime.MinValue)
            {
                return string.Empty;
            }
            return Duration.GetTimeAsHoursMinutesSeconds();
        }

        // this is the string that will be displayed for the "call information" which
        // includes a resource string + info/parameter 
        public string CallInformationDisplayString
        {
            get { return m_callInformationDisplayString; }
            set
            {
                SetAndRaiseIfChanged(ref m_callInformationDisplayString, value, "CallInformationDisplayString");
            }
        }

        public string TimeInStateString
        {
            get { return m_timeInStateString; }
            private set { SetAndRaiseIfChanged(ref m_timeInStateString, value, "TimeInStateString"); }
        }

        public CallRef CallReference { get; private set; }

        /// <summary>
        /// Virtual entry point for replacing the displayed call. The constructor calls the private
        /// version directly so that no override runs before construction is finished.
        /// </summary>
        public virtual void SetCall(IUICall call, Action selectionAction, Action defaultAction)
        {
            SetCallInternal(call, selectionAction, defaultAction);
        }

        /// <summary>
        /// A null call returns early. The previous call data and both previous actions stay in
        /// place.
        /// </summary>
        private void SetCallInternal(IUICall call, Action selectionAction, Action defaultAction)
        {
            if (call == null)
            {
                return;
            }

            CallReference = call.CallReference;
            CallerDisplayName = call.Contact.Line1;
            CallerCompany = call.Contact.Company;
            StateStartTime = call.CurrentStartTime;
            m_selectionAction = selectionAction;
            m_defaultAction = defaultAction;
            // Refreshes the time text straight away instead of waiting for the next second tick.
            UpdateTime();

            // The queue name is shown only when three things hold: the call has no call
            // information, the queue name is not blank, and it differs from the caller's display
            // name, so the same text never appears twice. Otherwise the resource lookup runs, even
            // when the information and parameter are null.
            if (call.CallInformation == null && !string.IsNullOrWhiteSpace(call.QueueName) &&
                !string.Equals(call.QueueName, CallerDisplayName))
            {
                CallInformationDisplayString = call.QueueName;
            }
            else
            {
                CallInformationDisplayString = m_resourceLookup.Lookup(call.CallInformation?.Information, call.CallInformation?.Parameter);
            }
        }

        public ICommand SelectionCommand { get; }
        public ICommand DefaultCommand { get; }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public double CallPriority
        {
            get { return m_callPriority; }
            private set { SetAndRaiseIfChanged(ref m_callPriority, value, "CallPriority"); }
        }

        private void UpdatePriority()
        {
            // The value comes from the time elapsed since StateStartTime, scaled by
            // m_maxPriorityMilliSeconds. It changes only on transition ticks, so after SetCall it
            // may be stale until the next tick.
            CallPriority = ConsoleCallHelper.PriorityFromElapsedTime(StateStartTime, m_maxPriorityMilliSeconds);
        }

        /// <summary>
        /// The m_isDisposed flag makes repeated calls do nothing. Both the event handler and the Rx
        /// subscription are released only when disposing is true.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (m_isDisposed)
            {
                return;
            }
            if (disposing)
            {
                m_secondTicker.OnTick -= OnTimerTick;
                m_transitionSubscription.Dispose();
            }
            m_isDisposed = true;
        }

        protected void SetTimeToReachMaxPriority(double millisecondsToReachMaxPriority)
        {
            m_maxPriorityMilliSeconds = millisecondsToReachMaxPriority;
        }

        /// <summary>
        /// Raised by the shared second ticker, so the time text advances about once per second.
        /// </summary>
        private void OnTimerTick(object sender, EventArgs e)
        {
            UpdateTime();
        }

        private void PerformSelectionAction()
        {
            m_selectionAction();
            m_logger.Trace(string.Format("PerformSelectionAction: for call {0}, {1}", CallerDisplayName, CallReference));
        }

        private void PerformDefaultAction()
        {
            m_defaultAction();
            m_logger.Trace(string.Format("PerformDefaultAction: for call {0}, {1}", CallerDisplayName, CallReference));
        }

        /// <summary>
        /// Runs both from SetCallInternal and on every second tick. Overrides can refresh more
        /// time-based values.
        /// </summary>
        protected virtual void UpdateTime()
        {
            TimeInStateString = GetStateTimeString();
        }

        public TimeSpan Duration
        {
            // Current UTC time from the accessor minus StateStartTime. For example, a start 65
            // seconds before now gives a span of 1 minute 5 seconds.
            get { return RunTimeAccessor.GetCurrentUtcTime().Subtract(StateStartTime); }
        }
    }
}
