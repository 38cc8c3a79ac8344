namespace Contracts.EventBroker
{
    /// <summary>
    /// The health of the connection to the messaging client and of the user's session, as the
    /// health message shows it.
    /// </summary>
    public enum ApplicationState
    {
        /// <summary>
        /// The client is not running; it was not found at start or stopped later.
        /// </summary>
        ClientNotStarted,
        /// <summary>
        /// The client was running and has shut down or can no longer be reached.
        /// </summary>
        ClientShutdown,
        SkypeClientVersionNotSupported,
        /// <summary>
        /// The client's assemblies could not be loaded.
        /// </summary>
        SkypeAssemblyLoadFailure,
        UserNotLoggedIn,
        UserLoggedOut,
        WaitForAuthorization,
        /// <summary>
        /// The user is signed in and the console works; the health message is empty.
        /// </summary>
        UserLoggedIn,
        /// <summary>
        /// The view models compare against this value; no state raises it.
        /// </summary>
        Worst
    }
}
