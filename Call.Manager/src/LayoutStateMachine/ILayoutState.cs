/*
 * A layout state that reacts to events about the primary call, a related call or detailed contact
 * shown beside it, secondary calls that are connecting, notified or held, and calls already
 * handled. Each method returns the ILayoutState to move to, so it fits
 * IClassStateMachine.TransitionState. IState adds timer handling and state comparison. Events that
 * change which call actions are offered take an IMenuBuilder so the state can rebuild its menu.
 * Most removal and change events take none.
 */
using Call.Manager.Call_Repository;
using Call.Manager.LayoutStateMachine.Contexts;
using Call.Manager.LayoutStateMachine.MenuBuilder;
using Call.Manager.State_Machine;
using Contracts;
using Contracts.Call_Manager.Interfaces;
using Contracts.EventBroker.Enum;
using Contracts.Skype_Connector.Interfaces;

namespace Call.Manager.LayoutStateMachine
{
	internal interface ILayoutState : IState<ILayoutState>
	{
		ILayoutState OnPrimaryCall(ISkypeCall skypeCall, IMenuBuilder menuBuilder);
		ILayoutState OnPrimaryCallRemoved(ISkypeCall skypeCall, IMenuBuilder menuBuilder);
		ILayoutState OnRelatedCall(ISkypeCall skypeCall, IMenuBuilder menuBuilder);
		ILayoutState OnRelatedCallActive(ISkypeCall skypeCall, IMenuBuilder menuBuilder);
		/// <summary>
		/// Unlike OnPrimaryCallRemoved, removing a related call takes no menu builder.
		/// </summary>
		ILayoutState OnRelatedCallRemoved(ISkypeCall skypeCall);
		ILayoutState OnDetailedContactSelected(IDetailedContact skypeContact, IMenuBuilder menuBuilder);
		ILayoutState OnDetailedContactChanged(IDetailedContact skypeContact);
		/// <summary>
		/// The address is the endpoint chosen on the contact, a string like the selectedEndpoint
		/// that IMenuBuilder's contact methods take.
		/// </summary>
		ILayoutState OnDetailedContactEndpointSelected(IDetailedContact skypeContact, string address);
		ILayoutState OnRemoveDetailedContact(IMenuBuilder menuBuilder);
		ILayoutState OnCallParticipantContactChanged(ISkypeCall skypeCall);
		ILayoutState OnSecondaryConnectingCall(ISkypeCall skypeCall);
		ILayoutState OnSecondaryConnectingCallRemoved(ISkypeCall skypeCall);
		ILayoutState OnSecondaryNotifiedCall(ISkypeCall skypeCall);
		ILayoutState OnSecondaryNotifiedCallRemoved(ISkypeCall skypeCall);
		/// <summary>
		/// Callers that omit the type get SecondaryCallType.OnHold. Passing another value
		/// classifies the held call differently.
		/// </summary>
		ILayoutState OnSecondaryHeldCall(ISkypeCall skypeCall, SecondaryCallType type = SecondaryCallType.OnHold);
		/// <summary>
		/// A separate entry for calls held after a failed transfer, taking only the call.
		/// </summary>
		ILayoutState OnSecondaryHeldCallDueToFailedTransfer(ISkypeCall call);
		ILayoutState OnSecondaryHeldCallRemoved(ISkypeCall skypeCall);
		ILayoutState OnHandledCallRemoved(ISkypeCall call);
		ILayoutState OnHandledCallTransferring(ISkypeCall call, ISkypeContact contact);
		ILayoutState OnHandledCallParked(ISkypeCall call);
	}
}
