/*
 * Adapts the program's logger contract onto a Serilog logger created for the run-time log folder.
 * Most methods format the message with string.Format first and pass it as a single literal Msg
 * property, prefixed by a per-thread prefix when one is set; TraceStructured alone passes its
 * template and arguments to Serilog untouched. Trace, Always, TraceStructured, Start and End write
 * at Information, Excess at Debug, Warning and Error at their own levels.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using Contracts;
using Contracts.Preference;
using Serilog;
using Serilog.Events;

namespace Utilities.Serilog
{
    public class SerilogLogger : Contracts.ILogger
    {
        private readonly global::Serilog.ILogger m_logger;
        /// <summary>
        /// ThreadLocal, so a prefix set by SetThreadPrefix shows only on messages logged from that
        /// same thread; other threads start with null.
        /// </summary>
        private readonly ThreadLocal<string> m_loggerPrefix;

        public SerilogLogger(IRunTimeAccessor runTimeAccessor)
        {
            m_logger = SerilogConfig.CreateLogger(runTimeAccessor.LogFolder);
            m_loggerPrefix = new ThreadLocal<string>();
        }

        public void Trace(string format, params object[] arguments)
        {
            // A null, empty or whitespace prefix drops the Prefix slot entirely rather than
            // logging a blank one.
            if (string.IsNullOrWhiteSpace(m_loggerPrefix.Value))
            {
                // The :l format writes the string without quotes, and because the text is already
                // formatted, any braces left in it are not read as Serilog properties.
                m_logger.Information("{Msg:l}", FormatString(format, arguments));
                return;
            }

            m_logger.Information("{Prefix:l} {Msg:l}", m_loggerPrefix.Value, FormatString(format, arguments));
        }

        /// <summary>
        /// format must be a Serilog message template here, so named holes like {H} bind to the
        /// arguments by position.
        /// </summary>
        public void TraceStructured(string format, params object[] arguments)
        {
            m_logger.Information(format, arguments);
        }

        public void Excess(string format, params object[] arguments)
        {
            if (string.IsNullOrWhiteSpace(m_loggerPrefix.Value))
            {
                m_logger.Debug("{Msg:l}", FormatString(format, arguments));
                return;
            }

            m_logger.Debug("{Prefix:l} {Msg:l}", m_loggerPrefix.Value, FormatString(format, arguments));
        }

        public void Always(string format, params object[] arguments)
        {
            if (string.IsNullOrWhiteSpace(m_loggerPrefix.Value))
            {
                m_logger.Information("{Msg:l}", FormatString(format, arguments));
                return;
            }

            m_logger.Information("{Prefix:l} {Msg:l}", m_loggerPrefix.Value, FormatString(format, arguments));
        }

        public void Warning(string format, params object[] arguments)
        {
            if (string.IsNullOrWhiteSpace(m_loggerPrefix.Value))
            {
                m_logger.Warning("{Msg:l}", FormatString(format, arguments));
                return;
            }

            m_logger.Warning("{Prefix:l} {Msg:l}", m_loggerPrefix.Value, FormatString(format, arguments));
        }

        public void Error(string format, params object[] arguments)
        {
            if (string.IsNullOrWhiteSpace(m_loggerPrefix.Value))
            {
                m_logger.Error("{Msg:l}", FormatString(format, arguments));
                return;
            }

            m_logger.Error("{Prefix:l} {Msg:l}", m_loggerPrefix.Value, FormatString(format, arguments));
        }

        public void Error(Exception exception, string format, params object[] arguments)
        {
            if (string.IsNullOrWhiteSpace(m_loggerPrefix.Value))
            {
                m_logger.Error(exception, "{Msg:l}", FormatString(format, arguments));
                return;
            }

            m_logger.Error(exception, "{Prefix:l} {Msg:l}", m_loggerPrefix.Value, FormatString(format, arguments));
        }

        /// <summary>
        /// Builds the template and argument list together so each added hole has a matching value:
        /// with prefix "UI", event "Load", format "n={0}" and argument 5, the template is
        /// "{Prefix:l} Start:[{StartState:l}]:{Msg:l}" with values UI, Load, n=5, giving "UI
        /// Start:[Load]:n=5".
        /// </summary>
        public void Start(string eventName, string format, params object[] arguments)
        {
            List<object> parameters = new List<object>();
            StringBuilder stringOutput = new StringBuilder();

            if (!string.IsNullOrWhiteSpace(m_loggerPrefix.Value))
            {
                stringOutput.Append("{Prefix:l} ");
                parameters.Add(m_loggerPrefix.Value);
            }

            stringOutput.Append("Start:[");

            if (!string.IsNullOrWhiteSpace(eventName))
            {
                stringOutput.Append("{StartState:l}");
                parameters.Add(eventName);
            }

            stringOutput.Append("]");

            // With no format the message ends at the closing bracket, for example Start:[Load].
            if (!string.IsNullOrWhiteSpace(format))
            {
                stringOutput.Append(":{Msg:l}");
                parameters.Add(FormatString(format, arguments));
            }
            
            m_logger.Information(stringOutput.ToString(), parameters.ToArray());
        }

        public void End(string eventName, string format, params object[] arguments)
        {
            List<object> parameters = new List<object>();
            StringBuilder stringOutput = new StringBuilder();

            if (!string.IsNullOrWhiteSpace(m_loggerPrefix.Value))
            {
                stringOutput.Append("{Prefix:l} ");
                parameters.Add(m_loggerPrefix.Value);
            }

            // The two spaces pad End to the width of Start so both kinds of line align.
            stringOutput.Append("End  :[");

            if (!string.IsNullOrWhiteSpace(eventName))
            {
                stringOutput.Append("{EndState:l}");
                parameters.Add(eventName);
            }

            stringOutput.Append("]");

            if (!string.IsNullOrWhiteSpace(format))
            {
                stringOutput.Append(":{Msg:l}");
                parameters.Add(FormatString(format, arguments));
            }

            m_logger.Information(stringOutput.ToString(), parameters.ToArray());
        }

        public void SetThreadPrefix(string prefix)
        {
            m_loggerPrefix.Value = prefix;
        }

        /// <summary>
        /// Asks this logger instance whether the mapped Serilog level is enabled.
        /// </summary>
        public bool CanLog(LoggingLevel level)
        {
            return m_logger.IsEnabled(SeriLogLevel(level));
        }

        public void SetLoggingLevel(LoggingLevel level)
        {
            // Changes the level through the static SerilogConfig, using the same mapping as
            // CanLog.
            SerilogConfig.ChangeLogLevel(SeriLogLevel(level));
        }

        private LogEventLevel SeriLogLevel(LoggingLevel level)
        {
            // Only Excess maps to Debug; Trace and every other level map to Information.
            switch (level)
            {
                case LoggingLevel.Trace :
                    return LogEventLevel.Information;
                case LoggingLevel.Excess :
                    return LogEventLevel.Debug;
            }
            return LogEventLevel.Information;
        }

        private string FormatString(string format, params object[] arguments)
        {
            // With no arguments the format is returned untouched, so a message containing braces
            // logs as is; with arguments, string.Format runs and throws on unmatched braces.
            if (arguments == null || arguments.Length == 0)
            {
                return format;
            }

            return string.Format(format, arguments);
        }
    }
}
