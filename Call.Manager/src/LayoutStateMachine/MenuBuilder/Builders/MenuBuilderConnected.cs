/*
 * Builds the action menu for a connected call. Every entry point starts from a collection returned
 * by the injected factory. It adds entries whose callbacks pass the call's CallReference, and
 * sometimes an endpoint or contact, to the internal call manager, then wraps the actions in a
 * Menu. The contact overload also checks the transfer preferences, the call's invokable features,
 * the contact's sip: identity and the tracking service. The contact-only overload returns the
 * shared empty menu.
 */
using System;
using Call.Manager.Call_Repository;
using Contracts;
using Contracts.Call_Manager.Interfaces;
using Contracts.ContactNotification;
using Contracts.Menus;
using Contracts.Preference;
using Contracts.Skype_Connector.Enums;
using Contracts.Skype_Connector.Interfaces;
using Utilities;
using System.Linq;

namespace Call.Manager.LayoutStateMachine.MenuBuilder.Builders
{
    internal class MenuBuilderConnected : IMenuBuilder
    {
        /// <summary>
        /// Invoked at the start of every build; each menu wraps the actions of the collection that
        /// this call returns.
        /// </summary>
        private readonly Func<IActionCollection> m_actionFactory;
        private readonly ICallManagerInternal m_callManager;
        private readonly IMenuBuilderHelper m_helper;
        private readonly IPreferenceManager m_preferences;
        private readonly IContactTrackingService m_contactTrackingService;

        public MenuBuilderConnected(Func<IActionCollection> actionFactory, ICallManagerInternal callManager, IMenuBuilderHelper helper, IPreferenceManager preferences, IContactTrackingService contactTrackingService)
        {
            m_actionFactory = actionFactory;
            m_callManager = callManager;
            m_helper = helper;
            m_preferences = preferences;
            m_contactTrackingService = contactTrackingService;
        }

