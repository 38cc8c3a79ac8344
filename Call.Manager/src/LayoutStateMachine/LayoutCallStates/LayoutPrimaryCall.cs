/*
 * Layout state for when only a primary call fills the active region. Its handlers raise
 * active-region events and return the next state from the factory, built from the stored context
 * plus the incoming call or contact. Removing the primary call clears the region, shows an empty
 * menu, hides statistics and returns to the no-calls state. A related call or contact is added
 * alongside the primary call, and a participant contact change refreshes the primary call only.
 */
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Autofac;
using Contracts;
using Contracts.Call_Manager.Interfaces;
using Contracts.EventBroker;
using Contracts.EventBroker.Enum;
using Call.Manager.Call_Repository;
using Utilities;
using Call.Manager.LayoutStateMachine.Contexts;
using Call.Manager.LayoutStateMachine.MenuBuilder;
using Call.Manager.State_Machine;

namespace Call.Manager.LayoutStateMachine.LayoutCallStates
{
    //Layout State: Primary Call
    internal class LayoutPrimaryCall : LayoutStateBase
    {
        /// <summary>
        /// Holds the primary call and menu builder this state was entered with; related-call and
        /// contact transitions read the primary call from here.
        /// </summary>
        private readonly LayoutPrimaryContext m_context;

        #region Constructor
        public LayoutPrimaryCall(ILogger logger, ILayoutStateParameters stateParams, LayoutPrimaryContext context) : base(logger, stateParams)
        {
            m_context = context;
        }
        #endregion

        /// <summary>
        /// The empty menu comes from MenuBuilderFactory, not from the passed builder, and
        /// statistics are hidden, which reverses what entering from the no-calls state showed.
        /// </summary>
        public override ILayoutState OnPrimaryCallRemoved(ISkypeCall skypeCall, IMenuBuilder menuBuilder)
        {
            StateParams.LayoutStateMachine.LogStateEvent(this, skypeCall.ToString(), "OnPrimaryCallRemoved");
            StateParams.ActiveRegionEventBroker.RaisePrimaryCallCleared(skypeCall);
            StateParams.ActiveRegionEventBroker.RaiseActiveRegionMenuChanged(MenuBuilderFactory.BuildEmptyMenu());
            StateParams.ActiveRegionEventBroker.RaiseActiveRegionActiveContentChanged(ActiveContent.Primary, RelatedContent.NoRelatedContent, AlertLevel.Normal);
            StateParams.ApplicationEventBroker.RaiseStatisticsDisplayStateChanged(StatisticsDisplayState.Hidden);
            return StateParams.StateFactory.CreateNoActiveCalls();
        }

        /// <summary>
        /// Replaces the primary call and stays in the primary-call layout; unlike entry from the
        /// no-calls state, no statistics event is raised.
        /// </summary>
        public override ILayoutState OnPrimaryCall(ISkypeCall skypeCall, IMenuBuilder menuBuilder)
        {
            StateParams.LayoutStateMachine.LogStateEvent(this, skypeCall.ToString(), "OnPrimaryCall");
            StateParams.ActiveRegionEventBroker.RaisePrimaryCallChanged(skypeCall);
            StateParams.ActiveRegionEventBroker.RaiseActiveRegionMenuChanged(menuBuilder.BuildCallActions(skypeCall));
            StateParams.ActiveRegionEventBroker.RaiseActiveRegionActiveContentChanged(ActiveContent.Primary, RelatedContent.NoRelatedContent, skypeCall.AlertLevel);
            return StateParams.StateFactory.CreatePrimaryCall(new LayoutPrimaryContext(skypeCall, menuBuilder));
        }

