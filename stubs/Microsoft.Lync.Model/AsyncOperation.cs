// Stand-in for the Lync client SDK, written from the calls of SkypeClient.Connector: the IAsyncResult of its Begin*/End* calls (no SDK type).
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Threading;

namespace Microsoft.Lync.Model
{
    /// <summary>
    /// Completes on the thread pool, then calls the callback; End* waits for it and gives back its
    /// result or throws its error. Like the client, which works on one thread, the operations' work
    /// runs one at a time in the order they were begun (a call dropped, then another retrieved,
    /// reports Disconnected before Connected); the callbacks run apart from it.
    /// </summary>
    internal sealed class AsyncOperation : IAsyncResult
    {
        private static readonly Queue<Action> s_inOrder = new Queue<Action>();
        private static bool s_running;

        private readonly ManualResetEvent m_done = new ManualResetEvent(false);
        private readonly AsyncCallback m_callback;
        private object m_result;
        private Exception m_error;

        private AsyncOperation(AsyncCallback callback, object state)
        {
            m_callback = callback;
            AsyncState = state;
        }

        public object AsyncState { get; }

        public WaitHandle AsyncWaitHandle => m_done;

        public bool CompletedSynchronously => false;

        public bool IsCompleted { get; private set; }

        /// <summary>
        /// An operation that completes when a far end acts (Complete).
        /// </summary>
        internal static AsyncOperation Pending(AsyncCallback callback, object state)
        {
            return new AsyncOperation(callback, state);
        }

        internal static IAsyncResult Start(Action work, AsyncCallback callback, object state)
        {
            return Start(() => { work(); return null; }, callback, state);
        }

        /// <summary>
        /// Runs the work on the thread pool and completes with its result or error.
        /// </summary>
        internal static IAsyncResult Start(Func<object> work, AsyncCallback callback, object state)
        {
            var operation = Pending(callback, state);
            InOrder(() =>
            {
                object result = null;
                Exception error = null;
                try
                {
                    result = work();
                }
                catch (Exception exception)
                {
                    error = exception;
                }
                operation.Complete(result, error);
            });
            return operation;
        }

        internal void Complete(object result, Exception error)
        {
            ThreadPool.QueueUserWorkItem(_ => Finish(result, error));
        }

        /// <summary>
        /// Queues the work behind the work begun before it; one pool thread at a time runs the queue.
        /// </summary>
        private static void InOrder(Action work)
        {
            lock (s_inOrder)
            {
                s_inOrder.Enqueue(work);
                if (s_running)
                {
                    return;
                }
                s_running = true;
            }
            ThreadPool.QueueUserWorkItem(_ =>
            {
                while (true)
                {
                    Action next;
                    lock (s_inOrder)
                    {
                        if (s_inOrder.Count == 0)
                        {
                            s_running = false;
                            return;
                        }
                        next = s_inOrder.Dequeue();
                    }
                    next();
                }
            });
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

        private void Finish(object result, Exception error)
        {
            m_result = result;
            m_error = error;
            IsCompleted = true;
            m_done.Set();
            m_callback?.Invoke(this);
        }
    }
}
