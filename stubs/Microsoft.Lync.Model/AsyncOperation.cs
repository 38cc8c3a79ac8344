// Stand-in for the Lync client SDK, written from the calls of 007_SkypeClientConnector: the IAsyncResult of its Begin*/End* calls (no SDK type).
using System;
using System.Runtime.ExceptionServices;
using System.Threading;

namespace Microsoft.Lync.Model
{
    /// <summary>
    /// Runs the work on the thread pool, then completes and calls the callback; End* waits for it
    /// and gives back its result or throws its error.
    /// </summary>
    internal sealed class AsyncOperation : IAsyncResult
    {
        private readonly ManualResetEvent m_done = new ManualResetEvent(false);
        private object m_result;
        private Exception m_error;

        private AsyncOperation(object state)
        {
            AsyncState = state;
        }

        public object AsyncState { get; }

        public WaitHandle AsyncWaitHandle => m_done;

        public bool CompletedSynchronously => false;

        public bool IsCompleted { get; private set; }

        internal static IAsyncResult Start(Action work, AsyncCallback callback, object state)
        {
            return Start(() => { work(); return null; }, callback, state);
        }

        internal static IAsyncResult Start(Func<object> work, AsyncCallback callback, object state)
        {
            var operation = new AsyncOperation(state);
            ThreadPool.QueueUserWorkItem(_ =>
            {
                try
                {
                    operation.m_result = work();
                }
                catch (Exception exception)
                {
                    operation.m_error = exception;
                }
                operation.IsCompleted = true;
                operation.m_done.Set();
                callback?.Invoke(operation);
            });
            return operation;
        }

        internal static object End(IAsyncResult asyncResult)
        {
            var operation = (AsyncOperation)asyncResult;
            operation.m_done.WaitOne();
            if (operation.m_error != null)
            {
                ExceptionDispatchInfo.Capture(operation.m_error).Throw();
            }
            return operation.m_result;
        }
    }
}
