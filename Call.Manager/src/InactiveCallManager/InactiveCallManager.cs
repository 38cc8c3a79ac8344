/*
 * Tracks calls that are not the active call by sorting each one into one of five dictionaries
 * keyed by call reference: offering, held, ringback, transferring and parked. Each event handler
 * moves a call between these dictionaries and reports the matching change to the layout class
 * state machine through TransitionState, so the dictionaries and the layout state must change in
 * step. A supervised transfer records its primary and consultative pair, hides both calls while it
 * runs, and shows them again when it stops. NextOffering and NextHeld pick the call with the
 * earliest start time, and the Find methods are lookups that change no state.
 */
using Call.Manager.Call_Repository;
using Call.Manager.Call_Repository.Enum;
using Call.Manager.LayoutStateMachine;
using System.Collections.Generic;
using System.Linq;
using Contracts;
using Contracts.EventBroker;
using Contracts.EventBroker.Enum;
using Contracts.Skype_Connector.Interfaces;
using Call.Manager.State_Machine;

namespace Call.Manager.InactiveCallManager
{
    /// <summary>
    /// Manages all inactive calls.
    /// </summary>
    internal class InactiveCallManager : IInactiveCallManager, IInactiveCallInspector
    {
        /// <summary>
        /// Each dictionary maps a call reference to its call. Indexer writes replace an existing
        /// entry, so a repeated event for the same call never adds a second entry.
        /// </summary>
        private readonly Dictionary<CallRef, ISkypeCall> m_offeringCalls;
        private readonly Dictionary<CallRef, ISkypeCall> m_heldCalls;
        private readonly Dictionary<CallRef, ISkypeCall> m_ringbackCalls;
        private readonly Dictionary<CallRef, ISkypeCall> m_transferringCalls;
        private readonly Dictionary<CallRef, ISkypeCall> m_parkedCalls;
        private readonly IClassStateMachine<ILayoutState> m_layoutstateMachine;

        /// <summary>
        /// Holds the reference pair of the current supervised transfer; it is null when no transfer
        /// is recorded.
        /// </summary>
        private SupervisedTransferCall m_supervisedTransferCall;

        #region Constructor
        public InactiveCallManager(IStateMachines stateMachines)
        {
            m_offeringCalls = new Dictionary<CallRef, ISkypeCall>();
            m_heldCalls = new Dictionary<CallRef, ISkypeCall>();
            m_ringbackCalls = new Dictionary<CallRef, ISkypeCall>();
            m_transferringCalls = new Dictionary<CallRef, ISkypeCall>();
            m_parkedCalls = new Dictionary<CallRef, ISkypeCall>();

            m_layoutstateMachine = stateMachines.LayoutClassStateMachine;
            m_supervisedTransferCall = null;
        }
        #endregion

        #region InactiveCalls implementation

        /// <summary>
        /// The else-if chain removes the call from the first of four dictionaries that holds it and
        /// sends one matching removal transition. A call found in none of them, or only in the
        /// parked dictionary, causes no transition.
        /// </summary>
        public void OnDisconnected(ISkypeCall call)
        {
            if (m_offeringCalls.Remove(call.CallReference))
            {
                m_layoutstateMachine.TransitionState(l => l.OnSecondaryNotifiedCallRemoved(call));
            }
            else if (m_heldCalls.Remove(call.CallReference))
            {
                m_layoutstateMachine.TransitionState(l => l.OnSecondaryHeldCallRemoved(call));
            }
            else if (m_ringbackCalls.Remove(call.CallReference))
            {
                m_layoutstateMachine.TransitionState(l => l.OnSecondaryConnectingCallRemoved(call));
            }
            else if (m_transferringCalls.Remove(call.CallReference))
            {
                m_layoutstateMachine.TransitionState(l => l.OnHandledCallRemoved(call));
            }
        }

        /// <summary>
        /// The call is stored even when it is not visible, so it can still be found, moved to held,
        /// or shown when a supervised transfer stops. Only the layout notice depends on visible.
        /// </summary>
        public void OnConnecting(ISkypeCall call, bool visible)
        {
            m_ringbackCalls[call.CallReference] = call;

            if (visible)
            {
                m_layoutstateMachine.TransitionState(l => l.OnSecondaryConnectingCall(call));
            }
        }

        public void OnNotified(ISkypeCall call)
        {
            // A transferring call that is offered again is first taken off the transferring layout
            // and only then shown as a new offering.
            if (m_transferringCalls.Remove(call.CallReference))
            {
                m_layoutstateMachine.TransitionState(l => l.OnHandledCallRemoved(call));
            }

            m_offeringCalls[call.CallReference] = call;

            m_layoutstateMachine.TransitionState(l => l.OnSecondaryNotifiedCall(call));
        }

