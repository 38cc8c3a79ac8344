/*
 * Scheduled action that logs one structured heartbeat line with the current process's handle
 * count, private, virtual and working-set memory in megabytes, and thread count. Its cron spec of
 * five asterisks is the standard cron form for every minute.
 */
using System.Diagnostics;
using Contracts;

namespace Utilities.Environment
{
    public class HeartbeatAction : IScheduledAction, INamedAction
    {
        private readonly ILogger m_logger;

        public HeartbeatAction(ILogger logger)
        {
            m_logger = logger;
        }
        
        public void Execute()
        {
            using (var currentProcess = Process.GetCurrentProcess())
            {
                // Integer division truncates: 157,286,400 bytes divided by 1,048,576 gives 150,
                // and 1,048,575 bytes gives 0.
                int privateMemoryMegaBytes = (int)(currentProcess.PrivateMemorySize64 / (1024 * 1024));
                int virtualMemoryMegaBytes = (int)(currentProcess.VirtualMemorySize64 / (1024 * 1024));
                int workingSetMegaBytes = (int)(currentProcess.WorkingSet64 / (1024 * 1024));
                int handleCount = currentProcess.HandleCount;
                int threadCount = currentProcess.Threads.Count;

                // The letters bind to the arguments in order: H handles, P private, T threads, V
                // virtual, W working set.
                m_logger.TraceStructured("Process heartbeat [H = {H}, P = {P}, T = {T}, V = {V}, W = {W}]", handleCount,
                    privateMemoryMegaBytes, threadCount, virtualMemoryMegaBytes, workingSetMegaBytes);
            }
        }

        public string ActionName
        {
            get { return "HeartbeatAction"; }
        }

        public string CronSpec
        {
            get { return "* * * * *"; }
        }
    }
}
