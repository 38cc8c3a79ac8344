/*
 * Keeps the Skype client's logged-in behaviour: it takes connector callbacks about conversations
 * and user actions from the UI, and sends each one on to the collaborators reached through the
 * state parameters. A conversation callback first gets the call from the context's call repository
 * by call reference, then tells the call object its new state, then informs the inactive call
 * manager, the active-call state machine, statistics or the application event broker, in an order
 * that varies by event. Actions either go straight to the connector as commands or become
 * transitions of the active-call state machine, which decides their effect. Group and search
 * events go to the group service or the active-call machine. Of the state-returning handlers here,
 * only the not-logged-on and Skype-not-loaded callbacks return a new state object. Every other
 * handler returns null.
 */
using System;
using System.Diagnostics;
using System.Text;
using Call.Manager.ActiveCallStateMachine;
using Call.Manager.Call_Repository;
using Call.Manager.Call_Repository.Enum;
using Call.Manager.LayoutStateMachine;
using Call.Manager.SkypeClientStateMachine.Contexts;
using Contracts;
using Contracts.Call_Manager.Interfaces;
using Contracts.CallHistory.Data;
using Contracts.ContactNotification;
using Contracts.EventBroker;
using Contracts.Skype_Connector.Enums;
using Contracts.Skype_Connector.Interfaces;
using SQLLite.CallHistory.Data;

namespace Call.Manager.SkypeClientStateMachine.SkypeClientStates
{
    /// <summary>
    /// The callback and action members override base-class members. The base class holds the
    /// logger, the state factory and the state parameters used throughout.
    /// </summary>
    internal class SkypeClientLoggedIn : SkypeClientStateBase
    {
        /// <summary>
        /// Supplies the call repository, the one store that every conversation callback here reads
        /// or refreshes by call reference.
        /// </summary>
        readonly SkypeClientLoggedInContext m_context;
        /// <summary>
        /// Used only by the two notify-me actions, to start or cancel tracking of a contact.
        /// </summary>
        readonly IContactTrackingService m_contactTrackingService;

        public SkypeClientLoggedIn(ISkypeClientStateParameters stateParams,
                                    SkypeClientLoggedInContext context,
                                    ISkypeClientStateFactory stateFactory,
                                    IContactTrackingService contactTrackingService,
                                    ILogger logger)
            : base(logger, stateFactory, stateParams)
        {
            m_context = context;
            m_contactTrackingService = contactTrackingService;
        }

        #region Skype Connector Callback Handling

        /// <summary>
        /// The health state is raised and the UI cleared before the logged-out state is built. That
        /// state gets a fresh not-connected context, so the logged-in context and its repository
        /// are not passed on to it.
        /// </summary>
        public override ISkypeClientState OnUserNotLoggedOn()
        {
            StateParams.SkypeClientMachine.LogStateEvent(this, "", "OnUserNotLoggedOn");
            StateParams.HealthStateEventBroker.RaiseApplicationStateChanged(ApplicationState.UserNotLoggedIn);
            StateParams.ApplicationEventBroker.RaiseClearUI();
            return StateFactory.CreateSkypeClientLoggedOut(new SkypeClientNotConnectedContext());
        }

        /// <summary>
        /// Mirrors OnUserNotLoggedOn, but reports ClientShutdown and returns the shutdown state,
        /// again with a new not-connected context.
        /// </summary>
        public override ISkypeClientState OnSkypeNotLoaded()
        {
            StateParams.SkypeClientMachine.LogStateEvent(this, "", "OnSkypeNotLoaded");
            StateParams.HealthStateEventBroker.RaiseApplicationStateChanged(ApplicationState.ClientShutdown);
            StateParams.ApplicationEventBroker.RaiseClearUI();
            return StateFactory.CreateSkypeClientShutdown(new SkypeClientNotConnectedContext());
        }

        /// <summary>
        /// The raw Skype contact is wrapped by the contact factory as the self contact before it is
        /// broadcast. No call or state changes.
        /// </summary>
        public override ISkypeClientState OnSelfChanged(ISkypeContact self)
        {
            StateParams.SkypeClientMachine.LogStateEvent(this, "", "OnSelfChanged");
            StateParams.ApplicationEventBroker.RaiseSelfChanged(StateParams.ContactFactory.CreateSelfContact(self));
            return null;
        }



