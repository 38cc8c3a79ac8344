namespace Contracts
{
    /// <summary>
    /// Work run once at start-up, after the main window is shown. The actions run one after the
    /// other in the order of their BatchActionExecutionOrder.
    /// </summary>
    public interface IBatchAction
    {
        void Execute();
        BatchActionExecutionOrder BatchActionExecutionOrder { get; }
    }
}
