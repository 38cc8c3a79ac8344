/*
 * Contract for writing a session header to the log, with extra name-value lines.
 */
using System;

namespace Utilities.Environment
{
    public interface ILogHeaderWriter
    {
        void WriteSessionHeader(params Tuple<string, string>[] customValues);
    }
}