        /// <summary>
        /// Only drops the repository entry for the reference. No manager or state machine is told
        /// here, so any cleanup they need must already have happened in OnDisconnected.
        /// </summary>
        public override ISkypeClientState OnTerminated(ISkypeConversation skypeConversation)
        {
            m_context.CallRepository.RemoveCall(skypeConversation.CallReference);
            return null;
        }

        /// <summary>
        /// Uses FindCall rather than UpdateCall. A disconnect for a reference the repository does
        /// not hold is ignored and nothing downstream is notified.
        /// </summary>
        public override ISkypeClientState OnDisconnected(ISkypeConversation skypeConversation)
        {
            ISkypeCall call = m_context.CallRepository.FindCall(skypeConversation.CallReference);
            if (call == null)
            {
                return null;
            }

            // When a supervised transfer is running, the inactive call manager is told it stopped
            // before the call object itself changes state.
            if (StateParams.ActiveCallStateMachine.QueryState(a => a.IsInSupervisedTransfer))
            {
                StateParams.InactiveCallManager.OnSupervisedTransferStopped(call);
            }

            call.OnDisconnected();
            // The active-call machine is driven only when this call is its active call. A
            // disconnect of any other call reaches only the inactive manager below.
            if (StateParams.ActiveCallStateMachine.QueryState(a => a.IsActiveCall(call)))
            {
                StateParams.ActiveCallStateMachine.TransitionState(a => a.OnDisconnected(call));
            }

            // Reached for every call the repository found, whichever branches ran above.
            StateParams.InactiveCallManager.OnDisconnected(call);
            return null;
        }

        /// <summary>
        /// The repository entry is refreshed from the conversation first, so the call object passed
        /// on carries the latest conversation data.
        /// </summary>
        public override ISkypeClientState OnConnecting(ISkypeConversation skypeConversation)
        {
            ISkypeCall call = m_context.CallRepository.UpdateCall(skypeConversation);

            call.OnConnecting();

            StateParams.ApplicationEventBroker.RaiseApplicationFocus();

            // Exactly one of the two receives the connecting call. The active-call machine takes
            // it when it reports it can handle a Connecting call, and otherwise the inactive call
            // manager does.
            if (StateParams.ActiveCallStateMachine.QueryState(h => h.CanHandle(call, HandleTypes.Connecting)))
            {
                StateParams.ActiveCallStateMachine.TransitionState(a => a.OnConnecting(call));
            }
            else
            {
                // The flag is the negation of the supervised-transfer query. During a supervised
                // transfer the inactive manager receives false, and otherwise true.
                StateParams.InactiveCallManager.OnConnecting(call, !StateParams.ActiveCallStateMachine.QueryState(a => a.IsInSupervisedTransfer));
            }

            return null;
        }

        /// <summary>
        /// Sorts the notified call into at most one of three cases, checked in order: recalled,
        /// delegated, or a new offering counted in statistics.
        /// </summary>
        public override ISkypeClientState OnNotified(ISkypeConversation skypeConversation)
        {
            ISkypeCall call = m_context.CallRepository.UpdateCall(skypeConversation);

            call.OnNotified();

            string message;
            // A recalled call takes precedence, and the message returned by IsRecalled is attached
            // as its recalled information. A call that is both recalled and delegated is therefore
            // marked only as recalled.
            if (skypeConversation.IsRecalled(out message))
            {
                call.AttachCallInformation(CallInformationType.Recalled, message);
            }
            else if (skypeConversation.CheckCallFlag(CallFlag.CallIsDelegated))
            {
                // The delegator's name is preferred. The URI is used only when the name comes back
                // null, because ?? does not replace an empty string.
                call.AttachCallInformation(CallInformationType.Delegated, 
                    skypeConversation.GetCallData(CallDataStringType.DelegatorName) 
                    ?? skypeConversation.GetCallData(CallDataStringType.DelegatorUri));
            }
            else
            {
                // Only calls that are neither recalled nor delegated are counted as offering calls
                // in statistics.
                StateParams.Statistics.OfferingCall(call);
            }

            // The inactive manager is told about every notified call, before focus is raised and
            // before the active-call machine is consulted.
            StateParams.InactiveCallManager.OnNotified(call);

            StateParams.ApplicationEventBroker.RaiseApplicationFocus();

            // As for a hold, the active-call machine is driven when the call is its active call or
            // when it reports it can handle a notified call.
            if (StateParams.ActiveCallStateMachine.QueryState(a => a.CanHandle(call, HandleTypes.Notified))
                || StateParams.ActiveCallStateMachine.QueryState(a => a.IsActiveCall(call)))
            {
                StateParams.ActiveCallStateMachine.TransitionState(a => a.OnNotified(call));
            }

            return null;
        }

