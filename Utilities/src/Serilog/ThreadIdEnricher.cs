/*
 * Serilog enricher adding the current thread's managed id as a ThreadId property, leaving an
 * existing ThreadId untouched.
 */
using System.Threading;
using Serilog.Core;
using Serilog.Events;

namespace Utilities.Serilog
{
    internal class ThreadIdEnricher : ILogEventEnricher
    {
        public void Enrich(LogEvent logEvent, ILogEventPropertyFactory propertyFactory)
        {
            logEvent.AddPropertyIfAbsent(propertyFactory.CreateProperty("ThreadId", Thread.CurrentThread.ManagedThreadId));
        }
    }
}
