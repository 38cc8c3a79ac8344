/*
 * Turns an application state value into descriptive event args and publishes them, both as an
 * internal event and as an observable stream over that event. RaiseApplicationStateChanged picks a
 * helper factory for the state. For some states it passes in the call manager and the client
 * starter service supplied to the constructor. Observers that subscribe to ApplicationStateChanged
 * receive a fresh copy of each raised args object.
 */
using Contracts.Call_Manager.Interfaces;
using Contracts.EventBroker;
using Contracts;
using System;
using System.Linq;
using System.Reactive.Linq;
using Utilities;
using Utilities.Windows;

namespace Call.Manager.EventBroker
{
    internal class HealthStateEventBroker : IHealthStateEventBrokerInternal, IHealthStateEventBroker
    {
        #region IHealthStateEventBrokerInternal

        /// <summary>
        /// Fired by RaiseApplicationStateChanged and wrapped by the ApplicationStateChanged
        /// observable.
        /// </summary>
        public event EventHandler<ApplicationStateChangedArgs> ApplicationStateChangedInternal;
        /// <summary>
        /// Passed to the helper for the ClientNotStarted, ClientShutdown and UserLoggedIn states.
        /// </summary>
        private ICallManagerInternal m_callManagerInternal;
        /// <summary>
        /// Passed to the helper only for the ClientNotStarted and ClientShutdown states.
        /// </summary>
        readonly IClientStarterService m_starterService;

        public HealthStateEventBroker(ICallManagerInternal callManagerInternal, IClientStarterService starterService)
        {
            m_callManagerInternal = callManagerInternal;
            m_starterService = starterService;
        }

        /// <summary>
        /// Each listed state maps to its own factory call, and the result is raised as it comes
        /// back.
        /// </summary>
        public void RaiseApplicationStateChanged(ApplicationState applicationState)
        {
            // Any state not matched by a case leaves this null, and null is what gets passed to
            // Raise.
            ApplicationStateChangedArgs applicationStateChangedArgs = null;
            switch (applicationState)
            {
                case ApplicationState.UserLoggedOut:
                    applicationStateChangedArgs = ApplicationStateChangedArgsHelper.CreateUserLoggedOut();
                    break;
                case ApplicationState.ClientNotStarted:
                    applicationStateChangedArgs =
                        ApplicationStateChangedArgsHelper.CreateClientNotStarted(m_callManagerInternal, m_starterService);
                    break;
                case ApplicationState.ClientShutdown:
                    applicationStateChangedArgs =
                        ApplicationStateChangedArgsHelper.CreateClientShutdown(m_callManagerInternal, m_starterService);
                    break;
                case ApplicationState.SkypeClientVersionNotSupported:
                    applicationStateChangedArgs = ApplicationStateChangedArgsHelper.CreateClientVersionNotSupported();
                    break;
                case ApplicationState.SkypeAssemblyLoadFailure:
                    applicationStateChangedArgs = ApplicationStateChangedArgsHelper.CreateSkypeAssemblyLoadFailure();
                    break;
                case ApplicationState.UserLoggedIn:
                    applicationStateChangedArgs =
                        ApplicationStateChangedArgsHelper.CreateUserLoggedIn(m_callManagerInternal);
                    break;
                case ApplicationState.UserNotLoggedIn:
                    applicationStateChangedArgs = ApplicationStateChangedArgsHelper.CreateUserNotLoggedIn();
                    break;
                case ApplicationState.WaitForAuthorization:
                    applicationStateChangedArgs = ApplicationStateChangedArgsHelper.CreateWaitForAuthorization();
                    break;
            }
            
            // Raised with this broker as the sender.
            ApplicationStateChangedInternal.Raise(this,
                applicationStateChangedArgs);
        }
        #endregion
        #region IHealthStateEventBroker

        /// <summary>
        /// Each subscription attaches a handler to ApplicationStateChangedInternal, and disposing
        /// the subscription detaches it.
        /// </summary>
        public IObservable<ApplicationStateChangedArgs> ApplicationStateChanged {
            get
            {
                // The Select rebuilds the args from all six fields: state, title, detail, link
                // text, link action and background-click action.
                return Observable.FromEventPattern<ApplicationStateChangedArgs>(
                    h => ApplicationStateChangedInternal += h,
                    h => ApplicationStateChangedInternal -= h)
                    .Select(x => new ApplicationStateChangedArgs(x.EventArgs.ApplicationState, 
                        x.EventArgs.ApplicationStateTitle,
                        x.EventArgs.ApplicationStateDetail, x.EventArgs.ApplicationStateLinkText, 
                        x.EventArgs.ApplicationStateLinkAction,
                        x.EventArgs.ClickOnBackgroundAction));
            }
        }
        #endregion
    }
}