        /// <summary>
        /// Unlike the connecting and notified callbacks, the active-call machine is transitioned
        /// unconditionally here, after the inactive manager has been told.
        /// </summary>
        public override ISkypeClientState OnConnected(ISkypeConversation skypeConversation)
        {
            ISkypeCall call = m_context.CallRepository.UpdateCall(skypeConversation);

            call.OnConnected();

            StateParams.InactiveCallManager.OnConnected(call);

            StateParams.ApplicationEventBroker.RaiseApplicationFocus();
            // Search focus is raised as well as application focus, which only the connected
            // callback does.
            StateParams.ApplicationEventBroker.RaiseSearchFocus();

            StateParams.ActiveCallStateMachine.TransitionState(a => a.OnConnected(call));

            return null;
        }

        /// <summary>
        /// The inactive manager is told first for every held call, with the same negated
        /// supervised-transfer flag as in OnConnecting.
        /// </summary>
        public override ISkypeClientState OnHold(ISkypeConversation skypeConversation)
        {
            ISkypeCall call = m_context.CallRepository.UpdateCall(skypeConversation);

            call.OnHold();

            StateParams.InactiveCallManager.OnHold(call, !StateParams.ActiveCallStateMachine.QueryState(a => a.IsInSupervisedTransfer));

            // The active-call machine is driven if the held call is its active call or if it
            // reports it can handle a Hold for that call.
            if ((StateParams.ActiveCallStateMachine.QueryState(a => a.IsActiveCall(call))
                || (StateParams.ActiveCallStateMachine.QueryState(a => a.CanHandle(call, HandleTypes.Hold)))))
            {
                StateParams.ActiveCallStateMachine.TransitionState(a => a.OnHold(call));
            }

            return null;
        }

        /// <summary>
        /// Only hands the destination contact to the call object. No manager or machine hears about
        /// it until OnTransferring, which later passes call.TransferDestination to the inactive
        /// manager.
        /// </summary>
        public override ISkypeClientState OnPreparingToTransfer(ISkypeConversation skypeConversation,
                                                        ISkypeContact contact)
        {
            ISkypeCall call = m_context.CallRepository.UpdateCall(skypeConversation);

            call.OnPreparingToTransfer(contact);

            return null;
        }

        public override ISkypeClientState OnTransferring(ISkypeConversation skypeConversation)
        {
            ISkypeCall call = m_context.CallRepository.UpdateCall(skypeConversation);

            // As in OnDisconnected, a running supervised transfer is reported as stopped before
            // the call itself changes state.
            if (StateParams.ActiveCallStateMachine.QueryState(a => a.IsInSupervisedTransfer))
            {
                StateParams.InactiveCallManager.OnSupervisedTransferStopped(call);
            }

            call.OnTransferring();

            // The inactive manager receives the call's transfer destination, and then the
            // active-call machine is transitioned unconditionally.
            StateParams.InactiveCallManager.OnTransferring(call, call.TransferDestination);
            StateParams.ActiveCallStateMachine.TransitionState(a => a.OnTransferring(call));

            return null;
        }

