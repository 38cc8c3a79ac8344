namespace Contracts.CallHistory.Data
{
    /// <summary>
    /// Direction of a handled call. The name is stored in the history database, where the counts
    /// look for Incoming and Outgoing.
    /// </summary>
    public enum CallDirection
    {
        Incoming,
        Outgoing
    }
}
