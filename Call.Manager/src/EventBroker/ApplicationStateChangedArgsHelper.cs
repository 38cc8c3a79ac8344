/*
 * Builds the ApplicationStateChangedArgs for each application state from fixed string keys and
 * optional callbacks, leaving every unused slot null. Each factory only constructs arguments. The
 * only inputs it reads are the call manager's action methods and, for the two client-down states,
 * the starter's CanStartClient flag.
 */
using Contracts;
using Contracts.EventBroker;
using Contracts.Skype_Connector;
using Utilities.Windows;

namespace Call.Manager.EventBroker
{
    internal static class ApplicationStateChangedArgsHelper
    {
        public static ApplicationStateChangedArgs CreateUserLoggedOut()
        {
            return new ApplicationStateChangedArgs(
                ApplicationState.UserLoggedOut,
                "HealthState_UserLoggedOut",
                null,
                null,
                null,
                null);
        }

        /// <summary>
        /// The logged-in state carries no string keys; its only payload is the call manager's
        /// background-click action in the last argument.
        /// </summary>
        public static ApplicationStateChangedArgs CreateUserLoggedIn(ICallManagerInternal callManager)
        {
            return new ApplicationStateChangedArgs(
                ApplicationState.UserLoggedIn,
                null,
                null,
                null,
                null,
                callManager.ActionBackgroundClick);
        }

        public static ApplicationStateChangedArgs CreateWaitForAuthorization()
        {
            return new ApplicationStateChangedArgs(
                ApplicationState.WaitForAuthorization,
                "HealthState_UserNotLoggedIn",
                null,
                null,
                null,
                null);
        }

        /// <summary>
        /// CanStartClient gates the label and the start action together, so both are present or
        /// both are null. When the starter cannot start the client, only the shutdown message key
        /// remains.
        /// </summary>
        public static ApplicationStateChangedArgs CreateClientShutdown(ICallManagerInternal callManager, IClientStarterService starter)
        {
            return new ApplicationStateChangedArgs(
                ApplicationState.ClientShutdown,
                "HealthState_ClientShutdown",
                null,
                starter.CanStartClient ? "HealthState_StartSkypeLabel" : null,
                starter.CanStartClient ? new System.Action(callManager.ActionStartSkypeClient) : null,
                null);
        }

        /// <summary>
        /// Differs from CreateClientShutdown only in the state value; both reuse the same message
        /// key and the same start-client gating.
        /// </summary>
        public static ApplicationStateChangedArgs CreateClientNotStarted(ICallManagerInternal callManager, IClientStarterService starter)
        {
            return new ApplicationStateChangedArgs(
                ApplicationState.ClientNotStarted,
                "HealthState_ClientShutdown",
                null,
                starter.CanStartClient ? "HealthState_StartSkypeLabel" : null,
                starter.CanStartClient ? new System.Action(callManager.ActionStartSkypeClient) : null,
                null);
        }

        /// <summary>
        /// Passes the same state and key as CreateWaitForAuthorization, so callers of either get
        /// identical constructor arguments.
        /// </summary>
        public static ApplicationStateChangedArgs CreateUserNotLoggedIn()
        {
            return new ApplicationStateChangedArgs(
                ApplicationState.WaitForAuthorization,
                "HealthState_UserNotLoggedIn",
                null,
                null,
                null,
                null);
        }

        public static ApplicationStateChangedArgs CreateClientVersionNotSupported()
        {
            return new ApplicationStateChangedArgs(
                ApplicationState.SkypeClientVersionNotSupported,
                "HealthState_ClientIncompatibleSkypeVersion",
                "HealthState_IncompatibleSkypeVersionLabel",
                null,
                null,
                null);
        }

        /// <summary>
        /// The help call sits inside a lambda, so help is shown only when the action is invoked,
        /// not when the args are built.
        /// </summary>
        public static ApplicationStateChangedArgs CreateSkypeAssemblyLoadFailure()
        {
            return new ApplicationStateChangedArgs(
                ApplicationState.SkypeAssemblyLoadFailure,
                "HealthState_SkypeAssemblyLoadFailure",
                null,
                "HealthState_ReinstallSkype",
                () => HelpManager.ShowHelp(3050),
                null);
        }
    }
}
