/*
 * Base behaviour for states in which no call is active. Each handler logs the event, asks the
 * inactive call inspector for a held or parked call by its reference, points the layout state
 * machine at that call, and gets the next state from the state factory around a context for that
 * call. A reference that matches no held or parked call is logged as a warning and null is
 * returned, with no layout change. Derived states add their own handling on top of these.
 */
using System.Linq;

using Contracts;
using Contracts.Call_Manager.Interfaces;
using Contracts.Skype_Connector.Enums;
using Contracts.Skype_Connector.Interfaces;

using Call.Manager.ActiveCallStateMachine.Contexts;
using Call.Manager.Call_Repository;
using Call.Manager.Call_Repository.Enum;

namespace Call.Manager.ActiveCallStateMachine.ActiveCallStates
{
    /// <summary>
    /// 	Provides the default implementation of no active calls, with no no-calls persisting contact.
    /// </summary>
    internal abstract class ActiveCallNoActiveCallsBase : ActiveCallStateBase
    {
        #region Construction

        protected ActiveCallNoActiveCallsBase(ILogger logger, IActiveCallStateParameters stateParams) : base(logger, stateParams)
        {
        }

        #endregion

        #region Methods

        #region IActiveCallState (Overridden methods)

        #region Skype Events

        /// <summary>
        /// A call that goes on hold while none is active becomes the focus: the layout shows it as
        /// a related call, and the next state is the held state wrapping it.
        /// </summary>
        public override IActiveCallState OnHold(ISkypeCall skypeCall)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, skypeCall.ToString(), "OnHold");

            StateParams.LayoutStateMachine.TransitionState(l => l.OnRelatedCall(skypeCall, skypeCall.MenuBuilder));

            return StateParams.StateFactory.CreateActiveCallHeld(new ActiveCallSingleContext(skypeCall));
        }

        #endregion

        #region User Actions

        /// <summary>
        /// Selecting a held call only moves focus to it. Nothing is sent to the connector, so the
        /// call stays held.
        /// </summary>
        public override IActiveCallState ActionHeldSelected(CallRef callReference)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, callReference.ToString(), "ActionHeldSelected");

            // find the held call, then we are at it
            var newHeld = StateParams.InactiveCallInspector.FindHeldCall(callReference);
            // Null means the inspector has no held call under this reference, which covers stale
            // or wrong references.
            if (newHeld != null)
            {
                StateParams.LayoutStateMachine.TransitionState(l => l.OnRelatedCall(newHeld, newHeld.MenuBuilder));
                
                return StateParams.StateFactory.CreateActiveCallHeld(new ActiveCallSingleContext(newHeld));
            }

            Logger.Warning("Call:<{0}> is not a held call, ignoring selection", callReference);
            return null;
        }

        /// <summary>
        /// This works like ActionHeldSelected but also asks the connector to unhold the call. The
        /// state returned is still the held state, not a connected one.
        /// </summary>
        public override IActiveCallState ActionUnHoldCall(CallRef callReference)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, callReference.ToString(), "ActionUnHoldCall");

			// find the held call, ask to unhold it
			var newHeld = StateParams.InactiveCallInspector.FindHeldCall(callReference);
			if (newHeld != null)
			{
				StateParams.LayoutStateMachine.TransitionState(l => l.OnRelatedCall(newHeld, newHeld.MenuBuilder));
                // The unhold request goes out only after the layout has switched to the call.
                StateParams.Connector.UnHoldCall(callReference);

                return StateParams.StateFactory.CreateActiveCallHeld(new ActiveCallSingleContext(newHeld));
            }

			Logger.Warning("Call:<{0}> is not a held call, ignoring selection", callReference);
			return null;
        }

        /// <summary>
        /// The outcome depends on whether the parked call carries the contact it was parked for.
        /// With one, the call becomes primary and shows that contact in a parked-for state. Without
        /// one, it is shown as a related call in the plain parked state.
        /// </summary>
        public override IActiveCallState ActionParkedSelected(CallRef callReference)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, callReference.ToString(), "ActionParkedSelected");

            var newParked = StateParams.InactiveCallInspector.FindParkedCall(callReference);
            if (newParked != null)
            {
                // This is the contact the call was parked for, read from the call's data. Null
                // selects the plain parked path below.
                var contact = newParked.GetCallData(CallDataContactType.ParkForContact);
                if (contact != null)
                {
                    // FirstOrDefault attaches null if the contact has no display names, rather
                    // than throwing.
                    newParked.AttachCallInformation(CallInformationType.ParkedFor, contact.DisplayNames.FirstOrDefault());

                    // resolve into correct contacts
                    var detailedContact = StateParams.ContactFactory.CreateDetailedContact(contact, a => { });
                    // The call is made primary first, then the detailed contact is selected with
                    // the same menu builder. The parked-for context keeps both the call and that
                    // contact.
                    StateParams.LayoutStateMachine.TransitionState(l => l.OnPrimaryCall(newParked, newParked.MenuBuilder));
                    StateParams.LayoutStateMachine.TransitionState(l => l.OnDetailedContactSelected(detailedContact, newParked.MenuBuilder));

                    return StateParams.StateFactory.CreateActiveCallParkedFor(new ActiveCallWithContactContext(newParked, detailedContact));
                }
                else
                {
                    // With no park-for contact, the call is handled like a held call: it is shown
                    // as related and wrapped in a single-call context.
                    StateParams.LayoutStateMachine.TransitionState(l => l.OnRelatedCall(newParked, newParked.MenuBuilder));

                    return StateParams.StateFactory.CreateActiveCallParked(new ActiveCallSingleContext(newParked));
                }
            }

            Logger.Warning("Call:<{0}> is not a parked call, ignoring selection", callReference);
            return null;
        }

        /// <summary>
        /// Both branches return null, so this handler never creates a state itself. It only sends
        /// the unpark request to the connector.
        /// </summary>
        public override IActiveCallState ActionUnPark(CallRef callReference)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, callReference.ToString(), "ActionUnPark");

            var newParked = StateParams.InactiveCallInspector.FindParkedCall(callReference);
            if (newParked != null)
            {
                // The retrieve URI stored in the call's data is passed to the connector unchanged.
                var safeRetrieveUri = newParked.GetCallData(CallDataStringType.ParkSafeRetrieveUri);
                StateParams.Connector.UnParkCall(callReference, safeRetrieveUri);
                return null;
            }
            else
            {
                Logger.Warning("Call:<{0}> is not a parked call, ignoring unpark the call", callReference);
                return null;
            }
        }

        /// <summary>
        /// No call counts as active in these states, whatever call is passed in.
        /// </summary>
        public override bool IsActiveCall(ISkypeCall call)
        {
            return false;
        }

        /// <summary>
        /// Every call and every handle type is accepted here.
        /// </summary>
        public override bool CanHandle(ISkypeCall call, HandleTypes type)
        {
            return true;
        }

        #endregion

        #endregion

        #endregion
    }
}
