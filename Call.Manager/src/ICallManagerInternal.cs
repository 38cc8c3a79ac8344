/*
 * Lists the operations the call manager exposes inside the assembly. These are user actions on
 * calls identified by CallRef (answer, drop, hold, join, park and the transfer kinds), actions
 * taking an address or contact (make call, IM, email, notify-me), authorization results, and
 * selection events from groups, recents and contact search. Several of the call-reference actions
 * share names with IActiveCallState methods, which return the next state for each.
 */
using Contracts;
using Contracts.Call_Manager.Interfaces;
using Contracts.EventBroker;
using Contracts.Skype_Connector.Interfaces;

namespace Call.Manager
{
    using Call_Repository;

    internal interface ICallManagerInternal
    {
        void ActionAuthorized(AuthorizationState authorisation);

        void ActionAuthorizationFailed();

        void ActionAnswerCall(CallRef callReference);

        void ActionDropCall(CallRef callReference);

        void ActionHoldCall(CallRef callReference);

        void ActionUnHoldCall(CallRef callReference);

        /// <summary>
        /// Takes two references: the active call and the held call to join with it.
        /// </summary>
        void ActionJoinCalls(CallRef activeCallRef, CallRef heldCallRef);

        void ActionMakeCall(string address);

        void ActionHeldSelected(CallRef callReference);

        void ActionOfferingSelected(CallRef callReference);

        void ActionRingbackSelected(CallRef callReference);

        void ActionBlindTransfer(CallRef callReference, string address);

        /// <summary>
        /// Transfer to voicemail takes a contact id rather than an address, unlike blind and
        /// supervised transfer.
        /// </summary>
        void ActionTransferToVoicemail(CallRef callReference, string contactId);

        void ActionSupervisedTransfer(CallRef callReference, string address);

        void ActionCompleteTransfer(CallRef callReference);

        void ActionSwapHeld(CallRef callReference);

        void ActionDestinationCancel(CallRef callReference);

        void ActionSendIM(string address);

        void ActionSendEmail(string address, IEmailTemplateInfo info = null);

        void ActionPark(CallRef callReference);

        void ActionParkFor(CallRef callReference, ISkypeContact contact);

        void ActionUnPark(CallRef callReference);

        void ActionParkedSelected(CallRef callReference);

        void ActionBackgroundClick();

        void ActionStartSkypeClient();

        void ActionNotifyMe(IDetailedContact contact);

        void ActionCancelNotifyMe(IDetailedContact contact);

        void OnContactGroupSelected(string id, string name, ContactGroupType type);

        void OnRecentGroupSelected(ISkypeCall skypeCall);

        void OnSearchContactSelected(IDetailedContact skypeContact);

        void OnSelectedSearchContactChanged(IDetailedContact skypeContact);

        void OnSearchContactEndpointSelected(IDetailedContact skypeContact, string address);
    }
}
