/*
 * Serilog enricher that adds a one-letter "level" property to each event, so output templates can
 * show a compact level such as W for Warning.
 */
using Serilog.Core;
using Serilog.Events;

namespace Utilities.Serilog
{
    internal class LevelEnricher : ILogEventEnricher
    {
        public void Enrich(LogEvent logEvent, ILogEventPropertyFactory propertyFactory)
        {
            string levelString;
            switch (logEvent.Level)
            {
                case LogEventLevel.Verbose:
                    levelString = "V";
                    break;
                case LogEventLevel.Debug:
                    levelString = "D";
                    break;
                case LogEventLevel.Information:
                    levelString = "I";
                    break;
                case LogEventLevel.Warning:
                    levelString = "W";
                    break;
                case LogEventLevel.Error:
                    levelString = "E";
                    break;
                case LogEventLevel.Fatal:
                    levelString = "F";
                    break;
                default:
                    // Any level outside the six listed values throws ArgumentOutOfRangeException
                    // out of Enrich.
                    throw new System.ArgumentOutOfRangeException();
            }

            // AddPropertyIfAbsent leaves an existing "level" property in place.
            logEvent.AddPropertyIfAbsent(propertyFactory.CreateProperty("level", levelString));
        }
    }
}
