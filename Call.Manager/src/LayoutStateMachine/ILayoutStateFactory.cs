/*
 * Creates each layout state. Every creator except CreateNoActiveCalls takes a context type named
 * for its state, carrying the data that state starts with.
 */
using Call.Manager.LayoutStateMachine.Contexts;

namespace Call.Manager.LayoutStateMachine
{
	internal interface ILayoutStateFactory
	{
		ILayoutState CreateNoActiveCalls();
		ILayoutState CreatePrimaryCall(LayoutPrimaryContext context);
		ILayoutState CreateRelatedCall(LayoutRelatedCallContext context);
		ILayoutState CreatePrimaryWithRelatedCall(LayoutPrimaryWithRelatedCallContext context);
		ILayoutState CreateRelatedContact(LayoutRelatedContactContext context);
		ILayoutState CreatePrimaryWithRelatedContact(LayoutPrimaryWithRelatedContactContext context);
	}
}
