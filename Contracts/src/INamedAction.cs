namespace Contracts
{
    /// <summary>
    /// The name a batch or scheduled action is logged under.
    /// </summary>
    public interface INamedAction
    {
        string ActionName { get; }
    }
}
