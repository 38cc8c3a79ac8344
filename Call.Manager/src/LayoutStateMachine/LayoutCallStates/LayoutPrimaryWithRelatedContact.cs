/*
 * Models the layout state in which a primary call is shown with a detailed contact in the related
 * region, together with an endpoint address selected for that contact. Handlers log the event
 * along with the selected endpoint, raise change events on the active-region and contact brokers,
 * and publish a rebuilt action menu. Most transitions also publish the active region and alert
 * level before returning the next state from the state factory. Contact updates and endpoint
 * selections are ignored unless the contact's Id matches the one in the context. The current
 * endpoint survives contact updates but is reset to empty whenever a contact is selected.
 */
namespace Call.Manager.LayoutStateMachine.LayoutCallStates
{
    #region Namespace Imports

    using Call.Manager.Call_Repository;
    using Call.Manager.LayoutStateMachine.Contexts;
    using Call.Manager.LayoutStateMachine.MenuBuilder;
    using Contracts;
    using Contracts.Call_Manager.Interfaces;
    using Contracts.EventBroker.Enum;

    #endregion

    #region Using Directives

    #endregion

    internal class LayoutPrimaryWithRelatedContact : LayoutStateBase
    {
        #region Fields

        /// <summary>
        /// Carries the primary call, the related detailed contact, the selected endpoint and the
        /// menu builder that the handlers read.
        /// </summary>
        private readonly LayoutPrimaryWithRelatedContactContext m_context;

        #endregion

        #region Constructors and Destructors

