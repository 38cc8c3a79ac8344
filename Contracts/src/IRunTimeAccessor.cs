using System;
using System.Collections.Generic;
using System.Reflection;

namespace Contracts
{
    /// <summary>
    /// Process, machine, session and folder details, the clock, and the process exit paths. The
    /// Per* names are the files and folders of the current user and of the machine.
    /// </summary>
    public interface IRunTimeAccessor
    {
        void NormalExit();
        void AbnormalExit(int errorCode, string message);
        string ExpandEnvironmentVariables(string text);

        int CurrentProcessId { get; }
        Assembly EntryAssembly { get; }
        string EntryPoint { get; }
        string OperatingSystem { get; }
        bool Is64BitProcess { get; }

        string PerUserFolder { get; }
        string PerMachineFolder { get; }
        string LogFolder { get; }
        string CrashFolder { get; }
        string PerMachineLicenseFile { get; }
        string PerMachineApplicationDataFile { get; }
        string PerUserLicenseFile { get; }
        string PerUserApplicationDataFile { get; }
        string PreferenceFile { get; }

        string MachineName { get; }
        string ClientMachineName { get; }
        bool IsTerminalSession { get; }
        Assembly LoadAssembly(AssemblyName assemblyName);
        string ProductVersion { get; }
        string FileVersion { get; }
        string CurrentUser { get; }
        bool IsInteractive { get; }
        IEnumerable<Assembly> GetLoadedAssemblies();

        DateTime GetCurrentTime();
        DateTime GetCurrentUtcTime();
    }
}
