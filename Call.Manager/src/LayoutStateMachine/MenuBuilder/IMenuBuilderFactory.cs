/*
 * Supplies one IMenuBuilder per call situation: none, offering, ringback, connected, held, parked,
 * transferring and three stages of supervised transfer. Each builder turns calls and contacts into
 * an IMenu of call actions, and layout state events receive the builder to use.
 */
using Call.Manager.Call_Repository;
using Contracts.Call_Manager.Interfaces;
using Contracts.Menus;

namespace Call.Manager.LayoutStateMachine.MenuBuilder
{
	internal interface IMenuBuilderFactory
	{
		IMenuBuilder None { get; }
		IMenuBuilder Offering { get; }
		IMenuBuilder Ringback { get; }
		IMenuBuilder Connected { get; }
		IMenuBuilder Held { get; }
		IMenuBuilder Parked { get; }
		IMenuBuilder Transferring { get; }
		IMenuBuilder SupervisedTransfer { get; }
		IMenuBuilder StartingSupervisedTransfer { get; }
		IMenuBuilder SupervisedTransferSwapped { get; }
	}

	internal interface IMenuBuilder
	{
		IMenu BuildCallActions(ISkypeCall call);
		/// <summary>
		/// The contact variants take the chosen endpoint as a string alongside the detailed
		/// contact.
		/// </summary>
		IMenu BuildCallActionsWithContact(ISkypeCall activeCall, IDetailedContact contact, string selectedEndpoint);
		IMenu BuildCallActionsContactOnly(IDetailedContact contact, string selectedEndpoint);
		/// <summary>
		/// Builds actions for an active call together with an inactive one.
		/// </summary>
		IMenu BuildCallActionsWithRelatedCall(ISkypeCall activeCall, ISkypeCall inActiveCall);
	}
}
