/*
 * Builds the states used by the layout state machine by handing each Create call to one injected
 * delegate and passing its context through unchanged. Each public method maps to exactly one
 * delegate, and the class keeps no other state. Whether a call yields a new instance, and what a
 * state receives besides its context, depends entirely on the delegates supplied at construction.
 * Callers get every state back only as ILayoutState.
 */
using System;
using Call.Manager.LayoutStateMachine.Contexts;
using Call.Manager.LayoutStateMachine.LayoutCallStates;

namespace Call.Manager.LayoutStateMachine
{
    internal class LayoutStateFactory : ILayoutStateFactory
    {
        /// <summary>
        /// Takes no argument, because the no-active-calls state is built without a context.
        /// </summary>
        private readonly Func<LayoutNoActiveCalls> m_layoutNoActiveCallsFactory;
        private readonly Func<LayoutPrimaryContext, LayoutPrimaryCall> m_layoutPrimaryFactory;
        private readonly Func<LayoutRelatedCallContext, LayoutRelatedCall> m_layoutRelatedCallFactory;
        private readonly Func<LayoutRelatedContactContext, LayoutRelatedContact> m_layoutRelatedContactFactory;
        private readonly Func<LayoutPrimaryWithRelatedCallContext, LayoutPrimaryWithRelatedCall> m_layoutPrimaryWithRelatedCallFactory;
        private readonly Func<LayoutPrimaryWithRelatedContactContext, LayoutPrimaryWithRelatedContact> m_layoutPrimaryWithRelatedContactFactory;

        /// <summary>
        /// The parameters list the call and contact delegates in a different order from the fields.
        /// Every delegate type is distinct, so an argument in the wrong position fails to compile
        /// instead of wiring the wrong state.
        /// </summary>
        public LayoutStateFactory(Func<LayoutNoActiveCalls> layoutNoActiveCallsFactory, Func<LayoutPrimaryContext, LayoutPrimaryCall> layoutPrimaryFactory,
            Func<LayoutRelatedCallContext, LayoutRelatedCall> layoutRelatedCallFactory, Func<LayoutPrimaryWithRelatedCallContext, LayoutPrimaryWithRelatedCall> layoutPrimaryWithRelatedCallFactory,
             Func<LayoutRelatedContactContext, LayoutRelatedContact> layoutRelatedContactFactory, Func<LayoutPrimaryWithRelatedContactContext, LayoutPrimaryWithRelatedContact> layoutPrimaryWithRelatedContactFactory)
        {
            // Nothing is checked for null here, so a null delegate only throws when its Create
            // method calls Invoke.
            m_layoutNoActiveCallsFactory = layoutNoActiveCallsFactory;
            m_layoutPrimaryFactory = layoutPrimaryFactory;
            m_layoutRelatedCallFactory = layoutRelatedCallFactory;
            m_layoutPrimaryWithRelatedCallFactory = layoutPrimaryWithRelatedCallFactory;
            m_layoutRelatedContactFactory = layoutRelatedContactFactory;
            m_layoutPrimaryWithRelatedContactFactory = layoutPrimaryWithRelatedContactFactory;
        }

        public ILayoutState CreateNoActiveCalls()
        {
            return m_layoutNoActiveCallsFactory.Invoke();
        }

        public ILayoutState CreatePrimaryCall(LayoutPrimaryContext context)
        {
            return m_layoutPrimaryFactory.Invoke(context);
        }

        public ILayoutState CreateRelatedCall(LayoutRelatedCallContext callContext)
        {
            return m_layoutRelatedCallFactory.Invoke(callContext);
        }

        public ILayoutState CreatePrimaryWithRelatedCall(LayoutPrimaryWithRelatedCallContext context)
        {
            return m_layoutPrimaryWithRelatedCallFactory.Invoke(context);
        }
        public ILayoutState CreateRelatedContact(LayoutRelatedContactContext context)
        {
            return m_layoutRelatedContactFactory.Invoke(context);
        }

        public ILayoutState CreatePrimaryWithRelatedContact(LayoutPrimaryWithRelatedContactContext context)
        {
            return m_layoutPrimaryWithRelatedContactFactory.Invoke(context);
        }
    }

}
