using System;

namespace Contracts
{
    /// <summary>
    /// A single worker thread that runs queued work in order. CheckAccess tells whether the caller
    /// already runs on that thread.
    /// </summary>
    public interface IAxisExecutionContext
    {
        void Execute(Action task);
        bool CheckAccess();
    }
}
