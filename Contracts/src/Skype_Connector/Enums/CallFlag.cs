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
        CallIsDelegated,
        Terminated,
        /// <summary>
        /// The caller is an internal user rather than an outside caller.
        /// </summary>
        Internal,
        /// <summary>
        /// The call came in through managed voice (a queue); only such calls are counted.
        /// </summary>
        ManagedVoice
    }
}