        /// <summary>
        /// The call is marked parked before the inactive manager is told. The instant-message
        /// notification for the park goes out through the connector last.
        /// </summary>
        public override ISkypeClientState OnParkOrbit(ISkypeConversation skypeConversation)
        {
            ISkypeCall call = m_context.CallRepository.UpdateCall(skypeConversation);
            call.OnParked();
            
            StateParams.InactiveCallManager.OnParkOrbit(call);

            StateParams.Connector.ImNotifyOnParkOrbit(skypeConversation);

            return null;
        }

        /// <summary>
        /// Unlike OnParkOrbit, no state method is called on the call object here. Only the inactive
        /// manager and the connector's instant-message notification are involved.
        /// </summary>
        public override ISkypeClientState OffParkOrbit(ISkypeConversation skypeConversation)
        {
            ISkypeCall call = m_context.CallRepository.UpdateCall(skypeConversation);
            StateParams.InactiveCallManager.OffParkOrbit(call);
            StateParams.Connector.ImNotifyOffParkOrbit(skypeConversation);

            return null;
        }


        /// <summary>
        /// The FindCall guard makes the event a no-op for unknown references. Only a call already
        /// in the repository is refreshed through UpdateCall.
        /// </summary>
        public override ISkypeClientState OnCallParticipantContactChanged(ISkypeConversation skypeConversation)
        {
            ISkypeCall call = m_context.CallRepository.FindCall(skypeConversation.CallReference);
            if (call == null)
            {
                return null;
            }

            call = m_context.CallRepository.UpdateCall(skypeConversation);

            // This event drives the layout state machine rather than the active-call machine.
            StateParams.LayoutStateMachine.TransitionState(a => a.OnCallParticipantContactChanged(call));

            return null;
        }

        #endregion

        #region Actions

        /// <summary>
        /// Drop and hold are direct connector commands. Neither touches the repository or the state
        /// machines.
        /// </summary>
        public override void ActionDropCall(CallRef callReference)
        {
            StateParams.SkypeClientMachine.LogStateEvent(this, "", "ActionDropCall");
            StateParams.Connector.DropCall(callReference);
        }

        public override void ActionHoldCall(CallRef callReference)
        {
            StateParams.SkypeClientMachine.LogStateEvent(this, "", "ActionHoldCall");
            StateParams.Connector.HoldCall(callReference);
        }

        /// <summary>
        /// The connector join is issued first. Statistics are written afterwards only when both
        /// references are in the repository, recording the active call as transferred to the held
        /// call's participant.
        /// </summary>
        public override void ActionJoinCalls(CallRef activeCallRef, CallRef heldCallRef)
        {
            StateParams.SkypeClientMachine.LogStateEvent(this, "", "ActionJoinCalls");

            StateParams.Connector.JoinCalls(activeCallRef, heldCallRef);

            ISkypeCall activeCall = m_context.CallRepository.FindCall(activeCallRef);
            ISkypeCall heldCall = m_context.CallRepository.FindCall(heldCallRef);

            if (activeCall != null && heldCall != null)
            {
                Logger.Trace(string.Format("Writing call history for conversation:<{0}> for participant:<{1}> joinning to:<{2}>",
                    activeCall.SkypeConversationId, activeCall.Participant.Id, heldCall.Participant.Id));

                StateParams.Statistics.TransferredCall(activeCall, heldCall.Participant.Id);
            }
        }

        public override void ActionMakeCall(string address)
        {
            StateParams.SkypeClientMachine.LogStateEvent(this, "", "ActionMakeCall");
            StateParams.Connector.MakeAudioVideoCall(address);
        }

        /// <summary>
        /// A call log is written only when the connector returns a non-empty transfer address and
        /// the call is still in the repository. The address recorded is the one the connector
        /// returned, not the address requested.
        /// </summary>
        public override void ActionBlindTransfer(CallRef callReference, string address)
        {
            StateParams.SkypeClientMachine.LogStateEvent(this, string.Format("{0} Contact:{1}", callReference, address), "ActionBlindTransfer");

            string transferAddress = StateParams.Connector.BlindTransfer(callReference, address);
            if (string.IsNullOrEmpty(transferAddress))
            {
                Logger.Trace("No transfer id returned from blind transfer, no call log written");
                return;
            }

            ISkypeCall call = m_context.CallRepository.FindCall(callReference);
            if (call == null)
            {
                Logger.Trace("Call not found, no call log written");
                return;
            }

            Logger.Trace(string.Format("Writing call log for conversation:<{0}> for participant:<{1}> tranferring to:<{2}>",
                call.SkypeConversationId, call.Participant.Id, transferAddress));

            StateParams.Statistics.TransferredCall(call, transferAddress);
        }

