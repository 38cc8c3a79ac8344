/*
 * Models the layout state in which only a related call is shown, with no primary call. Each
 * handler logs the event, raises broker events for the UI in a fixed order (call or contact
 * change, menu, active region with alert level) and returns the next state built by the state
 * factory. Removing the related call empties the layout: the menu is replaced by an empty one,
 * statistics are shown again and the no-active-calls state follows.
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

    internal class LayoutRelatedCall : LayoutStateBase
    {
        #region Fields

        /// <summary>
        /// Holds the related call for this state. In OnPrimaryCall the whole context is handed to
        /// the primary-with-related-call context.
        /// </summary>
        private readonly LayoutRelatedCallContext m_context;

        #endregion

        #region Constructors and Destructors

        public LayoutRelatedCall(
            ILogger logger, 
            ILayoutStateParameters stateParams, 
            LayoutRelatedCallContext context)
            : base(logger, stateParams)
        {
            this.m_context = context;
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// With no call left, the active content resets to Primary with no related content at
        /// AlertLevel.Normal. The application broker is told to show statistics before the
        /// no-active-calls state, which takes no context, is returned.
        /// </summary>
        public override ILayoutState OnRelatedCallRemoved(ISkypeCall skypeCall)
        {
            this.StateParams.LayoutStateMachine.LogStateEvent(this, skypeCall.ToString(), "OnRelatedCallRemoved");

            this.StateParams.ActiveRegionEventBroker.RaiseRelatedCallCleared(skypeCall);

            this.StateParams.ActiveRegionEventBroker.RaiseActiveRegionMenuChanged(MenuBuilderFactory.BuildEmptyMenu());

            this.StateParams.ActiveRegionEventBroker.RaiseActiveRegionActiveContentChanged(
                ActiveContent.Primary, 
                RelatedContent.NoRelatedContent, 
                AlertLevel.Normal);

            this.StateParams.ApplicationEventBroker.RaiseStatisticsDisplayStateChanged(
                StatisticsDisplayState.Shown);

            return this.StateParams.StateFactory.CreateNoActiveCalls();
        }

        /// <summary>
        /// A new related call replaces the current one. The menu lists only that call's actions,
        /// and the related region stays active with its alert level.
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
        /// An arriving primary call joins the existing related call. The primary region becomes
        /// active with the new call's alert level, and the next context combines this context with
        /// the new primary call.
        /// </summary>
        public override ILayoutState OnPrimaryCall(ISkypeCall skypeCall, IMenuBuilder menuBuilder)
        {
            this.StateParams.LayoutStateMachine.LogStateEvent(this, skypeCall.ToString(), "OnPrimaryCall");

            this.StateParams.ActiveRegionEventBroker.RaisePrimaryCallChanged(skypeCall);

            this.StateParams.ActiveRegionEventBroker.RaiseActiveRegionMenuChanged(
                menuBuilder.BuildCallActionsWithRelatedCall(skypeCall, this.m_context.RelatedCall));

            this.StateParams.ActiveRegionEventBroker.RaiseActiveRegionActiveContentChanged(
                ActiveContent.Primary, 
                RelatedContent.RelatedCall, 
                skypeCall.AlertLevel);

            return
                this.StateParams.StateFactory.CreatePrimaryWithRelatedCall(
                    new LayoutPrimaryWithRelatedCallContext(this.m_context, skypeCall, menuBuilder));
        }

        /// <summary>
        /// Selecting a contact replaces the related call. The call is cleared, the contact view is
        /// published, and the menu offers contact-only actions with an empty endpoint, which the
        /// next context also stores.
        /// </summary>
        public override ILayoutState OnDetailedContactSelected(
            IDetailedContact skypeContact, 
            IMenuBuilder menuBuilder)
        {
            this.StateParams.LayoutStateMachine.LogStateEvent(this, skypeContact.ToString(), "OnDetailedContactSelected");

            this.StateParams.ActiveRegionEventBroker.RaiseRelatedCallCleared(this.m_context.RelatedCall);

            this.StateParams.ContactEventBroker.RaiseDetailedContactChanged(
                this.StateParams.ContactFactory.CreateUIDetailedContact(skypeContact));

            this.StateParams.ActiveRegionEventBroker.RaiseActiveRegionMenuChanged(
                menuBuilder.BuildCallActionsContactOnly(skypeContact, string.Empty));

            // AlertLevel.Normal is published because the active related content is now a contact,
            // not a call.
            this.StateParams.ActiveRegionEventBroker.RaiseActiveRegionActiveContentChanged(
                ActiveContent.Related, 
                RelatedContent.DetailedContact, 
                AlertLevel.Normal);

            return
                this.StateParams.StateFactory.CreateRelatedContact(
                    new LayoutRelatedContactContext(skypeContact, string.Empty, menuBuilder));
        }

        /// <summary>
        /// Raises RelatedCallChanged only when CallReference matches the shown related call; null
        /// is returned either way.
        /// </summary>
        public override ILayoutState OnCallParticipantContactChanged(ISkypeCall skypeCall)
        {
            this.StateParams.LayoutStateMachine.LogStateEvent(this, skypeCall.ToString(), "OnCallParticipantContactChanged");

            if (skypeCall.CallReference == this.m_context.RelatedCall.CallReference)
            {
                this.StateParams.ActiveRegionEventBroker.RaiseRelatedCallChanged(skypeCall);

                return null;
            }

            return null;
        }

        #endregion
    }
}