        public LayoutPrimaryWithRelatedContact(
            ILogger logger, 
            ILayoutStateParameters stateParams, 
            LayoutPrimaryWithRelatedContactContext context)
            : base(logger, stateParams)
        {
            this.m_context = context;
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// When the primary call ends, only the contact remains and the related region becomes
        /// active. No call supplies an alert level, so AlertLevel.Normal is published. The selected
        /// endpoint is kept in both the contact-only menu and the next context.
        /// </summary>
        public override ILayoutState OnPrimaryCallRemoved(ISkypeCall skypeCall, IMenuBuilder menuBuilder)
        {
            this.StateParams.LayoutStateMachine.LogStateEvent(
                this, string.Format("{0} selected endpoint:<{1}", skypeCall, this.m_context.SelectedEndpoint), 
                "OnPrimaryCallRemoved");

            this.StateParams.ActiveRegionEventBroker.RaisePrimaryCallCleared(skypeCall);

            this.StateParams.ActiveRegionEventBroker.RaiseActiveRegionMenuChanged(
                menuBuilder.BuildCallActionsContactOnly(this.m_context.RelatedContact, this.m_context.SelectedEndpoint));

            this.StateParams.ActiveRegionEventBroker.RaiseActiveRegionActiveContentChanged(
                ActiveContent.Related, 
                RelatedContent.DetailedContact, 
                AlertLevel.Normal);

            return
                this.StateParams.StateFactory.CreateRelatedContact(
                    new LayoutRelatedContactContext(this.m_context, menuBuilder));
        }

        /// <summary>
        /// Swaps in a new primary call while keeping the contact and its selected endpoint, which
        /// the next context copies from this one.
        /// </summary>
        public override ILayoutState OnPrimaryCall(ISkypeCall skypeCall, IMenuBuilder menuBuilder)
        {
            this.StateParams.LayoutStateMachine.LogStateEvent(
                this, 
                string.Format("{0} selected endpoint:<{1}", skypeCall, this.m_context.SelectedEndpoint), 
                "OnPrimaryCall");

            this.StateParams.ActiveRegionEventBroker.RaisePrimaryCallChanged(skypeCall);

            this.StateParams.ActiveRegionEventBroker.RaiseActiveRegionMenuChanged(
                menuBuilder.BuildCallActionsWithContact(
                    skypeCall, 
                    this.m_context.RelatedContact, 
                    this.m_context.SelectedEndpoint));

            this.StateParams.ActiveRegionEventBroker.RaiseActiveRegionActiveContentChanged(
                ActiveContent.Primary, 
                RelatedContent.DetailedContact, 
                skypeCall.AlertLevel);

            return
                this.StateParams.StateFactory.CreatePrimaryWithRelatedContact(
                    new LayoutPrimaryWithRelatedContactContext(this.m_context, skypeCall, menuBuilder));
        }

        /// <summary>
        /// A related call takes the related slot from the contact, and only RaiseRelatedCallChanged
        /// is raised, with no contact-clearing event. The primary region stays active, yet the
        /// alert level published is that of the new related call.
        /// </summary>
        public override ILayoutState OnRelatedCall(ISkypeCall skypeCall, IMenuBuilder menuBuilder)
        {
            this.StateParams.LayoutStateMachine.LogStateEvent(this, skypeCall.ToString(), "OnRelatedCall");

            this.StateParams.ActiveRegionEventBroker.RaiseRelatedCallChanged(skypeCall);

            this.StateParams.ActiveRegionEventBroker.RaiseActiveRegionMenuChanged(
                menuBuilder.BuildCallActionsWithRelatedCall(this.m_context.PrimaryCall, skypeCall));

            this.StateParams.ActiveRegionEventBroker.RaiseActiveRegionActiveContentChanged(
                ActiveContent.Primary, 
                RelatedContent.RelatedCall, 
                skypeCall.AlertLevel);

            return
                this.StateParams.StateFactory.CreatePrimaryWithRelatedCall(
                    new LayoutPrimaryWithRelatedCallContext(this.m_context, skypeCall, menuBuilder));
        }

        /// <summary>
        /// Choosing a contact, even the one already shown, replaces the related contact. It also
        /// resets the selected endpoint to empty, both in the menu and in the next context.
        /// </summary>
        public override ILayoutState OnDetailedContactSelected(
            IDetailedContact skypeContact, 
            IMenuBuilder menuBuilder)
        {
            this.StateParams.LayoutStateMachine.LogStateEvent(
                this, 
                string.Format("{0} selected endpoint:<{1}", skypeContact, this.m_context.SelectedEndpoint), 
                "OnDetailedContactSelected");

            this.StateParams.ContactEventBroker.RaiseDetailedContactChanged(
                this.StateParams.ContactFactory.CreateUIDetailedContact(skypeContact));

            this.StateParams.ActiveRegionEventBroker.RaiseActiveRegionMenuChanged(
                menuBuilder.BuildCallActionsWithContact(this.m_context.PrimaryCall, skypeContact, string.Empty));

            this.StateParams.ActiveRegionEventBroker.RaiseActiveRegionActiveContentChanged(
                ActiveContent.Primary, 
                RelatedContent.DetailedContact, 
                this.m_context.PrimaryCall.AlertLevel);

            return
                this.StateParams.StateFactory.CreatePrimaryWithRelatedContact(
                    new LayoutPrimaryWithRelatedContactContext(
                        this.m_context, 
                        skypeContact, 
                        string.Empty, 
                        menuBuilder));
        }

        /// <summary>
        /// Handles an update to a detailed contact. If its Contact.Id differs from the shown
        /// contact's, the handler returns null with nothing raised beyond the log entry. A matching
        /// update refreshes the contact view and menu while keeping the selected endpoint.
        /// </summary>
        public override ILayoutState OnDetailedContactChanged(IDetailedContact skypeContact)
        {
            this.StateParams.LayoutStateMachine.LogStateEvent(
                this, 
                string.Format("{0} selected endpoint:<{1}", skypeContact, this.m_context.SelectedEndpoint), 
                "OnDetailedContactChanged");

            if (!this.m_context.RelatedContact.Contact.Id.Equals(skypeContact.Contact.Id))
            {
                return null;
            }

            this.StateParams.ContactEventBroker.RaiseDetailedContactChanged(
                this.StateParams.ContactFactory.CreateUIDetailedContact(skypeContact));

            // Uses the context's menu builder because this handler receives none.
            this.StateParams.ActiveRegionEventBroker.RaiseActiveRegionMenuChanged(
                this.m_context.MenuBuilder.BuildCallActionsWithContact(
                    this.m_context.PrimaryCall, 
                    skypeContact, 
                    this.m_context.SelectedEndpoint));

            this.StateParams.ActiveRegionEventBroker.RaiseActiveRegionActiveContentChanged(
                ActiveContent.Primary, 
                RelatedContent.DetailedContact, 
                this.m_context.PrimaryCall.AlertLevel);

            return
                this.StateParams.StateFactory.CreatePrimaryWithRelatedContact(
                    new LayoutPrimaryWithRelatedContactContext(
                        this.m_context, 
                        skypeContact, 
                        this.m_context.SelectedEndpoint, 
                        this.m_context.MenuBuilder));
        }

        /// <summary>
        /// Records the address chosen for the shown contact after the same Id check. Only the menu
        /// is rebuilt, from the stored contact rather than the passed one, and the active region
        /// and alert level are not republished. The next context differs from this one only by the
        /// address.
        /// </summary>
        public override ILayoutState OnDetailedContactEndpointSelected(
            IDetailedContact skypeContact, 
            string address)
        {
            this.StateParams.LayoutStateMachine.LogStateEvent(
                this, 
                string.Format("{0} selected endpoint:<{1}", skypeContact, address), 
                "OnDetailedContactEndpointSelected");

            if (!this.m_context.RelatedContact.Contact.Id.Equals(skypeContact.Contact.Id))
            {
                return null;
            }

            this.StateParams.ActiveRegionEventBroker.RaiseActiveRegionMenuChanged(
                this.m_context.MenuBuilder.BuildCallActionsWithContact(
                    this.m_context.PrimaryCall, 
                    this.m_context.RelatedContact, 
                    address));

            return
                this.StateParams.StateFactory.CreatePrimaryWithRelatedContact(
                    new LayoutPrimaryWithRelatedContactContext(this.m_context, address, this.m_context.MenuBuilder));
        }

        /// <summary>
        /// Removing the contact leaves a primary-only state. The next context is built from the
        /// primary call alone, so the selected endpoint is dropped.
        /// </summary>
        public override ILayoutState OnRemoveDetailedContact(IMenuBuilder menuBuilder)
        {
            this.StateParams.LayoutStateMachine.LogStateEvent(this, string.Empty, "OnRemoveDetailedContact");

            this.StateParams.ActiveRegionEventBroker.RaiseActiveRegionMenuChanged(
                menuBuilder.BuildCallActions(this.m_context.PrimaryCall));

            this.StateParams.ActiveRegionEventBroker.RaiseActiveRegionActiveContentChanged(
                ActiveContent.Primary, 
                RelatedContent.NoRelatedContent, 
                this.m_context.PrimaryCall.AlertLevel);

            return
                this.StateParams.StateFactory.CreatePrimaryCall(
                    new LayoutPrimaryContext(this.m_context.PrimaryCall, menuBuilder));
        }

        /// <summary>
        /// Only the primary call can match here because the related region holds a contact; both
        /// paths return null.
        /// </summary>
        public override ILayoutState OnCallParticipantContactChanged(ISkypeCall skypeCall)
        {
            this.StateParams.LayoutStateMachine.LogStateEvent(this, skypeCall.ToString(), "OnCallParticipantContactChanged");

            if (skypeCall.CallReference == this.m_context.PrimaryCall.CallReference)
            {
                this.StateParams.ActiveRegionEventBroker.RaisePrimaryCallChanged(skypeCall);

                return null;
            }

            return null;
        }

        #endregion
    }
}
