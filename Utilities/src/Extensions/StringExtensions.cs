using System;
using System.Collections.Generic;
using System.Text;

namespace Utilities
{
    public static class StringExtensions
    {
        /// <summary>
        /// True when the text decodes as base 64: a length that is a multiple of four and only
        /// characters of the base 64 alphabet with at most two '=' at the end.
        /// </summary>
        public static bool IsBase64String(this string text)
        {
            if (string.IsNullOrWhiteSpace(text) || text.Length % 4 != 0)
            {
                return false;
            }

            try
            {
                Convert.FromBase64String(text);
                return true;
            }
            catch (FormatException)
            {
                return false;
            }
        }

        /// <summary>
        /// Splits a command line into its arguments the way the Windows shell does for the simple
        /// cases: blanks separate arguments unless they stand between double quotes, and the
        /// quotes themselves are dropped. For example, 'app.exe --language="en GB"' gives
        /// "app.exe" and "--language=en GB".
        /// </summary>
        public static IEnumerable<string> SplitCommandLine(this string commandLine)
        {
            var arguments = new List<string>();
            var current = new StringBuilder();
            bool inQuotes = false;
            bool hasArgument = false;

            foreach (char c in commandLine ?? string.Empty)
            {
                if (c == '"')
                {
                    inQuotes = !inQuotes;
                    hasArgument = true;
                }
                else if (char.IsWhiteSpace(c) && !inQuotes)
                {
                    if (hasArgument)
                    {
                        arguments.Add(current.ToString());
                        current.Clear();
                        hasArgument = false;
                    }
                }
                else
                {
                    current.Append(c);
                    hasArgument = true;
                }
            }

            if (hasArgument)
            {
                arguments.Add(current.ToString());
            }

            return arguments;
        }
    }
}
