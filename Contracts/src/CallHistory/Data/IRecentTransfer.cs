namespace Contracts.CallHistory.Data
{
    /// <summary>
    /// A recent transfer destination.
    /// </summary>
    public interface IRecentTransfer
    {
        string ContactId { get; }
    }
}
