/*
 * Keeps a contact picked from search while no call is active, and decides what happens to that
 * contact when calls or further search events arrive. Search events for another contact Id are
 * ignored, except a new selection, which replaces this state with one holding the new contact.
 * When a call is notified or connects, the contact is carried into the next state. When a call
 * starts connecting or a call is picked or answered from the inactive list, the detailed contact
 * is removed from the layout. Cancelling the search or clicking the background clears the contact
 * and returns to the plain no-active-calls state.
 */
using Call.Manager.ActiveCallStateMachine.Contexts;
using Call.Manager.Call_Repository;

using Contracts;
using Contracts.Call_Manager.Interfaces;

namespace Call.Manager.ActiveCallStateMachine.ActiveCallStates
{
    /// <summary>
    /// 	Provides the default implementation of no active calls, with a no-calls persisting contact.
    /// </summary>
    internal sealed class ActiveCallNoActiveCallsWithContact : ActiveCallNoActiveCallsBase
    {
        #region Data

        /// <summary>
        /// The contact is fixed for the life of this instance. Choosing a different contact creates
        /// a new state instance instead of changing this field.
        /// </summary>
        private readonly ActiveCallContactContext m_context;

        #endregion

        #region Construction

        public ActiveCallNoActiveCallsWithContact(ILogger logger, IActiveCallStateParameters stateParams, ActiveCallContactContext context) : base(logger, stateParams)
        {
            // There is no null check here, yet every search handler reads
            // m_context.Contact.Contact.Id.
            m_context = context;
        }

        #endregion

        #region Methods

        #region IActiveCallState (Overridden methods)

        /// <summary>
        /// Contacts are compared by Contact.Id only. A different Id is shown in the layout and
        /// produces a new state that holds that contact.
        /// </summary>
        public override IActiveCallState OnSearchContactSelected(IDetailedContact skypeContact)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, skypeContact.ToString(), "OnSearchContactSelected");

            if (skypeContact.Contact.Id.Equals(m_context.Contact.Contact.Id))
            {
                // Selecting the same contact repeatedly has no effect
                return null;
            }

            // MenuBuilders.None is used because there is no call whose menu could be offered.
            StateParams.LayoutStateMachine.TransitionState(l => l.OnDetailedContactSelected(skypeContact, StateParams.MenuBuilders.None));

