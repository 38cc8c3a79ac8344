/*
 * Builds the state objects for the Skype client state machine. Each create method hands its
 * context to one of ten delegates injected at construction and returns the result as
 * ISkypeClientState. The delegates are stored once and never replaced, so every call is a plain
 * forward with no caching or checks: whatever a delegate returns reaches the caller unchanged.
 * Most states are built from a SkypeClientNotConnectedContext. Only the logged-in state takes a
 * SkypeClientLoggedInContext, and only the wait-for-authorization state takes a
 * SkypeClientAuthorizedContext, so a caller must hold the right kind of context for the state it
 * asks for.
 */
namespace Call.Manager.SkypeClientStateMachine
{
    using System;

    using Contexts;

    using SkypeClientStates;

    /// <summary>
    /// creates the SkypeClientstate object the state factory creates the class objects that represent the skype states.
    /// </summary>
    class SkypeClientStateFactory : ISkypeClientStateFactory
    {
        /// <summary>
        /// Each field holds the delegate for one state, and the delegate's input type fixes which
        /// kind of context that state receives.
        /// </summary>
        private readonly Func<SkypeClientNotConnectedContext, SkypeClientLoading> m_skypeClientLoadingFactory;
        private readonly Func<SkypeClientLoggedInContext, SkypeClientLoggedIn> m_skypeClientLoggedInFactory;
        private readonly Func<SkypeClientNotConnectedContext, SkypeClientLoggedOut> m_skypeClientLoggedOutFactory;
        private readonly Func<SkypeClientNotConnectedContext, SkypeClientNotLoggedIn> m_skypeClientNotLoggedInFactory;
        private readonly Func<SkypeClientNotConnectedContext, SkypeClientNotStarted> m_skypeClientNotStartedFactory;
        private readonly Func<SkypeClientNotConnectedContext, SkypeClientShutdown> m_skypeClientShutdownFactory;
        private readonly Func<SkypeClientNotConnectedContext, SkypeClientStartedStateUnknown> m_skypeClientStartedStateUnknownFactory;
        /// <summary>
        /// This is the only delegate that takes an authorized context, and
        /// CreateSkypeClientWaitForAuthorization is the only method that uses it.
        /// </summary>
        private readonly Func<SkypeClientAuthorizedContext, SkypeClientWaitForAuthorization> m_skypeClientWaitForAuthorizationFactory;
        private readonly Func<SkypeClientNotConnectedContext, SkypeClientVersionNotSupported> m_skypeClientVersionNotSupportedFactory;
        private readonly Func<SkypeClientNotConnectedContext, SkypeAssemblyLoadFailure> m_skypeAssemblyLoadFailureFactory;
        //---------------------------------------------------------------
        public SkypeClientStateFactory(
        //---------------------------------------------------------------
            Func<SkypeClientNotConnectedContext, SkypeClientLoading> skypeClientLoadingFactory,
            Func<SkypeClientLoggedInContext, SkypeClientLoggedIn> skypeClientLoggedInFactory,
            Func<SkypeClientNotConnectedContext, SkypeClientLoggedOut> skypeClientLoggedOutFactory,
            Func<SkypeClientNotConnectedContext, SkypeClientNotLoggedIn> skypeClientNotLoggedInFactory,
            Func<SkypeClientNotConnectedContext, SkypeClientNotStarted> skypeClientNotStartedFactory,
            Func<SkypeClientNotConnectedContext, SkypeClientShutdown> skypeClientShutdownFactory,
            Func<SkypeClientNotConnectedContext, SkypeClientStartedStateUnknown> skypeClientStartedStateUnknownFactory,
            Func<SkypeClientAuthorizedContext, SkypeClientWaitForAuthorization> skypeClientWaitForAuthorizationFactory,
            Func<SkypeClientNotConnectedContext, SkypeClientVersionNotSupported> skypeClientVersionNotSupportedFactory,
            Func<SkypeClientNotConnectedContext, SkypeAssemblyLoadFailure> skypeAssemblyLoadFailureFactory
            )
        {
            // There are no null checks here: a null delegate is stored as given and fails with a
            // NullReferenceException only when its create method is first called.
            m_skypeClientLoadingFactory = skypeClientLoadingFactory;
            m_skypeClientLoggedInFactory = skypeClientLoggedInFactory;
            m_skypeClientLoggedOutFactory = skypeClientLoggedOutFactory;
            m_skypeClientNotLoggedInFactory = skypeClientNotLoggedInFactory;
            m_skypeClientNotStartedFactory = skypeClientNotStartedFactory;
            m_skypeClientShutdownFactory = skypeClientShutdownFactory;
            m_skypeClientStartedStateUnknownFactory = skypeClientStartedStateUnknownFactory;
            m_skypeClientWaitForAuthorizationFactory = skypeClientWaitForAuthorizationFactory;
            m_skypeClientVersionNotSupportedFactory = skypeClientVersionNotSupportedFactory;
            m_skypeAssemblyLoadFailureFactory = skypeAssemblyLoadFailureFactory;
        }

        /// <summary>
        /// Returns the loading state typed as the interface, so the state machine can switch
        /// between states without knowing their classes.
        /// </summary>
        public ISkypeClientState CreateSkypeClientLoading(SkypeClientNotConnectedContext context)
        {
            return m_skypeClientLoadingFactory(context);
        }

        public ISkypeClientState CreateSkypeClientNotStarted(SkypeClientNotConnectedContext context)
        {
            return m_skypeClientNotStartedFactory(context);
        }

        public ISkypeClientState CreateSkypeClientStartedStateUnknown(SkypeClientNotConnectedContext context)
        {
            return m_skypeClientStartedStateUnknownFactory(context);
        }

        public ISkypeClientState CreateSkypeClientNotLoggedIn(SkypeClientNotConnectedContext context)
        {
            return m_skypeClientNotLoggedInFactory(context);
        }

        /// <summary>
        /// Unlike most create methods, this one requires a logged-in context; a not-connected
        /// context does not fit here.
        /// </summary>
        public ISkypeClientState CreateSkypeClientLoggedIn(SkypeClientLoggedInContext context)
        {
            return m_skypeClientLoggedInFactory(context);
        }

        public ISkypeClientState CreateSkypeClientShutdown(SkypeClientNotConnectedContext context)
        {
            return m_skypeClientShutdownFactory(context);
        }

        public ISkypeClientState CreateSkypeClientLoggedOut(SkypeClientNotConnectedContext context)
        {
            return m_skypeClientLoggedOutFactory(context);
        }

        /// <summary>
        /// Takes an authorized context, the third kind of context this factory accepts.
        /// </summary>
        public ISkypeClientState CreateSkypeClientWaitForAuthorization(SkypeClientAuthorizedContext context)
        {
            return m_skypeClientWaitForAuthorizationFactory(context);
        }
        public ISkypeClientState CreateSkypeClientVersionNotSupported(SkypeClientNotConnectedContext context)
        {
            return m_skypeClientVersionNotSupportedFactory(context);
        }

        /// <summary>
        /// The assembly-load-failure state is built from the same not-connected context as the
        /// startup and version states.
        /// </summary>
        public ISkypeClientState CreateSkypeAssemblyLoadFailure(SkypeClientNotConnectedContext context)
        {
            return m_skypeAssemblyLoadFailureFactory(context);
        }
    }
}
