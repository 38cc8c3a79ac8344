namespace ApplicationCore.Authorization
{
    /// <summary>
    /// Re-evaluates the authorization status and raises it to every listener.
    /// </summary>
    public interface IAuthorizationMonitorAction
    {
        void Execute();
    }
}
