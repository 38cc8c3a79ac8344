using System;
using System.Linq;
using Contracts;

namespace Utilities.Configuration
{
    /// <summary>
    /// The options given on the command line. "--language=fr" picks the interface language (an
    /// IETF tag of a language that ships, such as fr); without it Language is null and the
    /// system's language stays. A language that does not ship stops the start.
    /// </summary>
    public class ConsoleOptions : IConsoleOptions
    {
        private const string m_languageOption = "--language=";

        public ConsoleOptions(ICommandLineAccessor commandLineAccessor)
        {
            Language = commandLineAccessor.Arguments
                                          .Where(a => a.StartsWith(m_languageOption, StringComparison.OrdinalIgnoreCase))
                                          .Select(a => a.Substring(m_languageOption.Length))
                                          .LastOrDefault();
        }

        public string Language { get; }
    }
}
