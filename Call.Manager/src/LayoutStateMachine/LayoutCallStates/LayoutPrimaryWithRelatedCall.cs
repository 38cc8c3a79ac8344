/*
 * Models the layout state in which a primary call is shown together with a related call. It reacts
 * to call and contact events by notifying the UI through event brokers and returning the next
 * state. Each handler that changes state follows the same order: log the event, raise the call or
 * contact change, publish a rebuilt action menu, publish which region is active and its alert
 * level, then ask the state factory for the next state built from a fresh context. The context
 * held in a readonly field carries the primary call, the related call and the menu builder between
 * handlers.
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

    internal class LayoutPrimaryWithRelatedCall : LayoutStateBase
    {
        #region Fields

        /// <summary>
        /// Holds the primary call, related call and menu builder for this state. Handlers only read
        /// it and build a new context for the next state instead of changing it.
        /// </summary>
        private readonly LayoutPrimaryWithRelatedCallContext m_context;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Logger and state parameters go to LayoutStateBase, which supplies the StateParams used
        /// by every handler here.
        /// </summary>
        public LayoutPrimaryWithRelatedCall(
            ILogger logger, 
            ILayoutStateParameters stateParams, 
            LayoutPrimaryWithRelatedCallContext context)
            : base(logger, stateParams)
        {
            this.m_context = context;
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// When the primary call ends, the related call becomes the only content. The menu is
        /// rebuilt for the related call alone, and the related region becomes active with that
        /// call's alert level. The next state shows only the related call and is built from this
        /// context.
        /// </summary>
        public override ILayoutState OnPrimaryCallRemoved(ISkypeCall skypeCall, IMenuBuilder menuBuilder)
        {
            this.StateParams.LayoutStateMachine.LogStateEvent(this, skypeCall.ToString(), "OnPrimaryCallRemoved");

            // The primary is cleared before the menu and active-content events, the same order
            // every other handler here uses.
            this.StateParams.ActiveRegionEventBroker.RaisePrimaryCallCleared(skypeCall);

            this.StateParams.ActiveRegionEventBroker.RaiseActiveRegionMenuChanged(
                menuBuilder.BuildCallActions(this.m_context.RelatedCall));

            this.StateParams.ActiveRegionEventBroker.RaiseActiveRegionActiveContentChanged(
                ActiveContent.Related, 
                RelatedContent.RelatedCall, 
                this.m_context.RelatedCall.AlertLevel);

            return
                this.StateParams.StateFactory.CreateRelatedCall(new LayoutRelatedCallContext(this.m_context, menuBuilder));
        }

        /// <summary>
        /// A new primary call replaces the current one while the related call is kept. The menu
        /// combines both, and the primary region stays active with the new call's alert level.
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
                    new LayoutPrimaryWithRelatedCallContext(skypeCall, this.m_context.RelatedCall, menuBuilder));
        }

        /// <summary>
        /// When the related call ends, the state falls back to primary-only. No menu builder is
        /// passed in, so the one stored in the context is reused both for the menu and for the next
        /// context.
        /// </summary>
        public override ILayoutState OnRelatedCallRemoved(ISkypeCall skypeCall)
        {
            this.StateParams.LayoutStateMachine.LogStateEvent(this, skypeCall.ToString(), "OnRelatedCallRemoved");

            this.StateParams.ActiveRegionEventBroker.RaiseRelatedCallCleared(skypeCall);

            this.StateParams.ActiveRegionEventBroker.RaiseActiveRegionMenuChanged(
                this.m_context.MenuBuilder.BuildCallActions(this.m_context.PrimaryCall));

            this.StateParams.ActiveRegionEventBroker.RaiseActiveRegionActiveContentChanged(
                ActiveContent.Primary, 
                RelatedContent.NoRelatedContent, 
                this.m_context.PrimaryCall.AlertLevel);

            return
                this.StateParams.StateFactory.CreatePrimaryCall(
                    new LayoutPrimaryContext(this.m_context, this.m_context.MenuBuilder));
        }

        /// <summary>
        /// Replaces the related call while keeping the primary. The menu is built with the
        /// context's menu builder rather than the menuBuilder argument, and the next context
        /// carries that stored builder forward. The primary region stays active, so the alert level
        /// comes from the primary call.
        /// </summary>
        public override ILayoutState OnRelatedCall(ISkypeCall skypeCall, IMenuBuilder menuBuilder)
        {
            this.StateParams.LayoutStateMachine.LogStateEvent(this, skypeCall.ToString(), "OnRelatedCall");

            this.StateParams.ActiveRegionEventBroker.RaiseRelatedCallChanged(skypeCall);

            this.StateParams.ActiveRegionEventBroker.RaiseActiveRegionMenuChanged(
                this.m_context.MenuBuilder.BuildCallActionsWithRelatedCall(this.m_context.PrimaryCall, skypeCall));

            this.StateParams.ActiveRegionEventBroker.RaiseActiveRegionActiveContentChanged(
                ActiveContent.Primary, 
                RelatedContent.RelatedCall, 
                this.m_context.PrimaryCall.AlertLevel);

            return
                this.StateParams.StateFactory.CreatePrimaryWithRelatedCall(
                    new LayoutPrimaryWithRelatedCallContext(
                        this.m_context.PrimaryCall, 
                        skypeCall, 
                        this.m_context.MenuBuilder));
        }

        /// <summary>
        /// Unlike OnRelatedCall, this makes the related region the active content, so the alert
        /// level comes from the new related call. The passed menuBuilder is also the one used and
        /// stored.
        /// </summary>
        public override ILayoutState OnRelatedCallActive(ISkypeCall skypeCall, IMenuBuilder menuBuilder)
        {
            this.StateParams.LayoutStateMachine.LogStateEvent(this, skypeCall.ToString(), "OnRelatedCallActive");

            this.StateParams.ActiveRegionEventBroker.RaiseRelatedCallChanged(skypeCall);

            this.StateParams.ActiveRegionEventBroker.RaiseActiveRegionMenuChanged(
                menuBuilder.BuildCallActionsWithRelatedCall(this.m_context.PrimaryCall, skypeCall));

            this.StateParams.ActiveRegionEventBroker.RaiseActiveRegionActiveContentChanged(
                ActiveContent.Related, 
                RelatedContent.RelatedCall, 
                skypeCall.AlertLevel);

            return
                this.StateParams.StateFactory.CreatePrimaryWithRelatedCall(
                    new LayoutPrimaryWithRelatedCallContext(
                        this.m_context.PrimaryCall, 
                        skypeCall, 
                        menuBuilder));
        }

        /// <summary>
        /// Forwards a participant contact change only to the region showing the matching call,
        /// compared by CallReference. The primary is checked first, so a call matching both raises
        /// only the primary event. Every path returns null, and no menu or content event is raised.
        /// </summary>
        public override ILayoutState OnCallParticipantContactChanged(ISkypeCall skypeCall)
        {
            this.StateParams.LayoutStateMachine.LogStateEvent(this, skypeCall.ToString(), "OnCallParticipantContactChanged");

            if (skypeCall.CallReference == this.m_context.PrimaryCall.CallReference)
            {
                this.StateParams.ActiveRegionEventBroker.RaisePrimaryCallChanged(skypeCall);

                return null;
            }

            if (skypeCall.CallReference == this.m_context.RelatedCall.CallReference)
            {
                this.StateParams.ActiveRegionEventBroker.RaiseRelatedCallChanged(skypeCall);

                return null;
            }

            return null;
        }

        /// <summary>
        /// Selecting a detailed contact replaces the related call with that contact beside the
        /// primary call, leading to the primary-with-related-contact state.
        /// </summary>
        public override ILayoutState OnDetailedContactSelected(
            IDetailedContact skypeContact, 
            IMenuBuilder menuBuilder)
        {
            this.StateParams.LayoutStateMachine.LogStateEvent(this, skypeContact.ToString(), "OnDetailedContactSelected");

            // The related call is cleared first because the related slot is about to show the
            // contact instead.
            this.StateParams.ActiveRegionEventBroker.RaiseRelatedCallCleared(this.m_context.RelatedCall);

            this.StateParams.ContactEventBroker.RaiseDetailedContactChanged(
                this.StateParams.ContactFactory.CreateUIDetailedContact(skypeContact));

            // An empty endpoint is passed to the menu and stored in the next context. A later
            // OnDetailedContactEndpointSelected in that state replaces it with a chosen address.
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

        #endregion
    }
}
