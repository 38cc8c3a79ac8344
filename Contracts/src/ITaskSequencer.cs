using System;

namespace Contracts
{
    /// <summary>
    /// Runs tasks on the call manager's own thread. The delay is in milliseconds; a delay of 0
    /// queues the task behind the tasks already due. The prefix tags the log lines the task writes.
    /// </summary>
    public interface ITaskSequencer : IAxisExecutionContext
    {
        void Schedule(double delay, Action task, params object[] parameters);
        void Schedule(double delay, string prefix, Action task, params object[] parameters);
    }
}