        /// <summary>
        /// Hold and drop are always offered, and park only when the call reports it can invoke
        /// Park. No default is passed to this Menu.
        /// </summary>
        public IMenu BuildCallActions(ISkypeCall activeCall)
        {
            IActionCollection actions = m_actionFactory.Invoke();
            actions.AddHoldCallAction(ActionState.Enabled, activeCall.GetSubTitleFromCall(), () => { m_callManager.ActionHoldCall(activeCall.CallReference); });
            actions.AddDropCallAction(ActionState.Enabled, activeCall.GetSubTitleFromCall(), () => { m_callManager.ActionDropCall(activeCall.CallReference); });
            if (activeCall.CanInvokeFeature(CallFeature.Park))
            {
                actions.AddParkAction(ActionState.Enabled, activeCall.GetSubTitleFromCall(), () => { m_callManager.ActionPark(activeCall.CallReference); });
            }
            return new Menu(actions.Actions);
        }
        public IMenu BuildCallActionsWithContact(ISkypeCall activeCall, IDetailedContact contact, string selectedEndpoint)
        {
            IActionCollection actions = m_actionFactory.Invoke();

            // hasEndpoint and isEmail are decided before the fallback below. A blank selection
            // therefore never counts as e-mail, even when the default endpoint's Uri equals the
            // contact's e-mail address.
            bool hasEndpoint = !string.IsNullOrWhiteSpace(selectedEndpoint);
            bool isEmail = hasEndpoint && string.CompareOrdinal(selectedEndpoint, contact.Contact.EMailAddress) == 0;
            if (!hasEndpoint)
            {
                // The endpoint is reassigned before any lambda is created, so the transfer and
                // e-mail closures capture the fallback Uri and not the blank input.
                selectedEndpoint = contact.Contact.DefaultEndpoint.Uri;
            }

            string address = AddressFormatter.GetDisplayAddress(selectedEndpoint, contact);

            actions.AddHoldCallAction(ActionState.Enabled, activeCall.GetSubTitleFromCall(), () => { m_callManager.ActionHoldCall(activeCall.CallReference); });
            actions.AddDropCallAction(ActionState.Enabled, activeCall.GetSubTitleFromCall(), () => { m_callManager.ActionDropCall(activeCall.CallReference); });
            if (isEmail)
            {
                // An e-mail endpoint replaces both transfer actions, and the trailing true flags
                // this send-email entry as default.
                actions.AddSendEmailAction(ActionState.Enabled, address, () => m_callManager.ActionSendEmail(selectedEndpoint, m_helper.BuildEMailTemplate(contact.Contact, activeCall)), true);
            }
            else
            {
                // When the call lacks BlindTransfer the entry is still listed, with Selected in
                // place of Enabled. The last argument is true only when preferences name Blind as
                // the primary transfer type, so at most one of the two transfer entries gets it.
                actions.AddBlindTransferCallAction(
                    activeCall.CanInvokeFeature(CallFeature.BlindTransfer) ? ActionState.Enabled : ActionState.Selected,
                    address,
                     () => { m_callManager.ActionBlindTransfer(activeCall.CallReference, selectedEndpoint); },
                    m_preferences.CallManagerPreferences.PrimaryTransferType == PrimaryTransferType.Blind);
                // Mirrors the blind entry, using the SupervisedTransfer feature and the Supervised
                // preference.
                actions.AddSupervisedTransferCallAction(
                    activeCall.CanInvokeFeature(CallFeature.SupervisedTransfer) ? ActionState.Enabled : ActionState.Selected,
                    address,
                    () => { m_callManager.ActionSupervisedTransfer(activeCall.CallReference, selectedEndpoint); },
                    m_preferences.CallManagerPreferences.PrimaryTransferType == PrimaryTransferType.Supervised);

                // A separate unflagged send-email entry is offered for the contact's own address
                // when that address is non-blank.
                var email = contact.Contact.EMailAddress;
                if (!string.IsNullOrWhiteSpace(email))
                {
                    actions.AddSendEmailAction(ActionState.Enabled, email.GetDisplayAddress(contact), () => m_callManager.ActionSendEmail(email, m_helper.BuildEMailTemplate(contact.Contact, activeCall)));

                }
            }
            if (activeCall.CanInvokeFeature(CallFeature.Park))
            {
                actions.AddParkAction(ActionState.Enabled, activeCall.GetSubTitleFromCall(), () => { m_callManager.ActionPark(activeCall.CallReference); });
            }

            // Voicemail, IM, notify and park-for entries apply only when the contact Id starts
            // with sip:, compared case-insensitively, so an Id starting with SIP: also qualifies.
            if (contact.Contact.Id.StartsWith("sip:", StringComparison.OrdinalIgnoreCase))
            {
                string voicemail = contact.VoicemailUrl;
                // A blank VoicemailUrl keeps the entry in Selected state. The transfer callback
                // targets the contact Id, not the URL.
                actions.AddTransferToVoicemailCallAction(string.IsNullOrWhiteSpace(voicemail) ? ActionState.Selected : ActionState.Enabled, voicemail.GetDisplayAddress(contact), () => m_callManager.ActionTransferToVoicemail(activeCall.CallReference, contact.Contact.Id));

                actions.AddSendImAction(ActionState.Enabled, contact.Contact.Id.GetDisplayAddress(contact), () => { m_callManager.ActionSendIM(contact.Contact.Id); });

                // At most one notification entry is added. A tracked contact gets cancel, an
                // untracked non-callable contact gets notify, and a callable untracked contact
                // gets neither.
                if (m_contactTrackingService.IsTracked(contact.Contact))
                {
                    actions.AddCancelNotifyMeAction(ActionState.Enabled, contact.Contact.Id.GetDisplayAddress(contact), () => { m_callManager.ActionCancelNotifyMe(contact); });
                }
                else if (!contact.Contact.IsCallable)
                {
                    actions.AddNotifyMeAction(ActionState.Enabled, contact.Contact.Id.GetDisplayAddress(contact), () => { m_callManager.ActionNotifyMe(contact); });
                }
                if (activeCall.CanInvokeFeature(CallFeature.Park))
                {
                    // Park-for is added alongside the plain park entry above. Its state comes from
                    // GetStateOnAvailability, and its label is the first display name, or null
                    // when there is none.
                    actions.AddParkForAction(GetStateOnAvailability(contact.Contact), contact.Contact.DisplayNames.FirstOrDefault(), () => { m_callManager.ActionParkFor(activeCall.CallReference, contact.Contact); });
                }
            }
            // This overload hands the collection's DefaultAction to the menu.
            return new Menu(actions.Actions, actions.DefaultAction);
        }
        public IMenu BuildCallActionsWithRelatedCall(ISkypeCall activeCall, ISkypeCall inActiveCall)
        {
            IActionCollection actions = m_actionFactory.Invoke();
            actions.AddHoldCallAction(ActionState.Enabled, activeCall.GetSubTitleFromCall(), () => { m_callManager.ActionHoldCall(activeCall.CallReference); });
            actions.AddDropCallAction(ActionState.Enabled, activeCall.GetSubTitleFromCall(), () => { m_callManager.ActionDropCall(activeCall.CallReference); });
            // Join is labelled with the inactive call's subtitle but gated by the active call's
            // CompleteTransfer feature.
            actions.AddJoinCallAction(activeCall.CanInvokeFeature(CallFeature.CompleteTransfer) ? ActionState.Enabled : ActionState.Selected, inActiveCall.GetSubTitleFromCall(), () => { m_callManager.ActionJoinCalls(activeCall.CallReference, inActiveCall.CallReference); });
            return new Menu(actions.Actions);
        }

        public IMenu BuildCallActionsContactOnly(IDetailedContact contact, string selectedEndpoint)
        {
            return MenuBuilderFactory.BuildEmptyMenu();
        }

        /// <summary>
        /// DoNotDisturb and Offline map to Selected; any other availability gives Enabled.
        /// </summary>
        private ActionState GetStateOnAvailability(ISkypeContact contact)
        {
            SkypeContactAvailability availability = contact.Availability;
            if (availability == SkypeContactAvailability.DoNotDisturb || availability == SkypeContactAvailability.Offline)
            {
                return ActionState.Selected;
            }
            return ActionState.Enabled;
        }
    }
}