        /// <summary>
        /// Follows the same rules as ActionBlindTransfer, with the contact id passed to the
        /// connector. Statistics record the address the connector returns.
        /// </summary>
        public override void ActionTransferToVoicemail(CallRef callReference, string contactId)
        {
            StateParams.SkypeClientMachine.LogStateEvent(this, string.Format("{0} Contact:{1}", callReference, contactId), "ActionTransferToVoicemail");

            string transferAddress = StateParams.Connector.TransferToVoicemail(callReference, contactId);
            if (string.IsNullOrEmpty(transferAddress))
            {
                Logger.Trace("No transfer id returned from transfer to voicemail, no call log written");
                return;
            }

            ISkypeCall call = m_context.CallRepository.FindCall(callReference);
            if (call == null)
            {
                Logger.Trace("Call not found, no call log written");
                return;
            }

            Logger.Trace(string.Format("Writing call log for conversation:<{0}> for participant:<{1}> tranferring to:<{2}>",
               call.SkypeConversationId, call.Participant.Id, transferAddress));
            StateParams.Statistics.TransferredCall(call, transferAddress);
        }

        /// <summary>
        /// A supervised transfer is not sent to the connector here. The active-call machine
        /// receives it and decides what to do in its current state.
        /// </summary>
        public override void ActionSupervisedTransfer(CallRef callReference, string address)
        {
            StateParams.SkypeClientMachine.LogStateEvent(this, "", "ActionSupervisedTransfer");
            StateParams.ActiveCallStateMachine.TransitionState(a => a.ActionSupervisedTransfer(callReference, address));
        }

        public override void ActionCompleteTransfer(CallRef callReference)
        {
            StateParams.SkypeClientMachine.LogStateEvent(this, "", "ActionCompleteTransfer");
            StateParams.ActiveCallStateMachine.TransitionState(a => a.ActionCompleteTransfer(callReference));
        }

        /// <summary>
        /// Swap, destination cancel, background click, offering, ringback, answer, held, unhold,
        /// unpark and parked selection all forward the same way to the active-call machine. Only
        /// the logged event name differs.
        /// </summary>
        public override void ActionSwapHeld(CallRef callReference)
        {
            StateParams.SkypeClientMachine.LogStateEvent(this, "", "ActionSwapHeld");
            StateParams.ActiveCallStateMachine.TransitionState(a => a.ActionSwapHeld(callReference));
        }

        public override void ActionDestinationCancel(CallRef callReference)
        {
            StateParams.SkypeClientMachine.LogStateEvent(this, "", "ActionDestinationCancel");
            StateParams.ActiveCallStateMachine.TransitionState(a => a.ActionDestinationCancel(callReference));
        }

        public override void ActionBackgroundClick()
        {
            StateParams.SkypeClientMachine.LogStateEvent(this, "", "ActionBackgroundClick");
            StateParams.ActiveCallStateMachine.TransitionState(a => a.ActionBackgroundClick());
        }

        /// <summary>
        /// Tracking is enabled with the contact's inner contact object. The same contact is then
        /// passed through the selected-search-contact-changed transition so the active-call machine
        /// sees the new tracking.
        /// </summary>
        public override void ActionNotifyMe(IDetailedContact contact)
        {
            StateParams.SkypeClientMachine.LogStateEvent(this, "", "ActionNotifyMe");

            m_contactTrackingService.EnableTracking(contact.Contact);

            StateParams.ActiveCallStateMachine.TransitionState(a => a.OnSelectedSearchContactChanged(contact));
        }

