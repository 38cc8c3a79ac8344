/*
 * Builds an Autofac container from the real modules plus test registrations, rooted at a temporary
 * folder. Tests resolve services through it, push authorisation requests through Broker, and find
 * the redirected trial tracking paths in TrackingFiles. Passing an existing folder lets a second
 * host see the first one's files, as a restart would. Dispose releases the container, forces
 * finalisation so file handles close, and then deletes the folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Reflection;
using ApplicationCore.Authorization;
using Autofac;
using Contracts;
using Contracts.EventBroker;
using Utilities.AppData;
using Utilities.InteropPresentationModel;

namespace AttendantConsole.Tests.Helpers
{
    /// <summary>
    /// The container of ApplicationCore, Utilities, Localisation and SQLLite.CallHistory as the start joins their modules, on a temporary folder:
    /// the per-user and per-machine folders are below it, and so are the two trial tracking copies,
    /// whose program folders (ProgramData, LocalAppData) are moved there. Only what Call.Manager, Utilities.Windows and ViewModels
    /// would register is played here: the run-time paths, the task sequencer (inline), the
    /// authorisation request of the event broker and the interaction requests of ViewModels' module.
    /// </summary>
    public sealed class CoreHost : IDisposable
    {
        public CoreHost(string folder = null)
        {
            // A new GUID in "N" form gives each host its own folder, so parallel test classes do
            // not share files.
            Folder = folder ?? Path.Combine(Path.GetTempPath(), "core-" + Guid.NewGuid().ToString("N"));
            var logger = new TestLogger();
            var builder = new ContainerBuilder();
            builder.RegisterModule<global::Utilities.AutofacRegistration>();
            builder.RegisterModule<global::Localisation.AutofacRegistration>();
            builder.RegisterModule<global::ApplicationCore.AutofacRegistration>();
            builder.RegisterModule<global::SQLLite.CallHistory.AutofacRegistration>();
            // The same logger instance is also handed to the tracking repositories made by the
            // factory below.
            builder.RegisterInstance(logger).As<ILogger>();
            builder.RegisterInstance(new TestRunTimeAccessor(Folder)).As<IRunTimeAccessor>();
            builder.RegisterType<InlineTaskSequencer>().As<ITaskSequencer>();
            // Broker is set by its property initialiser, which runs before this constructor body,
            // so it is not null here.
            builder.RegisterInstance(Broker).As<IApplicationEventBroker>();
            // SingleInstance makes both interfaces resolve to one shared object.
            builder.RegisterType<InteractionRequestService>().As<IInteractionRequestService>().As<IInteractionRequestServiceInternal>().SingleInstance();
            // Every tracking path asked for is redirected below Folder and recorded before the
            // repository is made.
            builder.RegisterInstance<Func<string, IEncryptedJsonRepository<NonLicensedTracking>>>(
                path => new FileRepository<NonLicensedTracking>(TrackingFile(path), logger));
            Container = builder.Build();
        }

        public string Folder { get; }
        public IContainer Container { get; }
        public TestEventBroker Broker { get; } = new TestEventBroker();

        /// <summary>Per machine first, then per user, as NonLicensedParameterFileAccessor names them.</summary>
        public List<string> TrackingFiles { get; } = new List<string>();

        public T Resolve<T>() => Container.Resolve<T>();

        private string TrackingFile(string path)
        {
            var common = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            // If the path starts with the common application data folder, that prefix is swapped
            // for Folder\ProgramData. For example, with common at C:\ProgramData,
            // C:\ProgramData\App\t.json becomes <Folder>\ProgramData\App\t.json. Any other path is
            // taken to be below local application data, and a prefix of that folder's length is
            // swapped for Folder\LocalAppData.
            var moved = path.StartsWith(common)
                ? Path.Combine(Folder, "ProgramData") + path.Substring(common.Length)
                : Path.Combine(Folder, "LocalAppData") + path.Substring(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData).Length);
            // Added on each call, so the list's order is the order in which the repositories were
            // asked for, and a repeated request adds the same path again.
            TrackingFiles.Add(moved);
            return moved;
        }

        public void Dispose()
        {
            // The container goes first and finalisers run before the delete, since an open handle
            // makes Directory.Delete throw. An IOException, including a missing folder, is
            // swallowed.
            Container.Dispose();
            GC.Collect();
            GC.WaitForPendingFinalizers();
            try { Directory.Delete(Folder, true); } catch (IOException) { }
        }
    }

    public class TestEventBroker : IApplicationEventBroker
    {
        /// <summary>
        /// Tests push requests in here. Components see them only through VerifyAuthorization.
        /// </summary>
        public Subject<AuthorizationArgs> VerifyAuthorizationRequests { get; } = new Subject<AuthorizationArgs>();

        public TestEventBroker()
        {
            // Replay(1) gives a connectable stream. Nothing flows until Connect is called, and
            // after that a subscriber that joins late still receives the latest request.
            VerifyAuthorization = VerifyAuthorizationRequests.Replay(1);
        }

        public IConnectableObservable<AuthorizationArgs> VerifyAuthorization { get; }
        /// <summary>
        /// These streams return null, so nothing is delivered through them in this host.
        /// </summary>
        public IConnectableObservable<SelfChangedArgs> SelfChanged => null;
        public IObservable<StatisticsChangedArgs> StatisticsChanged => null;
        public IObservable<StatisticsDisplayStateChangedArgs> StatisticsDisplayStateChanged => null;
        public IObservable<EventArgs> RequestApplicationFocus => null;
        public IObservable<EventArgs> RequestSearchFocus => null;
        public IObservable<ApplicationMenuEventArgs> ApplicationMenuChanged => null;
        public IObservable<PresenceArgs> RequestChangePresenceInteraction => null;
        public IObservable<ScreenPopArgs> RequestScreenPop => null;
        public IObservable<EventArgs> ClearUI => null;
    }

    public class InlineTaskSequencer : ITaskSequencer
    {
        /// <summary>
        /// Every overload runs the task at once on the calling thread. Delays and parameters are
        /// ignored, and CheckAccess always says the caller may proceed.
        /// </summary>
        public void Execute(Action task) => task();
        public bool CheckAccess() => true;
        public void Schedule(double delay, Action task, params object[] parameters) => task();
        public void Schedule(double delay, string prefix, Action task, params object[] parameters) => task();
    }

    public class TestRunTimeAccessor : IRunTimeAccessor
    {
        public TestRunTimeAccessor(string folder)
        {
            // The user and machine folders sit side by side below the host folder, and every path
            // below is built from one of them.
            PerUserFolder = Path.Combine(folder, "user");
            PerMachineFolder = Path.Combine(folder, "machine");
        }

        public string PerUserFolder { get; }
        public string PerMachineFolder { get; }
        public string LogFolder => Path.Combine(PerUserFolder, "Log");
        public string CrashFolder => Path.Combine(PerMachineFolder, "Crash");
        public string PerMachineLicenseFile => Path.Combine(PerMachineFolder, "License.zlc");
        public string PerMachineApplicationDataFile => Path.Combine(PerMachineFolder, "ApplicationData.json");
        public string PerUserLicenseFile => Path.Combine(PerUserFolder, "License.zlc");
        public string PerUserApplicationDataFile => Path.Combine(PerUserFolder, "ApplicationData.json");
        public string PreferenceFile => Path.Combine(PerUserFolder, "Preferences", "Preferences.json");

        public void NormalExit() { }
        public void AbnormalExit(int errorCode, string message) { }
        public string ExpandEnvironmentVariables(string text) => Environment.ExpandEnvironmentVariables(text);
        public int CurrentProcessId => 0;
        public Assembly EntryAssembly => GetType().Assembly;
        public string EntryPoint => "AttendantConsole.Tests";
        public string OperatingSystem => Environment.OSVersion.ToString();
        public bool Is64BitProcess => Environment.Is64BitProcess;
        public string MachineName => Environment.MachineName;
        public string ClientMachineName => Environment.MachineName;
        public bool IsTerminalSession => false;
        public Assembly LoadAssembly(AssemblyName assemblyName) => Assembly.Load(assemblyName);
        public string ProductVersion => "1.0.0";
        public string FileVersion => "1.0.0";
        public string CurrentUser => Environment.UserName;
        public bool IsInteractive => false;
        public IEnumerable<Assembly> GetLoadedAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
        /// <summary>
        /// The clock is real, so anything keyed to today or midnight follows the machine's actual
        /// time.
        /// </summary>
        public DateTime GetCurrentTime() => DateTime.Now;
        public DateTime GetCurrentUtcTime() => DateTime.UtcNow;
    }
}
