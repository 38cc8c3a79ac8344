/*
 * Tracks a supervised transfer in which the primary call is on hold and the consultative call is
 * still ringing back, with both legs kept in one shared context. When the consultative leg
 * connects, the machine moves on to the held-primary, connected-consultative state. When either
 * leg disconnects, the transfer collapses into a single-call state for the surviving call. A
 * cancel drops the consultative leg and unholds the primary. Each handler logs the event, updates
 * the layout state machine and then returns the factory's next state, or null when no new state is
 * produced.
 */
using Call.Manager.ActiveCallStateMachine.Contexts;
using Call.Manager.Call_Repository;
using Contracts;
using Contracts.Call_Manager.Interfaces;

namespace Call.Manager.ActiveCallStateMachine.ActiveCallStates
{
    sealed class ActiveCallSupervisedTransferOnHoldPrimaryRingbackConsultative : ActiveCallStateBase
    {
        /// <summary>
        /// The factory call in OnConnected receives this same context object rather than a new one,
        /// so PrimaryCall and ConsultativeCall keep their identities into the next transfer state.
        /// </summary>
        private readonly ActiveCallWithSupervisedTransferContext m_context;

        public ActiveCallSupervisedTransferOnHoldPrimaryRingbackConsultative(ILogger logger, IActiveCallStateParameters stateParams, ActiveCallWithSupervisedTransferContext context)
            : base(logger, stateParams)
        {
            m_context = context;
        }

        /// <summary>
        /// The reported call is not compared with either leg, so any connection seen in this state
        /// is treated as the consultative leg answering.
        /// </summary>
        public override IActiveCallState OnConnected(ISkypeCall skypeCall)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, skypeCall.ToString(), "OnConnected");

            // The held primary goes into the primary slot with no menu before the consultative
            // call is shown as the active related call carrying the supervised-transfer menu.
            StateParams.LayoutStateMachine.TransitionState(l =>
                l.OnPrimaryCall(m_context.PrimaryCall, StateParams.MenuBuilders.None));
            StateParams.LayoutStateMachine.TransitionState(l =>
                l.OnRelatedCallActive(m_context.ConsultativeCall, StateParams.MenuBuilders.SupervisedTransfer));