        /// <summary>
        /// Cancellation goes to the tracking service by the inner contact's id, whereas enabling
        /// uses the contact object itself.
        /// </summary>
        public override void ActionCancelNotifyMe(IDetailedContact contact)
        {
            StateParams.SkypeClientMachine.LogStateEvent(this, "", "ActionCancelNotifyMe");

            m_contactTrackingService.CancelTracking(contact.Contact.Id);

            StateParams.ActiveCallStateMachine.TransitionState(a => a.OnSelectedSearchContactChanged(contact));
        }

        public override void ActionOfferingSelected(CallRef callReference)
        {
            StateParams.SkypeClientMachine.LogStateEvent(this, "", "ActionOfferingSelected");
            StateParams.ActiveCallStateMachine.TransitionState(a => a.ActionOfferingSelected(callReference));
        }

        public override void ActionRingbackSelected(CallRef callReference)
        {
            StateParams.SkypeClientMachine.LogStateEvent(this, "", "ActionRingbackSelected");
            StateParams.ActiveCallStateMachine.TransitionState(a => a.ActionRingbackSelected(callReference));
        }

        public override void ActionAnswerCall(CallRef callReference)
        {
            StateParams.SkypeClientMachine.LogStateEvent(this, "", "ActionAnswerCall");
            StateParams.ActiveCallStateMachine.TransitionState(a => a.ActionAnswerCall(callReference));
        }

        public override void ActionHeldSelected(CallRef callReference)
        {
            StateParams.SkypeClientMachine.LogStateEvent(this, "", "ActionHeldSelected");
            StateParams.ActiveCallStateMachine.TransitionState(a => a.ActionHeldSelected(callReference));
        }

        public override void ActionUnHoldCall(CallRef callReference)
        {
            StateParams.SkypeClientMachine.LogStateEvent(this, "", "ActionUnHoldCall");
            StateParams.ActiveCallStateMachine.TransitionState(a => a.ActionUnHoldCall(callReference));
        }

        /// <summary>
        /// The search callbacks forward to the active-call machine, then return null like the other
        /// callbacks.
        /// </summary>
        public override ISkypeClientState OnSearchContactSelected(IDetailedContact skypeContact)
        {
            StateParams.SkypeClientMachine.LogStateEvent(this, "", "OnSearchContactSelected");
            StateParams.ActiveCallStateMachine.TransitionState(a => a.OnSearchContactSelected(skypeContact));
            return null;
        }

        public override ISkypeClientState OnSelectedSearchContactChanged(IDetailedContact skypeContact)
        {
            StateParams.SkypeClientMachine.LogStateEvent(this, "", "OnSelectedSearchContactChanged");
            StateParams.ActiveCallStateMachine.TransitionState(a => a.OnSelectedSearchContactChanged(skypeContact));
            return null;
        }

        public override ISkypeClientState OnSearchContactEndpointSelected(IDetailedContact skypeContact, string address)
        {
            StateParams.SkypeClientMachine.LogStateEvent(this, "", "OnSearchContactEndpointSelected");
            StateParams.ActiveCallStateMachine.TransitionState(a => a.OnSearchContactEndpointSelected(skypeContact, address));
            return null;
        }

        public override ISkypeClientState OnSearchCancelled(int queryId)
        {
            // The query id is included in the state log so a cancellation can be matched to its
            // search.
            StateParams.SkypeClientMachine.LogStateEvent(this, string.Format("QueryId:<{0}>", queryId), "OnSearchCancelled");
            StateParams.ActiveCallStateMachine.TransitionState(a => a.OnSearchCancelled(queryId));
            return null;
        }

        /// <summary>
        /// An instant message is opened through the connector's IM call, with no repository or
        /// state-machine involvement.
        /// </summary>
        public override void ActionSendIm(string address)
        {
            StateParams.SkypeClientMachine.LogStateEvent(this, "", "ActionSendIm");
            StateParams.Connector.MakeImCall(address);
        }

