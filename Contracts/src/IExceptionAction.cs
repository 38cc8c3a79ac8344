using System;

namespace Contracts
{
    /// <summary>
    /// One way of handling an unhandled exception; every registered action gets each exception.
    /// exceptionDetails is the text report of the exception.
    /// </summary>
    public interface IExceptionAction
    {
        void ProcessException(Exception exception, string exceptionDetails);
    }
}