            return StateParams.StateFactory.CreateActiveCallSupervisedTransferOnHoldPrimaryConnectedConsultative(m_context);
        }

        public override IActiveCallState OnDisconnected(ISkypeCall skypeCall)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, skypeCall.ToString(), "OnDisconnected");

            // The consultative leg ended while still ringing back, so the transfer is abandoned
            // and only the held primary remains.
            if (skypeCall.CallReference == m_context.ConsultativeCall.CallReference)
            {
                StateParams.LayoutStateMachine.TransitionState(l => l.OnPrimaryCallRemoved(skypeCall, StateParams.MenuBuilders.None));

                StateParams.Groups.ShowContactGroup();

                // The held-call collection's own instance is preferred over the context copy, so
                // the layout and the new held state use the object that collection tracks, with
                // its current MenuBuilder.
                ISkypeCall primaryHeld = StateParams.InactiveCallInspector.FindHeldCall(m_context.PrimaryCall.CallReference);
                if (primaryHeld != null)
                {
                    StateParams.LayoutStateMachine.TransitionState(l => l.OnRelatedCall(primaryHeld, primaryHeld.MenuBuilder));
                    return StateParams.StateFactory.CreateActiveCallHeld(new ActiveCallSingleContext(primaryHeld));
                }
                else
                {
                    // When the lookup returns null, the context's primary call is used instead, so
                    // both branches still end in a held state for the primary call.
                    Logger.Warning("Cannot find the primary held call <{0}> from held call collection, so show the primary call anyway",
                        m_context.PrimaryCall.CallReference);
                    StateParams.LayoutStateMachine.TransitionState(l => l.OnRelatedCall(m_context.PrimaryCall, m_context.PrimaryCall.MenuBuilder));
                    return StateParams.StateFactory.CreateActiveCallHeld(new ActiveCallSingleContext(m_context.PrimaryCall));
                }
            }
            else if (skypeCall.CallReference == m_context.PrimaryCall.CallReference)
            {
                // The primary caller hung up, so there is nothing left to transfer: the related
                // slot is cleared, the still-ringing consultative call is dropped and the machine
                // moves to a ringback state built around that call.
                Logger.Warning("Caller has hung up the primary call <{0}>", m_context.PrimaryCall.CallReference);
                StateParams.LayoutStateMachine.TransitionState(l => l.OnRelatedCallRemoved(skypeCall));
                StateParams.Groups.ShowContactGroup();
                StateParams.Connector.DropCall(m_context.ConsultativeCall.CallReference);
                return StateParams.StateFactory.CreateActiveCallRingback(new ActiveCallSingleContext(m_context.ConsultativeCall));
            }

            // A disconnect matching neither leg is logged as an error, and null is returned
            // instead of a new state.
            Logger.Error("Unable to handle an unknown disconnected call <{0}> in this state <{1}>", skypeCall.CallReference, GetType().Name);

            return null;
        }

        /// <summary>
        /// Only the consultative leg can be cancelled: it is dropped and the primary is taken off
        /// hold. Any other reference is logged and ignored. Both branches return null, so any
        /// change of state has to come from a later event, such as OnDisconnected for the dropped
        /// leg.
        /// </summary>
        public override IActiveCallState ActionDestinationCancel(CallRef callReference)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, callReference.ToString(), "ActionDestinationCancel");

            if (m_context.ConsultativeCall.CallReference == callReference)
            {
                StateParams.Connector.DropCall(m_context.ConsultativeCall.CallReference);
                StateParams.Connector.UnHoldCall(m_context.PrimaryCall.CallReference);
            }
            else
            {
                Logger.Warning("Call:<{0}> is not consultative:<{1}> call, ignoring Cancel command",
                    callReference,
                    m_context.ConsultativeCall.CallReference);
            }
            return null;
        }

        public override IActiveCallState OnSearchContactSelected(IDetailedContact skypeContact)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, skypeContact.ToString(), "OnSearchContactSelected");

            return null;
        }

        /// <summary>
        /// This handler and the ones below it only log that the action is refused and return null,
        /// leaving both calls untouched.
        /// </summary>
        public override IActiveCallState ActionHeldSelected(CallRef callReference)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, "HeldSelected cannot be performed in this state", "ActionHeldSelected");

            return null;
        }

        public override IActiveCallState ActionUnHoldCall(CallRef callReference)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, "UnHoldCall cannot be performed in this state", "ActionUnHoldCall");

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

        public override IActiveCallState ActionOfferingSelected(CallRef callReference)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, "OfferingSelected cannot be performed in this state", "ActionOfferingSelected");

            return null;
        }

        public override IActiveCallState ActionRingbackSelected(CallRef callReference)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, "RingbackSelected cannot be performed in this state", "ActionRingbackSelected");

            return null;
        }

        public override IActiveCallState ActionAnswerCall(CallRef callReference)
        {
            StateParams.ActiveCallStateMachine.LogStateEvent(this, "AnswerCall cannot be performed in this state", "ActionAnswerCall");

            return null;
        }

        #region Methods and properties that report information about the current state

        public override bool IsActiveCall(ISkypeCall call)
        {
            return CanHandle(call, HandleTypes.All);
        }

        /// <summary>
        /// The HandleTypes argument is not consulted. Both legs count as handled only once a
        /// consultative call exists; with a null ConsultativeCall the result is false even for the
        /// primary call.
        /// </summary>
        public override bool CanHandle(ISkypeCall call, HandleTypes type)
        {
            return (m_context.ConsultativeCall != null &&
                (m_context.PrimaryCall.CallReference == call.CallReference ||
                m_context.ConsultativeCall.CallReference == call.CallReference));
        }

        public override bool IsInSupervisedTransfer
        {
            get { return true; }
        }

        #endregion
    }
}
