/*
 * Models the layout state in which a detailed contact is shown on its own, with no call, together
 * with a selected endpoint address for that contact. Handlers log, raise contact or call events,
 * publish a contact-only or combined menu and the active region, then return the next state from
 * the state factory. Updates and endpoint selections for a different contact Id are ignored by
 * returning null. An update keeps the chosen endpoint, while selecting any contact resets it to
 * empty. Removing the contact clears the menu, shows statistics and leads to the no-active-calls
 * state.
 */
namespace Call.Manager.LayoutStateMachine.LayoutCallStates
{
    #region Namespace Imports

    using Call.Manager.Call_Repository;
    using Call.Manager.LayoutStateMachine.Contexts;
    using Call.Manager.LayoutStateMachine.MenuBuilder;
    using Contracts;
    using Contracts.Call_Manager.Interfaces;
    using Contracts.EventBroker;
    using Contracts.EventBroker.Enum;

    #endregion

    #region Using Directives

    #endregion

    internal class LayoutRelatedContact : LayoutStateBase
    {
        #region Fields

        /// <summary>
        /// Carries the related contact, its selected endpoint, and the menu builder used by
        /// handlers that receive none.
        /// </summary>
        private readonly LayoutRelatedContactContext m_context;

        #endregion

        #region Constructors and Destructors

        public LayoutRelatedContact(
            ILogger logger, 
            ILayoutStateParameters stateParams, 
            LayoutRelatedContactContext context)
            : base(logger, stateParams)
        {
            this.m_context = context;
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// A primary call joins the shown contact and the primary region becomes active. The
        /// contact and its selected endpoint carry over into the combined menu and, through this
        /// context, into the next one.
        /// </summary>
        public override ILayoutState OnPrimaryCall(ISkypeCall skypeCall, IMenuBuilder menuBuilder)
        {
            this.StateParams.LayoutStateMachine.LogStateEvent(this, skypeCall.ToString(), "OnPrimaryCall");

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
        /// A related call takes the contact's place, and only RaiseRelatedCallChanged is raised.
        /// The next context is built from the call and the passed menu builder alone, so the
        /// contact and endpoint are not carried forward.
        /// </summary>
        public override ILayoutState OnRelatedCall(ISkypeCall skypeCall, IMenuBuilder menuBuilder)
        {
            this.StateParams.LayoutStateMachine.LogStateEvent(this, skypeCall.ToString(), "OnRelatedCall");

            this.StateParams.ActiveRegionEventBroker.RaiseRelatedCallChanged(skypeCall);

            this.StateParams.ActiveRegionEventBroker.RaiseActiveRegionMenuChanged(
                menuBuilder.BuildCallActions(skypeCall));

            this.StateParams.ActiveRegionEventBroker.RaiseActiveRegionActiveContentChanged(
                ActiveContent.Related, 
                RelatedContent.RelatedCall, 
                skypeCall.AlertLevel);

            return
                this.StateParams.StateFactory.CreateRelatedCall(new LayoutRelatedCallContext(skypeCall, menuBuilder));
        }

        /// <summary>
        /// Any contact selection, even of the shown contact, starts over with an empty endpoint.
        /// The log entry still reports the endpoint held before the selection.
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
                menuBuilder.BuildCallActionsContactOnly(skypeContact, string.Empty));

            // With only a contact shown, the related region is active and the alert level is
            // AlertLevel.Normal.
            this.StateParams.ActiveRegionEventBroker.RaiseActiveRegionActiveContentChanged(
                ActiveContent.Related, 
                RelatedContent.DetailedContact, 
                AlertLevel.Normal);

            return
                this.StateParams.StateFactory.CreateRelatedContact(
                    new LayoutRelatedContactContext(skypeContact, string.Empty, menuBuilder));
        }

        /// <summary>
        /// An update for another contact Id is ignored after logging. For the shown contact, the
        /// view and menu are refreshed with the updated contact while keeping the selected
        /// endpoint, and the builder in the context is reused.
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

            this.StateParams.ActiveRegionEventBroker.RaiseActiveRegionMenuChanged(
                this.m_context.MenuBuilder.BuildCallActionsContactOnly(skypeContact, this.m_context.SelectedEndpoint));

            this.StateParams.ActiveRegionEventBroker.RaiseActiveRegionActiveContentChanged(
                ActiveContent.Related, 
                RelatedContent.DetailedContact, 
                AlertLevel.Normal);

            return
                this.StateParams.StateFactory.CreateRelatedContact(
                    new LayoutRelatedContactContext(
                        skypeContact, 
                        this.m_context.SelectedEndpoint, 
                        this.m_context.MenuBuilder));
        }

        /// <summary>
        /// Stores a newly chosen address for the shown contact after the same Id check. Only the
        /// menu is republished, built from the stored contact rather than the passed one; the
        /// active region is not announced again.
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
                this.m_context.MenuBuilder.BuildCallActionsContactOnly(this.m_context.RelatedContact, address));

            return
                this.StateParams.StateFactory.CreateRelatedContact(
                    new LayoutRelatedContactContext(this.m_context, address, this.m_context.MenuBuilder));
        }

        /// <summary>
        /// Removing the only content leaves nothing: the menu becomes empty, and active content
        /// resets to Primary with no related content at AlertLevel.Normal. The statistics display
        /// is shown before the no-active-calls state is returned, and the menuBuilder argument is
        /// not used.
        /// </summary>
        public override ILayoutState OnRemoveDetailedContact(IMenuBuilder menuBuilder)
        {
            this.StateParams.LayoutStateMachine.LogStateEvent(this, string.Empty, "OnRemoveDetailedContact");

            this.StateParams.ActiveRegionEventBroker.RaiseActiveRegionMenuChanged(
                MenuBuilderFactory.BuildEmptyMenu());

            this.StateParams.ActiveRegionEventBroker.RaiseActiveRegionActiveContentChanged(
                ActiveContent.Primary, 
                RelatedContent.NoRelatedContent, 
                AlertLevel.Normal);

            this.StateParams.ApplicationEventBroker.RaiseStatisticsDisplayStateChanged(
                StatisticsDisplayState.Shown);

            return this.StateParams.StateFactory.CreateNoActiveCalls();
        }

        #endregion
    }
}
