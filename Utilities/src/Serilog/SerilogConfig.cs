using System.IO;
using Serilog;
using Serilog.Core;
using Serilog.Events;

namespace Utilities.Serilog
{
    /// <summary>
    /// Builds the application's Serilog logger: one file a day under the log folder, each line
    /// carrying time, one-letter level, thread and message. The level is shared by every logger
    /// made here and can be changed while running.
    /// </summary>
    public static class SerilogConfig
    {
        private const string m_fileName = "AttendantConsole-.log";
        private const string m_outputTemplate = "{Timestamp:yyyy-MM-dd HH:mm:ss.fff} {level} [{ThreadId:000}:{ThreadName}] {Message:l}{NewLine}{Exception}";

        private static readonly LoggingLevelSwitch m_levelSwitch = new LoggingLevelSwitch(LogEventLevel.Information);

        public static global::Serilog.ILogger CreateLogger(string logFolder)
        {
            return new LoggerConfiguration()
                .MinimumLevel.ControlledBy(m_levelSwitch)
                .Enrich.With(new ThreadIdEnricher(), new ThreadNameEnricher(), new LevelEnricher())
                .WriteTo.File(Path.Combine(logFolder, m_fileName), outputTemplate: m_outputTemplate,
                              rollingInterval: RollingInterval.Day, shared: true)
                .CreateLogger();
        }

        public static void ChangeLogLevel(LogEventLevel level)
        {
            m_levelSwitch.MinimumLevel = level;
        }
    }
}
