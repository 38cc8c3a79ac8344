namespace Contracts.EventBroker
{
    /// <summary>
    /// The outcome of the licence checks. Unknown means no check granted or refused use; an
    /// expired trial counts as Expired once all checks have run.
    /// </summary>
    public enum AuthorizationState
    {
        Unknown,
        Licensed,
        Expired,
        InGrace,
        InTrial,
        TrialExpired
    }
}
