/*
 * Contract for checking thread access and running actions through a dispatcher, blocking, queued
 * or as awaitable tasks.
 */
using System;
using System.Threading.Tasks;

namespace Utilities
{
    public interface IDispatcher
    {
        bool CheckAccess();
        void Invoke(Action action);
        void BeginInvoke(Action action);
        Task InvokeAsync(Action action);
        Task<TResult> InvokeAsync<TResult>(Func<TResult> function);
    }
}
