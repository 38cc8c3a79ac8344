/*
 * Serilog enricher adding a ThreadName property: the thread's name, or for an unnamed thread its
 * managed id zero-padded to four digits, so id 7 gives 0007.
 */
using System.Threading;
using Serilog.Core;
using Serilog.Events;

namespace Utilities.Serilog
{
    internal class ThreadNameEnricher : ILogEventEnricher
    {
        public void Enrich(LogEvent logEvent, ILogEventPropertyFactory propertyFactory)
        {
            logEvent.AddPropertyIfAbsent(propertyFactory.CreateProperty("ThreadName",
                Thread.CurrentThread.Name ?? Thread.CurrentThread.ManagedThreadId.ToString("D4")));
        }
    }
}