        /// <summary>
        /// Uses the same removal chain as OnDisconnected, so connecting takes the call out of the
        /// inactive sets and leaves parked entries untouched.
        /// </summary>
        public void OnConnected(ISkypeCall call)
        {
            if (m_offeringCalls.Remove(call.CallReference))
            {
                m_layoutstateMachine.TransitionState(l => l.OnSecondaryNotifiedCallRemoved(call));
            }
            else if (m_heldCalls.Remove(call.CallReference))
            {
                m_layoutstateMachine.TransitionState(l => l.OnSecondaryHeldCallRemoved(call));
            }
            else if (m_ringbackCalls.Remove(call.CallReference))
            {
                m_layoutstateMachine.TransitionState(l => l.OnSecondaryConnectingCallRemoved(call));
            }
            else if (m_transferringCalls.Remove(call.CallReference))
            {
                m_layoutstateMachine.TransitionState(l => l.OnHandledCallRemoved(call));
            }
        }

        public void OnHold(ISkypeCall call, bool visible)
        {
            // The call count information is reset on every hold, whichever branch follows.
            call.ResetCallInformation(CallInformationType.CallCount);

            if (m_offeringCalls.Remove(call.CallReference))
            {
                m_layoutstateMachine.TransitionState(l => l.OnSecondaryNotifiedCallRemoved(call));

                m_heldCalls[call.CallReference] = call;

                // A held call that came from offering is always shown, whatever visible says.
                m_layoutstateMachine.TransitionState(l => l.OnSecondaryHeldCall(call, SecondaryCallType.OnHold));
            }
            else if (m_ringbackCalls.Remove(call.CallReference))
            {
                m_layoutstateMachine.TransitionState(l => l.OnSecondaryConnectingCallRemoved(call));

                m_heldCalls[call.CallReference] = call;

                if (visible)
                {
                    m_layoutstateMachine.TransitionState(l =>
                        l.OnSecondaryHeldCall(call, SecondaryCallType.OnHold));
                }
            }
            else if (m_transferringCalls.Remove(call.CallReference))
            {
                m_layoutstateMachine.TransitionState(l => l.OnHandledCallRemoved(call));

                m_heldCalls[call.CallReference] = call;

                // A transfer that ends on hold is shown as recalled when CallInfoType equals
                // Recalled, the tag OnTransferring attaches. Otherwise the layout is told that the
                // transfer failed.
                if (call.CallInfoType == CallInformationType.Recalled)
                {
                    m_layoutstateMachine.TransitionState(l => l.OnSecondaryHeldCall(call, SecondaryCallType.Recalled));
                }
                else
                {
                    m_layoutstateMachine.TransitionState(l => l.OnSecondaryHeldCallDueToFailedTransfer(call));
                }
            }
            else
            {
                // This branch also catches calls that are already held or that are tracked
                // nowhere.
                call.ResetCallInformation(CallInformationType.Recalled);

                m_heldCalls[call.CallReference] = call;

                if (visible)
                {
                    m_layoutstateMachine.TransitionState(l => l.OnSecondaryHeldCall(call, SecondaryCallType.OnHold));
                }
            }
        }

        public void OnTransferring(ISkypeCall call, ISkypeContact transferDestination)
        {
            if (m_heldCalls.Remove(call.CallReference))
            {
                m_layoutstateMachine.TransitionState(l => l.OnSecondaryHeldCallRemoved(call));
            }

            // Without a destination, the call is tracked as transferring but is neither tagged nor
            // shown. With a destination, its first display name, or null when it has none, is
            // attached as Recalled information.
            if (transferDestination != null)
            {
                call.AttachCallInformation(CallInformationType.Recalled, transferDestination.DisplayNames.FirstOrDefault());

                m_layoutstateMachine.TransitionState(l => l.OnHandledCallTransferring(call,
                    transferDestination));
            }

            m_transferringCalls[call.CallReference] = call;

            // The test is for exactly two calls. A first transfer leaves the count at one and
            // keeps its tag. A second makes two and resets Recalled on both calls. A third makes
            // three and resets nothing.
            if (m_transferringCalls.Count == 2)
            {
                foreach (var pair in m_transferringCalls)
                        pair.Value.ResetCallInformation(CallInformationType.Recalled);
            }
        }

        /// <summary>
        /// Any earlier pair is replaced. The calls are hidden from the layout but stay in their
        /// dictionaries, which lets ShowSecondaryCallAfterSupervisedTransferStopped find and show
        /// them again.
        /// </summary>
        public void OnSupervisedTransferStarted(ISkypeCall primaryCall, ISkypeCall consultativeCall)
        {
            m_supervisedTransferCall = new SupervisedTransferCall(primaryCall.CallReference,
                consultativeCall.CallReference);

            if (m_heldCalls.ContainsKey(primaryCall.CallReference))
            {
                m_layoutstateMachine.TransitionState(l => l.OnSecondaryHeldCallRemoved(primaryCall));
            }

            if (m_ringbackCalls.ContainsKey(consultativeCall.CallReference))
            {
                m_layoutstateMachine.TransitionState(l => l.OnSecondaryConnectingCallRemoved(consultativeCall));
            }
        }

