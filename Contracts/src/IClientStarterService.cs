namespace Contracts
{
    /// <summary>
    /// Starts the messaging client. CanStartClient is false when no client program was found to
    /// start.
    /// </summary>
    public interface IClientStarterService
    {
        bool CanStartClient { get; }
        void StartClient();
    }
}
