/*
 * Layout state for when the active region shows nothing. Each handler logs the event and raises
 * active-region events for the call or contact, the menu and the active content. It then shows
 * statistics and returns the next state from the state factory, built with a fresh context.
 * Participant contact changes are logged here and lead to no new state.
 */
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Contracts;
using Contracts.Call_Manager.Interfaces;
using Contracts.EventBroker;
using Contracts.EventBroker.Enum;
using Autofac;
using Call.Manager.Call_Repository;
using Utilities;
using Call.Manager.LayoutStateMachine.Contexts;
using Call.Manager.LayoutStateMachine.MenuBuilder;
using Call.Manager.State_Machine;

namespace Call.Manager.LayoutStateMachine.LayoutCallStates
{
    //Layout State: No Active Calls
    internal class LayoutNoActiveCalls : LayoutStateBase
    {
        #region Constructor
        public LayoutNoActiveCalls(ILogger logger, ILayoutStateParameters stateParams) : base(logger, stateParams)
        { }
        #endregion

        /// <summary>
        /// The passed builder builds the menu and is also stored in the new context, so later
        /// states reuse it.
        /// </summary>
        public override ILayoutState OnPrimaryCall(ISkypeCall skypeCall, IMenuBuilder menuBuilder)
        {
            StateParams.LayoutStateMachine.LogStateEvent(this, skypeCall.ToString(), "OnPrimaryCall");
            StateParams.ActiveRegionEventBroker.RaisePrimaryCallChanged(skypeCall);
            StateParams.ActiveRegionEventBroker.RaiseActiveRegionMenuChanged(menuBuilder.BuildCallActions(skypeCall));
            StateParams.ActiveRegionEventBroker.RaiseActiveRegionActiveContentChanged(ActiveContent.Primary, RelatedContent.NoRelatedContent, skypeCall.AlertLevel);
            StateParams.ApplicationEventBroker.RaiseStatisticsDisplayStateChanged(StatisticsDisplayState.Shown);
            return StateParams.StateFactory.CreatePrimaryCall(new LayoutPrimaryContext(skypeCall, menuBuilder));
        }

        /// <summary>
        /// A related call becomes the active content, with RelatedContent set to RelatedCall and
        /// the alert level taken from that call.
        /// </summary>
        public override ILayoutState OnRelatedCall(ISkypeCall skypeCall, IMenuBuilder menuBuilder)
        {
            StateParams.LayoutStateMachine.LogStateEvent(this, skypeCall.ToString(), "OnRelatedCall");
            StateParams.ActiveRegionEventBroker.RaiseRelatedCallChanged(skypeCall);
            StateParams.ActiveRegionEventBroker.RaiseActiveRegionMenuChanged(menuBuilder.BuildCallActions(skypeCall));
            StateParams.ActiveRegionEventBroker.RaiseActiveRegionActiveContentChanged(ActiveContent.Related, RelatedContent.RelatedCall, skypeCall.AlertLevel);
            StateParams.ApplicationEventBroker.RaiseStatisticsDisplayStateChanged(StatisticsDisplayState.Shown);
            return StateParams.StateFactory.CreateRelatedCall(new LayoutRelatedCallContext(skypeCall, menuBuilder));
        }

        /// <summary>
        /// The endpoint goes in as string.Empty to both the menu and the new context, so the
        /// related-contact state starts with that value; the alert level is Normal because no call
        /// is shown.
        /// </summary>
        public override ILayoutState OnDetailedContactSelected(IDetailedContact skypeContact, IMenuBuilder menuBuilder)
        {
            StateParams.LayoutStateMachine.LogStateEvent(this, skypeContact.ToString(), "OnDetailedContactSelected");
            StateParams.ContactEventBroker.RaiseDetailedContactChanged(StateParams.ContactFactory.CreateUIDetailedContact(skypeContact));
            StateParams.ActiveRegionEventBroker.RaiseActiveRegionMenuChanged(menuBuilder.BuildCallActionsContactOnly(skypeContact, string.Empty));
            StateParams.ActiveRegionEventBroker.RaiseActiveRegionActiveContentChanged(ActiveContent.Related, RelatedContent.DetailedContact, AlertLevel.Normal);
            StateParams.ApplicationEventBroker.RaiseStatisticsDisplayStateChanged(StatisticsDisplayState.Shown);
            return StateParams.StateFactory.CreateRelatedContact(new LayoutRelatedContactContext(skypeContact, string.Empty, menuBuilder));
        }

        /// <summary>
        /// Only logs and returns null rather than a new state, since there is no call on screen to
        /// refresh.
        /// </summary>
        public override ILayoutState OnCallParticipantContactChanged(ISkypeCall skypeCall)
        {
            StateParams.LayoutStateMachine.LogStateEvent(this, skypeCall.ToString(), "OnCallParticipantContactChanged");
            return null;
        }
    }
}
