/*
 * Supplies the process command line split into arguments, or an empty sequence when
 * GetEntryAssembly returns null, as it does when the process was started from unmanaged code.
 */
using System;
using System.Collections.Generic;

namespace Utilities.Configuration
{
    public class CommandLineAccessor : ICommandLineAccessor
    {
        public IEnumerable<string> Arguments
        {
            get
            {
                if (
                    System.Reflection.Assembly.GetEntryAssembly() !=
                        null)
                {
                    return System.Environment.CommandLine.SplitCommandLine();
                }

                return new string[] { };
            }
        }
    }
}
