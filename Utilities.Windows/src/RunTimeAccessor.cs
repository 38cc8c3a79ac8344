/*
 * Answers runtime and environment questions for the application. The entry assembly's name and
 * file version are read once in the constructor. Per-user and per-machine data paths are built
 * from the special folders plus a fixed subfolder. The OS caption and version come from WMI, and
 * the clocks and exit helpers come from Environment. The remote client machine name is looked up
 * lazily through Terminal Services calls and cached, and IsTerminalSession compares it with the
 * local name. Failures in WMI, the event log or the session lookup are swallowed, and defaults or
 * the local machine name are used instead.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Management;
using System.Reflection;
using System.Runtime.InteropServices;
using Contracts;

namespace Utilities.Windows
{
    using Environment = System.Environment; // not the namespace Utilities.Environment
    public class RunTimeAccessor : IRunTimeAccessor
    {
        private readonly Assembly m_entryAssembly;
        private readonly string m_entryPoint;
        private readonly FileVersionInfo m_versionInfo;
        private string m_clientMachineName;

        public RunTimeAccessor()
        {
            // GetEntryAssembly returns null when the process was started from unmanaged code, for
            // example by some test hosts. This library's own assembly is then used, so the name
            // and version fields are always set.
            m_entryAssembly = Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly();
            m_entryPoint = m_entryAssembly.GetName().Name;
            m_versionInfo = FileVersionInfo.GetVersionInfo(m_entryAssembly.Location);
        }

        public void NormalExit()
        {
            Environment.Exit(0);
        }

        /// <summary>
        /// The message goes to the Windows Application event log under a source named after the
        /// entry assembly. Creating a source needs administrative rights, so any failure while
        /// logging is ignored and the process still exits with errorCode.
        /// </summary>
        public void AbnormalExit(int errorCode, string message)
        {
            try
            {
                //  first, log the message to the application log
                if (!EventLog.SourceExists(m_entryPoint))
                    EventLog.CreateEventSource(m_entryPoint, "Application");

                EventLog.WriteEntry(m_entryPoint, message, EventLogEntryType.Error);
            }
            catch
            { }

            Environment.Exit(errorCode);
        }

        public string ExpandEnvironmentVariables(string text)
        {
            return Environment.ExpandEnvironmentVariables(text);
        }

        public int CurrentProcessId => Process.GetCurrentProcess().Id;

        public virtual Assembly EntryAssembly => m_entryAssembly;

        public virtual string EntryPoint => m_entryPoint;

        public string OperatingSystem
        {
            get
            {
                var osVersionAndCaption = GetOsVersionAndCaption();
                return string.Format("{0}, {1}", osVersionAndCaption.Key, osVersionAndCaption.Value);
            }
        }

        /// <summary>
        /// Returns the caption as Key and the version as Value. If the query throws or yields no
        /// rows, the result is the default pair with null strings, and OperatingSystem then formats
        /// it as ", ". If several rows come back, the last one wins.
        /// </summary>
        public static KeyValuePair<string, string> GetOsVersionAndCaption()
        {
            KeyValuePair<string, string> osVersionAndCaption = default(KeyValuePair<string, string>);
            var searcher = new ManagementObjectSearcher("SELECT Caption, Version FROM Win32_OperatingSystem");
            try
            {
                foreach (var managementBaseObject in searcher.Get())
                {
                    var version = managementBaseObject["Version"].ToString();
                    var caption = managementBaseObject["Caption"].ToString();
                    osVersionAndCaption = new KeyValuePair<string, string>(caption, version);
                }
            }
            catch
            { }
            return osVersionAndCaption;
        }

        public bool Is64BitProcess => Environment.Is64BitProcess;

        /// <summary>
        /// Plain string concatenation under LocalApplicationData. PerMachineFolder below does the
        /// same under CommonApplicationData, with the same subfolder.
        /// </summary>
        public string PerUserFolder
            => Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) +
            "\\Telephony\\TouchPoint Attendant";

        public string PerMachineFolder
            => Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) +
            "\\Telephony\\TouchPoint Attendant";

        /// <summary>
        /// Logs are kept per user, while crash output is kept per machine. The license and
        /// application data files exist in both scopes.
        /// </summary>
        public string LogFolder => PerUserFolder + "\\Log";
        public string CrashFolder => PerMachineFolder + "\\Crash";
        public string PerMachineLicenseFile => PerMachineFolder + "\\License.zlc";
        public string PerMachineApplicationDataFile => PerMachineFolder + "\\ApplicationData.json";
        public string PerUserLicenseFile => PerUserFolder + "\\License.zlc";
        public string PerUserApplicationDataFile => PerUserFolder + "\\ApplicationData.json";
        public string PreferenceFile => PerUserFolder + "\\Preferences\\Preferences.json";

        public string MachineName => Environment.MachineName;

        /// <summary>
        /// GetClientMachineName never returns null because it falls back to MachineName. The value
        /// is therefore computed on first read and cached after that.
        /// </summary>
        public string ClientMachineName => m_clientMachineName ?? (m_clientMachineName = GetClientMachineName());

        /// <summary>
        /// An ordinal, case-sensitive comparison. For example, client "DESK01" on host "SRV02"
        /// gives true. In a local session the lookup falls back to MachineName, so the result is
        /// false.
        /// </summary>
        public bool IsTerminalSession => ClientMachineName != MachineName;

        public Assembly LoadAssembly(AssemblyName assemblyName)
        {
            return Assembly.Load(assemblyName);
        }

        public string ProductVersion => m_versionInfo.ProductVersion;

        public string FileVersion => m_versionInfo.FileVersion;

        public string CurrentUser => Environment.UserName;

        public bool IsInteractive => Environment.UserInteractive;

        public IEnumerable<Assembly> GetLoadedAssemblies()
        {
            return AppDomain.CurrentDomain.GetAssemblies();
        }

        /// <summary>
        /// The low bit of GetSystemMetrics(SM_REMOTESESSION) marks a Remote Desktop session. Only
        /// then is the client name queried for this process's session, where IntPtr.Zero means the
        /// current server. A blank or whitespace name counts as no name.
        /// </summary>
        private static string GetClientMachineName()
        {
            IntPtr buffer = IntPtr.Zero;
            string clientMachineName = null;
            try
            {
                // check for terminal server session
                if ((NativeMethods.GetSystemMetrics(NativeMethods.SystemMetric.SM_REMOTESESSION) & 1) != 0)
                {
                    int sessionId = Process.GetCurrentProcess().SessionId;
                    uint bytesReturned;
                    if (NativeMethods.WTSQuerySessionInformation(IntPtr.Zero, sessionId, 
                        NativeMethods.WtsInfoClass.WTSClientName, out buffer, out bytesReturned))
                    {
                        string clientName = buffer == IntPtr.Zero ? null : Marshal.PtrToStringAnsi(buffer);
                        if (!string.IsNullOrWhiteSpace(clientName))
                            clientMachineName = clientName;
                    }
                }
            }
            catch
            { }
            finally
            {
                // The buffer is allocated by Terminal Services and must be released with
                // WTSFreeMemory. Doing this in finally releases it even if reading the string
                // threw.
                if (buffer != IntPtr.Zero)
                    NativeMethods.WTSFreeMemory(buffer);
            }

            return clientMachineName ?? Environment.MachineName;
        }

        public DateTime GetCurrentTime() => DateTime.Now;

        public DateTime GetCurrentUtcTime() => DateTime.UtcNow;
    }
}
