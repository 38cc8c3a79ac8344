/*
 * Contract for reading the current process's command-line arguments.
 */
using System.Collections.Generic;

namespace Utilities.Configuration
{
    public interface ICommandLineAccessor
    {
        IEnumerable<string> Arguments { get; }
    }
}
