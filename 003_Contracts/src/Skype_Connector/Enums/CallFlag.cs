namespace Contracts.Skype_Connector.Enums
{
    /// <summary>
    /// Flags that are read through CheckCallFlag.
    /// </summary>
    public enum CallFlag
    {
        NewCall,
        CallerKnown,
        CallIsParkedFor,
        CallIsPickedUpByParkFor,
        CallIsDelegated
    }
}