        /// <summary>
        /// Builds a mailto URL and launches it with Process.Start. Without template info it is just
        /// mailto:address. With info, the subject and body are assembled from resource-lookup
        /// strings and the info fields, and line breaks are written as %0D%0A (CR LF).
        /// </summary>
        public override void ActionSendEmail(string address, IEmailTemplateInfo info)
        {
            StateParams.SkypeClientMachine.LogStateEvent(this, string.Format("EmailTo:<{0}>", address), "ActionSendEmail");

            try
            {
                string emailUrl;
                if (info == null)
                {
                    emailUrl = string.Format("mailto:{0}", address);
                }
                else
                {
                    // For example, address "a@b", CallerName "Ann" and ContactName "Bob" begin as
                    // "mailto:a@b?subject=<CallFrom text> Ann&body=<Hi text> Bob,%0D%0A%0D%0A".
                    // This whole string is preceded by a double quote.
                    StringBuilder urlBuilder = new StringBuilder();

                    urlBuilder.Append(String.Format("\"mailto:{0}?subject={1} {2}", address,
                        StateParams.ResourceLookup.Lookup("EMailTemplate_CallFrom"),
                        info.CallerName));

                    urlBuilder.Append(String.Format("&body={0} {1},%0D%0A%0D%0A",
                        StateParams.ResourceLookup.Lookup("EMailTemplate_Hi"),
                        info.ContactName));

                    urlBuilder.Append(String.Format("{0}%0D%0A", StateParams.ResourceLookup.Lookup("EMailTemplate_WhileOut")));

                    urlBuilder.Append(String.Format("{0}", info.CallerName));

                    // The company line is added only when the company is not null, empty or
                    // whitespace. The caller-number line below follows the same rule.
                    if (!String.IsNullOrWhiteSpace(info.CallerCompany))
                    {
                        urlBuilder.Append(String.Format("%0D%0A{0} {1}", StateParams.ResourceLookup.Lookup("EMailTemplate_Of"), info.CallerCompany));
                    }

                    if (!String.IsNullOrWhiteSpace(info.CallerNumber))
                    {
                        // The caller number is itself used as the lookup key, with the number also
                        // passed as the second argument.
                        urlBuilder.Append(String.Format("%0D%0A{0} {1}", StateParams.ResourceLookup.Lookup("EMailTemplate_On"),
                                                          StateParams.ResourceLookup.Lookup(info.CallerNumber, info.CallerNumber)));
                    }

                    urlBuilder.Append(String.Format(" {0}%0D%0A", StateParams.ResourceLookup.Lookup("EMailTemplate_Called")));

                    // Appends the closing lines (please return, regards and operator), each
                    // separated by encoded line breaks. Two spaces and the closing double quote
                    // that matches the one opened at the start follow them.
                    urlBuilder.Append(String.Format("%0D%0A{0}%0D%0A%0D%0A{1}%0D%0A{2}  \"",
                        StateParams.ResourceLookup.Lookup("EMailTemplate_PleaseReturn"),
                        StateParams.ResourceLookup.Lookup("EMailTemplate_Regards"),
                        StateParams.ResourceLookup.Lookup("EMailTemplate_Operator")));

                    emailUrl = urlBuilder.ToString();
                }

                Logger.Trace(string.Format("ActionSendEmail:<{0}>", emailUrl));
                // Process.Start is given the URL string, so it opens whatever program handles
                // mailto URLs.
                Process.Start(emailUrl);
            }
            catch (Exception ex)
            {
                // Any exception while building or launching the URL is logged with its message and
                // not rethrown, so a failed e-mail never reaches the caller.
                Logger.Error(string.Format("ActionSendEmail - got an exception saying: {0}",
                                                ex.Message));
            }
        }

        public override void ActionPark(CallRef callReference)
        {
            // Parks the call with no target contact, as the log text notes. ActionParkFor below
            // passes a contact to the connector instead.
            StateParams.SkypeClientMachine.LogStateEvent(this, @"For Console itself", "ActionPark");
            StateParams.Connector.ParkCall(callReference);
        }

        public override void ActionParkFor(CallRef callReference, ISkypeContact contact)
        {
            StateParams.SkypeClientMachine.LogStateEvent(this, string.Format("For <{0}>", contact), "ActionParkFor");
            StateParams.Connector.ParkFor(callReference, contact);
        }