            return StateParams.StateFactory.CreateActiveCallNoActiveCallsWithContact(new ActiveCallContactContext(skypeContact));
        }

        /// <summary>
        /// This always returns null, so the state never changes here. If contact A is held, an
        /// update for A refreshes the display, while an update for B is dropped.
        /// </summary>
        public override IActiveCallState OnSelectedSearchContactChanged(IDetailedContact skypeContact)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, skypeContact.ToString(), "OnSelectedSearchContactChanged");

            if (skypeContact.Contact.Id.Equals(m_context.Contact.Contact.Id))
            {
                // only display updated details if selected contacts are the same
                StateParams.LayoutStateMachine.TransitionState(l => l.OnDetailedContactSelected(skypeContact, StateParams.MenuBuilders.None));
            }

            return null;
        }

        /// <summary>
        /// An endpoint address for any other contact Id is ignored, and the state is kept.
        /// </summary>
        public override IActiveCallState OnSearchContactEndpointSelected(IDetailedContact skypeContact, string address)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, skypeContact.ToString(), "OnSearchContactEndpointSelected");

            if (skypeContact.Contact.Id.Equals(m_context.Contact.Contact.Id))
            {
                // only action endpoint address when for the same contact
                StateParams.LayoutStateMachine.TransitionState(l => l.OnDetailedContactEndpointSelected(skypeContact, address));
            }

            return null;
        }

        /// <summary>
        /// The queryId is only logged and does not affect what happens.
        /// </summary>
        public override IActiveCallState OnSearchCancelled(int queryId)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, string.Format("QueryId:<{0}>", queryId), "OnSearchCancelled");

            // The detailed contact is removed and the contact group is shown before the
            // clear-search event is raised.
            StateParams.LayoutStateMachine.TransitionState(l => l.OnRemoveDetailedContact(StateParams.MenuBuilders.None));
            StateParams.Groups.ShowContactGroup();

            // Order is important as this layout event leads to a state transition
            StateParams.ContactEventBrokerInternal.RaiseClearSearch();

            return StateParams.StateFactory.CreateActiveCallNoActiveCalls();
        }

        #region Skype Events

        /// <summary>
        /// An incoming notified call becomes the primary call and is added to recents. The offering
        /// state keeps both that call and the held contact.
        /// </summary>
        public override IActiveCallState OnNotified(ISkypeCall skypeCall)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, skypeCall.ToString(), "OnNotified");

            StateParams.LayoutStateMachine.TransitionState(l => l.OnPrimaryCall(skypeCall, skypeCall.MenuBuilder));
            // The call goes to recents before the next state is created.
            StateParams.Groups.DoRecents(skypeCall);

            return StateParams.StateFactory.CreateActiveCallOfferingWithContact(new ActiveCallWithContactContext(skypeCall, m_context.Contact));
        }

        /// <summary>
        /// The detailed contact is removed before the call is shown as primary. The ringback state
        /// holds only the call, so the contact is dropped.
        /// </summary>
        public override IActiveCallState OnConnecting(ISkypeCall skypeCall)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, skypeCall.ToString(), "OnConnecting");

            StateParams.LayoutStateMachine.TransitionState(l => l.OnRemoveDetailedContact(StateParams.MenuBuilders.None));
            StateParams.LayoutStateMachine.TransitionState(l => l.OnPrimaryCall(skypeCall, skypeCall.MenuBuilder));

            return StateParams.StateFactory.CreateActiveCallRingback(new ActiveCallSingleContext(skypeCall));
        }

        /// <summary>
        /// A call reaching connected from this state is counted as outgoing. The contact stays
        /// paired with it in the connected state.
        /// </summary>
        public override IActiveCallState OnConnected(ISkypeCall skypeCall)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, skypeCall.ToString(), "OnConnected");

            StateParams.LayoutStateMachine.TransitionState(l => l.OnPrimaryCall(skypeCall, skypeCall.MenuBuilder));
            StateParams.Statistics.HandledCall(skypeCall, Contracts.CallHistory.Data.CallDirection.Outgoing);

            return StateParams.StateFactory.CreateActiveCallConnectedWithContact(new ActiveCallWithContactContext(skypeCall, m_context.Contact));
        }

        #endregion

        #region User Actions

        /// <summary>
        /// An offering call picked from the inactive list becomes primary, then the detailed
        /// contact is removed using that call's menu builder. The offering state that follows holds
        /// only the call.
        /// </summary>
        public override IActiveCallState ActionOfferingSelected(CallRef callReference)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, callReference.ToString(), "ActionOfferingSelected");

            // find the offering call, then we may be at it
            var newOffer = StateParams.InactiveCallInspector.FindOfferingCall(callReference);
            if (newOffer != null)
            {
                StateParams.LayoutStateMachine.TransitionState(l => l.OnPrimaryCall(newOffer, newOffer.MenuBuilder));
                StateParams.LayoutStateMachine.TransitionState(l => l.OnRemoveDetailedContact(newOffer.MenuBuilder));

                // Recents are updated for the selected offering call, as they are in OnNotified.
                StateParams.Groups.DoRecents(newOffer);

                return StateParams.StateFactory.CreateActiveCallOffering(new ActiveCallSingleContext(newOffer));
            }
            
            Logger.Warning("Call:<{0}> is not an offering call, ignoring selection", callReference);
            return null;
        }

        /// <summary>
        /// This follows ActionOfferingSelected but does not update recents, and it returns the
        /// ringback state.
        /// </summary>
        public override IActiveCallState ActionRingbackSelected(CallRef callReference)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, callReference.ToString(), "ActionRingbackSelected");

            // find the ringback call, then we are at it
            var newRingback = StateParams.InactiveCallInspector.FindRingbackCall(callReference);
            if (newRingback != null)
            {
                StateParams.LayoutStateMachine.TransitionState(l => l.OnPrimaryCall(newRingback, newRingback.MenuBuilder));
                StateParams.LayoutStateMachine.TransitionState(l => l.OnRemoveDetailedContact(newRingback.MenuBuilder));
                
                return StateParams.StateFactory.CreateActiveCallRingback(new ActiveCallSingleContext(newRingback));
            }

            Logger.Warning("Call:<{0}> is not a ringback call, ignoring selection", callReference);
            return null;
        }

        /// <summary>
        /// This is the same sequence as ActionOfferingSelected plus an answer request to the
        /// connector, placed after the layout changes and before recents. The state returned is the
        /// offering state, not a connected one.
        /// </summary>
        public override IActiveCallState ActionAnswerCall(CallRef callReference)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, callReference.ToString(), "ActionAnswerCall");

            // find the offering call, then we may be at it
            var newOffer = StateParams.InactiveCallInspector.FindOfferingCall(callReference);
            if (newOffer != null)
            {
                StateParams.LayoutStateMachine.TransitionState(l => l.OnPrimaryCall(newOffer, newOffer.MenuBuilder));
                StateParams.LayoutStateMachine.TransitionState(l => l.OnRemoveDetailedContact(newOffer.MenuBuilder));
                StateParams.Connector.AnswerCall(callReference);

                StateParams.Groups.DoRecents(newOffer);

                return StateParams.StateFactory.CreateActiveCallOffering(new ActiveCallSingleContext(newOffer));
            }

            Logger.Warning("Call:<{0}> is not an offering call, ignoring selection", callReference);
            return null;
        }

        /// <summary>
        /// This clears the contact the same way OnSearchCancelled does but does not call
        /// ShowContactGroup.
        /// </summary>
        public override IActiveCallState ActionBackgroundClick()
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, string.Empty, "ActionBackgroundClick");

            StateParams.LayoutStateMachine.TransitionState(l => l.OnRemoveDetailedContact(StateParams.MenuBuilders.None));

            // Order is important as this layout event leads to a state transition
            StateParams.ContactEventBrokerInternal.RaiseClearSearch();

            return StateParams.StateFactory.CreateActiveCallNoActiveCalls();
        }

        #endregion

        #endregion

        #endregion
    }
}
