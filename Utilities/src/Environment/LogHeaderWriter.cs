/*
 * Writes a block of aligned lines to the log describing the running session: caller-supplied
 * name-value pairs, a separator, then date, machine, process id, location, versions, OS, user and
 * the list of loaded application assemblies. Each line goes through WriteHeaderLine with a
 * fixed-width name column. The nested comparer orders the assembly list so names tied to the entry
 * point come first, then names starting with a fixed company prefix, then the rest alphabetically.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Contracts;
using Utilities.Extensions;

namespace Utilities.Environment
{
    internal class LogHeaderWriter : ILogHeaderWriter
    {
        private readonly IRunTimeAccessor m_runTime;
        private readonly ILogger m_logger;
        private readonly RelatedAssemblyComparer m_assemblyComparer;

        public LogHeaderWriter(IRunTimeAccessor runTime, ILogger logger)
        {
            m_runTime = runTime;
            m_logger = logger;
            m_assemblyComparer = new RelatedAssemblyComparer(runTime);
        }

        public void WriteSessionHeader(params Tuple<string, string>[] customValues)
        {
            DateTime currentDate = m_runTime.GetCurrentTime();
            string fullPathToFile = m_runTime.EntryAssembly.Location;

            // The query is lazy and runs only when the Assemblies line is joined; each entry is
            // the name plus a space padded with dots to 40 characters, then the product version in
            // brackets, all padded to 60, then the file path.
            IEnumerable<string> assemblies =
                m_runTime.GetLoadedAssemblies().Where(a => a.IsProductionAssembly()).Select(
                    assembly =>
                        string.Format("{0} [{1}]", (assembly.GetName().Name + " ").PadRight(40, '.'),
                            assembly.GetProductVersion()).PadRight(60) + assembly.Location);

            // Custom values are written before the separator, so they appear above the standard
            // header lines.
            foreach (Tuple<string, string> customValue in customValues)
            {
                WriteHeaderLine(customValue.Item1, customValue.Item2);
            }

            m_logger.TraceStructured("{ApplicationStart:l}",
                "================================================================");

            WriteHeaderLine("Date", currentDate.ToString("yyyy-MM-dd"));
            WriteHeaderLine("Machine", m_runTime.ClientMachineName);
            WriteHeaderLine("PID", m_runTime.CurrentProcessId);

            WriteHeaderLine("Location", fullPathToFile);
            WriteHeaderLine("Product Version", m_runTime.ProductVersion);
            WriteHeaderLine("File Version", m_runTime.FileVersion);

            WriteHeaderLine("OS", m_runTime.OperatingSystem);
            WriteHeaderLine("User", m_runTime.CurrentUser);
            WriteHeaderLine("Assemblies",
                "\r\n".PadRight(25) +
                string.Join("\r\n".PadRight(25), assemblies.OrderBy(s => s, m_assemblyComparer)));
        }

        private void WriteHeaderLine(string header, object value)
        {
            m_logger.Trace(string.Format("{0,-20} : {1}", header, value));
        }

        private class RelatedAssemblyComparer : IComparer<string>
        {
            private readonly string m_entryPoint;
            private const string m_companyName = "brisalix";
            
            public RelatedAssemblyComparer(IRunTimeAccessor runTime)
            {
                m_entryPoint = runTime.EntryPoint.ToLower();
            }

            /// <summary>
            /// Compares the lowered strings by prefix tier and falls back to case-insensitive
            /// ordinal order only when both fall in the same tier.
            /// </summary>
            public int Compare(string x, string y)
            {
                var left = x.ToLower();
                var right = y.ToLower();

                if (left == m_entryPoint)
                {
                    return -1;
                }
                if (right == m_entryPoint)
                {
                    return 1;
                }

                if (left.StartsWith(m_entryPoint) && !right.StartsWith(m_entryPoint))
                {
                    return -1;
                }
                if (right.StartsWith(m_entryPoint) && !left.StartsWith(m_entryPoint))
                {
                    return 1;
                }

                if (left.StartsWith(m_companyName) && !right.StartsWith(m_companyName))
                {
                    return -1;
                }
                if (right.StartsWith(m_companyName) && !left.StartsWith(m_companyName))
                {
                    return 1;
                }

                return StringComparer.OrdinalIgnoreCase.Compare(x, y);
            }
        }
    }
}