        /// <summary>
        /// Builds the menu with the stored builder, not the passed one, and keeps the primary call
        /// as active content with the primary call's alert level, so the related call appears
        /// without taking focus.
        /// </summary>
        public override ILayoutState OnRelatedCall(ISkypeCall skypeCall, IMenuBuilder menuBuilder)
        {
            StateParams.LayoutStateMachine.LogStateEvent(this, skypeCall.ToString(), "OnRelatedCall");
            StateParams.ActiveRegionEventBroker.RaiseRelatedCallChanged(skypeCall);
            StateParams.ActiveRegionEventBroker.RaiseActiveRegionMenuChanged(m_context.MenuBuilder.BuildCallActionsWithRelatedCall(m_context.PrimaryCall, skypeCall));
            StateParams.ActiveRegionEventBroker.RaiseActiveRegionActiveContentChanged(ActiveContent.Primary, RelatedContent.RelatedCall, m_context.PrimaryCall.AlertLevel);
            return StateParams.StateFactory.CreatePrimaryWithRelatedCall(new LayoutPrimaryWithRelatedCallContext(m_context, skypeCall, m_context.MenuBuilder));
        }

        /// <summary>
        /// Unlike OnRelatedCall, uses the passed builder and makes the related call the active
        /// content with its own alert level.
        /// </summary>
        public override ILayoutState OnRelatedCallActive(ISkypeCall skypeCall, IMenuBuilder menuBuilder)
        {
            StateParams.LayoutStateMachine.LogStateEvent(this, skypeCall.ToString(), "OnRelatedCallActive");
            StateParams.ActiveRegionEventBroker.RaiseRelatedCallChanged(skypeCall);
            StateParams.ActiveRegionEventBroker.RaiseActiveRegionMenuChanged(menuBuilder.BuildCallActionsWithRelatedCall(m_context.PrimaryCall, skypeCall));
            StateParams.ActiveRegionEventBroker.RaiseActiveRegionActiveContentChanged(ActiveContent.Related, RelatedContent.RelatedCall, skypeCall.AlertLevel);
            return StateParams.StateFactory.CreatePrimaryWithRelatedCall(new LayoutPrimaryWithRelatedCallContext(m_context, skypeCall, menuBuilder));
        }

        /// <summary>
        /// Matching is by CallReference, and only a change to the primary call is re-raised; both
        /// branches return null, so the state never changes here.
        /// </summary>
        public override ILayoutState OnCallParticipantContactChanged(ISkypeCall skypeCall)
        {
            StateParams.LayoutStateMachine.LogStateEvent(this, skypeCall.ToString(), "OnCallParticipantContactChanged");
            if (skypeCall.CallReference == m_context.PrimaryCall.CallReference)
            {
                StateParams.ActiveRegionEventBroker.RaisePrimaryCallChanged(skypeCall);
                return null;
            }

            return null;
        }

        /// <summary>
        /// The contact is wrapped by the contact factory for the UI, and the endpoint starts as
        /// string.Empty in both the menu and the new context, while the primary call stays the
        /// active content.
        /// </summary>
        public override ILayoutState OnDetailedContactSelected(IDetailedContact skypeContact, IMenuBuilder menuBuilder)
        {
            StateParams.LayoutStateMachine.LogStateEvent(this, skypeContact.ToString(), "OnDetailedContactSelected");
            StateParams.ContactEventBroker.RaiseDetailedContactChanged(StateParams.ContactFactory.CreateUIDetailedContact(skypeContact));
            StateParams.ActiveRegionEventBroker.RaiseActiveRegionMenuChanged(menuBuilder.BuildCallActionsWithContact(m_context.PrimaryCall, skypeContact, string.Empty));
            StateParams.ActiveRegionEventBroker.RaiseActiveRegionActiveContentChanged(ActiveContent.Primary, RelatedContent.DetailedContact, m_context.PrimaryCall.AlertLevel);
            return StateParams.StateFactory.CreatePrimaryWithRelatedContact(new LayoutPrimaryWithRelatedContactContext(m_context, skypeContact, string.Empty, menuBuilder));
        }
    }
}
