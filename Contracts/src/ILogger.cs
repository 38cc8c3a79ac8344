using System;
using Contracts.Preference;

namespace Contracts
{
    /// <summary>
    /// The application log. Every message method takes a composite format string and its
    /// arguments, except TraceStructured, whose format is a structured template with named holes.
    /// </summary>
    public interface ILogger
    {
        void Trace(string format, params object[] arguments);
        void TraceStructured(string format, params object[] arguments);
        void Excess(string format, params object[] arguments);
        void Always(string format, params object[] arguments);
        void Warning(string format, params object[] arguments);
        void Error(string format, params object[] arguments);
        void Error(Exception exception, string format, params object[] arguments);

        /// <summary>
        /// Start and End bracket the handling of one state machine event; the first argument names
        /// the event or state.
        /// </summary>
        void Start(string eventName, string format, params object[] arguments);
        void End(string eventName, string format, params object[] arguments);

        /// <summary>
        /// The prefix applies to the lines written by the calling thread only.
        /// </summary>
        void SetThreadPrefix(string prefix);

        bool CanLog(LoggingLevel level);
        void SetLoggingLevel(LoggingLevel level);
    }
}
