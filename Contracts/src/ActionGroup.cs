namespace Contracts
{
    /// <summary>
    /// The group an action is shown in: the primary (application) actions or the call actions.
    /// </summary>
    public enum ActionGroup
    {
        Primary,
        CallActions
    }
}
