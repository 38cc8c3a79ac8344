namespace Contracts
{
    /// <summary>
    /// Work run again and again while the program runs. CronSpec is a five-field cron expression
    /// (minute hour day-of-month month day-of-week), such as "0 0 * * *" for every midnight.
    /// </summary>
    public interface IScheduledAction
    {
        void Execute();
        string CronSpec { get; }
    }
}
