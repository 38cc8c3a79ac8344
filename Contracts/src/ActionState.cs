namespace Contracts
{
    /// <summary>
    /// Selected marks an action that is shown but cannot be run at the moment.
    /// </summary>
    public enum ActionState
    {
        Enabled,
        Selected
    }
}
