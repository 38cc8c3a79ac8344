/*
 * Handles events while two or more calls are connected at once, keeping them in a list inside the
 * context. Connect events add a call to a copy of that list, while disconnect and hold events
 * remove one, each time building a new state of this same type. When only one call remains it
 * becomes the primary call and the state returns to single connected. Most user actions and
 * contact selection are logged and ignored here by returning null.
 */
using System.Linq;
using Call.Manager.ActiveCallStateMachine.Contexts;
using Call.Manager.Call_Repository;
using Call.Manager.LayoutStateMachine;
using Contracts;
using Contracts.Call_Manager.Interfaces;

namespace Call.Manager.ActiveCallStateMachine.ActiveCallStates
{
    internal sealed class ActiveCallMultipleConnected : ActiveCallStateBase
    {
        /// <summary>
        /// Handlers copy this list with ToList before changing it, so a context's list is not
        /// changed once built.
        /// </summary>
        private readonly ActiveCallWithMultipleConnectedContext m_context;

        public ActiveCallMultipleConnected(ILogger logger, IActiveCallStateParameters stateParams, ActiveCallWithMultipleConnectedContext context) : base(logger, stateParams)
        {
            m_context = context;
        }

        public override IActiveCallState OnDisconnected(ISkypeCall skypeCall)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, skypeCall.ToString(), "OnDisconnected");
            // Events for calls outside the connected list are logged and produce no new state.
            var call = m_context.Connected.FirstOrDefault(c => c.CallReference == skypeCall.CallReference);
            if (call == null)
            {
                Logger.Trace($"No connected calls have a matching call reference of:<{skypeCall.CallReference}>");
                return null;
            }
            // Example: with A, B and C connected, B disconnecting leaves [A, C], a count of 2, so
            // a new multiple-connected state is built; if A then disconnects, [C] remains and C
            // becomes primary.
            var remaining = m_context.Connected.Where(c => c.CallReference != skypeCall.CallReference).ToList();
            var remainingCount = remaining.Count();
            if (remainingCount > 1)
            {
                Logger.Trace($"there are still <{remainingCount}> connected calls, waiting for normal service to resume");
                return StateParams.StateFactory.CreateActiveCallMultipleConnected(new ActiveCallWithMultipleConnectedContext(remaining.ToList()));
            }
            // Every context built in these files starts with at least two calls and is rebuilt
            // only while more than one remains, so First() finds a call here.
            var single = remaining.First();
            StateParams.LayoutStateMachine.TransitionState(l => l.OnPrimaryCall(single, single.MenuBuilder));
            return StateParams.StateFactory.CreateActiveCallConnected(new ActiveCallSingleContext(single));
        }

        /// <summary>
        /// Holding a call removes it from the connected set exactly as a disconnect does; the
        /// layout is only told about the remaining call when one is left.
        /// </summary>
        public override IActiveCallState OnHold(ISkypeCall skypeCall)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, skypeCall.ToString(), "OnHold");
            var call = m_context.Connected.FirstOrDefault(c => c.CallReference == skypeCall.CallReference);
            if (call == null)
            {
                Logger.Trace($"No connected calls have a matching call reference of:<{skypeCall.CallReference}>");
                return null;
            }
            var remaining = m_context.Connected.Where(c => c.CallReference != skypeCall.CallReference).ToList();
            var remainingCount = remaining.Count();
            if (remainingCount > 1)
            {
                Logger.Trace($"there are still <{remainingCount}> connected calls, waiting for normal service to resume");
                return StateParams.StateFactory.CreateActiveCallMultipleConnected(new ActiveCallWithMultipleConnectedContext(remaining.ToList()));
            }
            var single = remaining.First();
            StateParams.LayoutStateMachine.TransitionState(l => l.OnPrimaryCall(single, single.MenuBuilder));
            return StateParams.StateFactory.CreateActiveCallConnected(new ActiveCallSingleContext(single));
        }

        /// <summary>
        /// A call already in the list is ignored, so duplicates are not added; otherwise it is
        /// appended to a copied list.
        /// </summary>
        public override IActiveCallState OnConnected(ISkypeCall skypeCall)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, skypeCall.ToString(), "OnConnected");
            if (m_context.Connected.FirstOrDefault(c => c.CallReference == skypeCall.CallReference) != null)
            {
                return null;
            }
            var connected = m_context.Connected.ToList();
            connected.Add(skypeCall);
            return StateParams.StateFactory.CreateActiveCallMultipleConnected(new ActiveCallWithMultipleConnectedContext(connected));
        }

        /// <summary>
        /// Offering, ringback, answer, held and unhold actions are all logged and return null while
        /// several calls are connected.
        /// </summary>
        public override IActiveCallState ActionOfferingSelected(CallRef callReference)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, callReference.ToString(), "ActionOfferingSelected");
            return null;
        }

        public override IActiveCallState ActionRingbackSelected(CallRef callReference)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, callReference.ToString(), "ActionRingbackSelected");
            return null;
        }

        public override IActiveCallState ActionAnswerCall(CallRef callReference)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, callReference.ToString(), "ActionAnswerCall");
            return null;
        }

        public override IActiveCallState ActionHeldSelected(CallRef callReference)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, callReference.ToString(), "ActionHeldSelected");
            return null;
        }

        public override IActiveCallState ActionUnHoldCall(CallRef callReference)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, callReference.ToString(), "ActionUnHoldCall");
            return null;
        }

        public override IActiveCallState ActionParkedSelected(CallRef callReference)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, "ParkedSelected cannot be performed in this state", "ActionParkedSelected");
            return null;
        }

        public override IActiveCallState ActionUnPark(CallRef callReference)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, "UnParkCall cannot be performed in this state", "ActionUnPark");
            return null;
        }

        /// <summary>
        /// Contact selection from search is also ignored in this state.
        /// </summary>
        public override IActiveCallState OnSearchContactSelected(IDetailedContact skypeContact)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, skypeContact.ToString(), "OnSearchContactSelected");
            return null;
        }

        public override bool IsActiveCall(ISkypeCall call)
        {
            return CanHandle(call, HandleTypes.All);
        }

        /// <summary>
        /// type is not checked; true for any call whose reference matches one in the connected
        /// list.
        /// </summary>
        public override bool CanHandle(ISkypeCall call, HandleTypes type)
        {
            return m_context.Connected.Any(c => c.CallReference == call.CallReference);
        }
    }
}