        public void OnSupervisedTransferStopped(ISkypeCall call)
        {
            if (m_supervisedTransferCall == null)
            {
                return;
            }

            // The stopped call is shown again before its partner is looked up. A call that is by
            // now neither held nor ringing is not shown.
            ShowSecondaryCallAfterSupervisedTransferStopped(call.CallReference);

            CallRef otherCallRef = m_supervisedTransferCall.GetOtherCall(call.CallReference);
            // When no partner reference comes back, the method returns before clearing the field,
            // so the pair stays recorded.
            if (otherCallRef == CallRef.None)
            {
                return;
            }

            ShowSecondaryCallAfterSupervisedTransferStopped(otherCallRef);
            m_supervisedTransferCall = null;
        }

        public void OnParkOrbit(ISkypeCall call)
        {
            // The ContainsKey guard keeps a repeated park event from sending the parked transition
            // twice.
            if (!m_parkedCalls.ContainsKey(call.CallReference))
            {
                m_parkedCalls[call.CallReference] = call;

                m_layoutstateMachine.TransitionState(l => l.OnHandledCallParked(call));
            }
        }

        public void OffParkOrbit(ISkypeCall call)
        {
            if (m_parkedCalls.Remove(call.CallReference))
            {
                m_layoutstateMachine.TransitionState(l => l.OnHandledCallRemoved(call));
            }
        }

        /// <summary>
        /// Scans linearly for the earliest CurrentStartTime and skips the call with excludeCall's
        /// reference; the strict less-than keeps the first one seen on a tie. For example, with
        /// start times 5 and 2 and the call at 2 excluded, the call at 5 is returned. An empty set,
        /// or one holding only the excluded call, gives null.
        /// </summary>
        public ISkypeCall NextOffering(ISkypeCall excludeCall)
        {
            ISkypeCall offeringCall = null;
            foreach (ISkypeCall call in m_offeringCalls.Values)
            {
                if (excludeCall != null && call.CallReference == excludeCall.CallReference)
                    continue;

                if (offeringCall == null || call.CurrentStartTime < offeringCall.CurrentStartTime)
                {
                    offeringCall = call;
                }
            }
            return offeringCall;
        }

        /// <summary>
        /// Makes the same earliest-start selection as NextOffering, but over held calls.
        /// </summary>
        public ISkypeCall NextHeld(ISkypeCall excludeCall)
        {
            ISkypeCall heldCall = null;
            foreach (ISkypeCall call in m_heldCalls.Values)
            {
                if (excludeCall != null && call.CallReference == excludeCall.CallReference)
                    continue;

                if (heldCall == null || call.CurrentStartTime < heldCall.CurrentStartTime)
                {
                    heldCall = call;
                }
            }
            return heldCall;
        }

        #endregion

        #region IInactiveCallInspector implementation

        /// <summary>
        /// Each lookup returns null when the reference is absent; there is no lookup for
        /// transferring calls.
        /// </summary>
        public ISkypeCall FindOfferingCall(CallRef callReference)
        {
            ISkypeCall skypeCall;
            return m_offeringCalls.TryGetValue(callReference, out skypeCall) ? skypeCall : null;
        }

        public ISkypeCall FindHeldCall(CallRef callReference)
        {
            ISkypeCall skypeCall;
            return m_heldCalls.TryGetValue(callReference, out skypeCall) ? skypeCall : null;
        }

        public ISkypeCall FindRingbackCall(CallRef callReference)
        {
            ISkypeCall skypeCall;
            return m_ringbackCalls.TryGetValue(callReference, out skypeCall) ? skypeCall : null;
        }

        public ISkypeCall FindParkedCall(CallRef callReference)
        {
            ISkypeCall skypeCall;
            return m_parkedCalls.TryGetValue(callReference, out skypeCall) ? skypeCall : null;
        }

        #endregion

        #region Private functions

        /// <summary>
        /// Held takes precedence over ringback. A held call is shown with the Recalled type, a
        /// ringback call is shown as connecting again, and a reference found in neither dictionary
        /// produces no transition.
        /// </summary>
        private void ShowSecondaryCallAfterSupervisedTransferStopped(CallRef callRef)
        {
            if (m_heldCalls.ContainsKey(callRef))
            {
                ISkypeCall call = m_heldCalls[callRef];

                m_layoutstateMachine.TransitionState(l => l.OnSecondaryHeldCall(call, SecondaryCallType.Recalled));
            }
            else if (m_ringbackCalls.ContainsKey(callRef))
            {
                ISkypeCall call = m_ringbackCalls[callRef];

                m_layoutstateMachine.TransitionState(l => l.OnSecondaryConnectingCall(call));
            }
        }

        #endregion
    }
}
