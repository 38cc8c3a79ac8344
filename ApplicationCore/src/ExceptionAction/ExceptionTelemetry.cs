/*
 * Exception handler that forwards the exception to the console telemetry, which records it only
 * when telemetry is enabled and flushes it straight away.
 */
using System;
using Contracts;

namespace ApplicationCore.ExceptionAction
{
    public class ExceptionTelemetry : IExceptionAction
    {
        private readonly IConsoleTelemetry m_telemetry;

        public ExceptionTelemetry(IConsoleTelemetry telemetry)
        {
            m_telemetry = telemetry;
        }

        public void ProcessException(Exception exception, string exceptionDetails)
        {
            m_telemetry.WriteException(exception);
        }
    }
}