        /// <summary>
        /// Unlike parking, which goes straight to the connector, unparking and selecting a parked
        /// call go through the active-call machine.
        /// </summary>
        public override void ActionUnPark(CallRef callReference)
        {
            StateParams.SkypeClientMachine.LogStateEvent(this, "", "ActionUnPark");
            StateParams.ActiveCallStateMachine.TransitionState(a => a.ActionUnPark(callReference));
        }

        public override void ActionParkedSelected(CallRef callReference)
        {
            StateParams.SkypeClientMachine.LogStateEvent(this, "", "ActionParkedSelected");
            StateParams.ActiveCallStateMachine.TransitionState(a => a.ActionParkedSelected(callReference));
        }

        public override ISkypeClientState OnContactGroupSelected(string id, string name, ContactGroupType type)
        {
            // The group callbacks only log their arguments and pass them to the group service,
            // which keeps the current, recent and known groups.
            StateParams.SkypeClientMachine.LogStateEvent(this, string.Format("Name:<{0}> Type:<{1}> Id:<{2}>", name, type, id), "OnContactGroupSelected");
            StateParams.GroupService.SetCurrentContactGroup(id, name, type);
            return null;
        }

        public override ISkypeClientState OnRecentGroupSelected(ISkypeCall skypeCall)
        {
            StateParams.SkypeClientMachine.LogStateEvent(this, string.Format("{0}", skypeCall), "OnRecentGroupSelected");
            // The recent group is set from a call object rather than from a group id.
            StateParams.GroupService.SetRecentContactGroup(skypeCall);
            return null;
        }

        public override ISkypeClientState OnGroupAdded(string id, string name, ContactGroupType type, int priority)
        {
            StateParams.SkypeClientMachine.LogStateEvent(this, string.Format("Id:<{0}> Name:<{1}> Type:<{2}> Priority:<{3}>", id, name, type, priority), "OnGroupAdded");
            StateParams.GroupService.OnGroupAdded(id, name, type, priority);
            return null;
        }

        public override ISkypeClientState OnGroupRemoved(string id)
        {
            StateParams.SkypeClientMachine.LogStateEvent(this, string.Format("Id:<{0}>", id), "OnGroupRemoved");
            StateParams.GroupService.OnGroupRemoved(id);
            return null;
        }

        public override ISkypeClientState OnGroupNameChanged(string id, string name)
        {
            StateParams.SkypeClientMachine.LogStateEvent(this, string.Format("Id:<{0}> Name:<{1}>", id, name), "OnGroupNameChanged");
            StateParams.GroupService.OnGroupNameChanged(id, name);
            return null;
        }

        public override ISkypeClientState OnUpdateQueue(ISkypeConversation conversation, string name)
        {
            StateParams.SkypeClientMachine.LogStateEvent(this, string.Format("QueueName:<{0}>", name), "OnUpdateQueue");
            // The queue entry is keyed by the conversation's call reference and built from the
            // conversation id and the caller's id. It is always recorded as incoming.
            string callCorrelationId = conversation.GetCallData(CallDataStringType.ConversationId);
            // The participant contact fetched from the call data supplies the caller id. The queue
            // name given to the callback becomes the entry's name.
            string callerId = conversation.GetCallData(CallDataContactType.Participant).Id;
            StateParams.Statistics.UpdateQueue(conversation.CallReference, new CallHistory(callCorrelationId, callerId, name, CallDirection.Incoming));
            return null;
        }

        #region Authorization response callbacks
        /// <summary>
        /// Both authorization callbacks only log the outcome. Neither changes calls, machines or
        /// state.
        /// </summary>
        public override ISkypeClientState ActionAuthorized(AuthorizationState authorisation)
        {
            StateParams.SkypeClientMachine.LogStateEvent(this, string.Format("Authorisation:<{0}>", authorisation), "ActionAuthorized");
            return null;
        }

        public override ISkypeClientState ActionAuthorizationFailed()
        {
            StateParams.SkypeClientMachine.LogStateEvent(this, "", "ActionAuthorizationFailed");
            return null;
        }
        #endregion

        #endregion
    }
}
