/*
 * Exception handler that writes the exception and its details to the application log at error
 * level. It first writes a fixed trace line with guidance for reading the stack trace.
 */
using System;
using Contracts;

namespace ApplicationCore.ExceptionAction
{
    public class ExceptionLogger : IExceptionAction
    {
        private readonly ILogger m_logger;

        public ExceptionLogger(ILogger logger)
        {
            m_logger = logger;
        }

        public void ProcessException(Exception exception, string exceptionDetails)
        {
            m_logger.Trace("Restore line numbers for the following stacktrace using the nuget package 'ProductionStackTrace.Analyze.Console' in visual studio.");
            m_logger.Error(exception, exceptionDetails);
        }
    }
}
