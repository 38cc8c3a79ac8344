/*
 * Collects log lines in a list instead of writing a file. Every logging method funnels into Add,
 * which formats only when arguments are given. Event names, thread prefixes and levels are
 * ignored, and every level may log.
 */
using System;
using System.Collections.Generic;
using Contracts;
using Contracts.Preference;

namespace AttendantConsole.Tests.Helpers
{
    /// <summary>
    /// Keeps the lines a test logs in memory instead of writing a log file.
    /// </summary>
    public class TestLogger : ILogger
    {
        public List<string> Lines { get; } = new List<string>();

        private void Add(string format, object[] arguments)
        {
            // Locking on the list keeps concurrent writers from corrupting it when components log
            // from several threads.
            lock (Lines)
            {
                // With no arguments the text is kept as it is, so braces in a plain message cannot
                // make string.Format throw a FormatException.
                Lines.Add(arguments == null || arguments.Length == 0 ? format : string.Format(format, arguments));
            }
        }

        public void Trace(string format, params object[] arguments) => Add(format, arguments);
        /// <summary>
        /// The arguments are dropped, so a structured template is stored as written and never
        /// formatted.
        /// </summary>
        public void TraceStructured(string format, params object[] arguments) => Add(format, null);
        public void Excess(string format, params object[] arguments) => Add(format, arguments);
        public void Always(string format, params object[] arguments) => Add(format, arguments);
        public void Warning(string format, params object[] arguments) => Add(format, arguments);
        public void Error(string format, params object[] arguments) => Add(format, arguments);
        /// <summary>
        /// The exception message is appended before formatting. With arguments present, any braces
        /// it contains are read as placeholders too.
        /// </summary>
        public void Error(Exception exception, string format, params object[] arguments) => Add(format + " " + exception.Message, arguments);
        public void Start(string eventName, string format, params object[] arguments) => Add(format, arguments);
        public void End(string eventName, string format, params object[] arguments) => Add(format, arguments);
        public void SetThreadPrefix(string prefix) { }
        public bool CanLog(LoggingLevel level) => true;
        public void SetLoggingLevel(LoggingLevel level) { }
    }
}
