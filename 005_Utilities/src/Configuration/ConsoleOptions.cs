using System;
using System.Linq;
using Contracts;

namespace Utilities.Configuration
{
    /// <summary>
    /// The options given on the command line. "--language=fr-FR" picks the interface language
    /// (an IETF tag); without it Language is null and the system's language stays.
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
