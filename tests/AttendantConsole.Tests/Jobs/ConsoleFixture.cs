using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using ApplicationCore.Authorization;
using AttendantConsole.Tests.Helpers;
using Autofac;
using Contracts;
using Contracts.Call_Manager.Interfaces;
using Contracts.EventBroker;
using Contracts.Skype_Connector.Interfaces;
using Microsoft.Lync.Model;
using Microsoft.Lync.Model.StandIn;
using Microsoft.Win32;
using Utilities;
using Utilities.AppData;
using Utilities.InteropPresentationModel;
using Xunit;

namespace AttendantConsole.Tests.Jobs
{
    /// <summary>
    /// The console as the start joins it, without WPF: the modules of ApplicationCore, Call.Manager, Utilities, Localisation, SkypeClient.Connector and SQLLite.CallHistory, plus what
    /// Utilities.Windows' module registers that needs no WPF (the run-time paths, here below a temporary folder), and ViewModels'
    /// registration of Utilities' interaction requests.
    /// The licence check stays in force: the two trial tracking copies are only moved below the folder, so each
    /// fixture is a machine on which the console starts for the first time.
    /// Use: build it, Record the brokers' observables, Start(), then StartClient() and drive Lync.
    /// The Lync stand-in's client and the registry are one per process: tests using this fixture go into the
    /// "Console" collection, which never runs in parallel.
    /// </summary>
    public sealed class ConsoleFixture : IDisposable
    {
        public const string Collection = "Console";

        private static readonly string m_registryFolder = Path.Combine(Path.GetTempPath(), "console-registry");

        private readonly List<IDisposable> m_recorders = new List<IDisposable>();

        static ConsoleFixture()
        {
            // Mono keeps HKLM in files, below this folder (read once per process; every run writes the same). The client is installed as
            // Office 16 writes it: one folder named under InstallRoot and under Lync, with lync.exe in it.
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(m_registryFolder, "registry"));
            var clientFolder = Path.Combine(m_registryFolder, "Office16");
            Directory.CreateDirectory(clientFolder);
            File.WriteAllText(Path.Combine(clientFolder, "lync.exe"), string.Empty);
            using (var machine = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
            {
                using (var key = machine.CreateSubKey(@"SOFTWARE\Microsoft\Office\16.0\Lync\InstallRoot"))
                {
                    key.SetValue("Path", clientFolder + Path.DirectorySeparatorChar);
                }
                using (var key = machine.CreateSubKey(@"SOFTWARE\Microsoft\Office\16.0\Lync"))
                {
                    key.SetValue("InstallationDirectory", clientFolder);
                }
            }
        }

        public ConsoleFixture()
        {
            Folder = Path.Combine(Path.GetTempPath(), "console-" + Guid.NewGuid().ToString("N"));
            var builder = new ContainerBuilder();
            builder.RegisterModule<global::ApplicationCore.AutofacRegistration>();
            builder.RegisterModule<global::Call.Manager.AutofacRegistration>();
            builder.RegisterModule<global::Utilities.AutofacRegistration>();
            builder.RegisterModule<global::Localisation.AutofacRegistration>();
            builder.RegisterModule<global::SkypeClient.Connector.AutofacRegistration>();
            builder.RegisterModule<global::SQLLite.CallHistory.AutofacRegistration>();
            builder.RegisterInstance(new TestRunTimeAccessor(Folder)).As<IRunTimeAccessor>();
            // Utilities' class, registered by ViewModels' module.
            builder.RegisterType<InteractionRequestService>().As<IInteractionRequestService>().As<IInteractionRequestServiceInternal>().SingleInstance();
            builder.Register<Func<string, IEncryptedJsonRepository<NonLicensedTracking>>>(c =>
            {
                var logger = c.Resolve<ILogger>();
                return path => new FileRepository<NonLicensedTracking>(TrackingFile(path), logger);
            });
            Container = builder.Build();
        }

        public string Folder { get; }
        public IContainer Container { get; }

        /// <summary>The running Lync client's drive API; null until StartClient.</summary>
        public LyncClientDriver Lync { get; private set; }

        public T Resolve<T>() => Container.Resolve<T>();

        /// <summary>
        /// The start's steps that need no WPF: the batch actions in their order (the licence request stream is
        /// connected there), then the call manager.
        /// </summary>
        public void Start()
        {
            Resolve<BatchActionRunner>().Run();
            Resolve<ICallManager>().Start();
        }

        /// <summary>
        /// The user starts Skype for Business (signed out). The console finds it on its next poll (every 5 s).
        /// </summary>
        public LyncClientDriver StartClient(string selfUri = "sip:operator@contoso.com", string selfName = "Oscar Operator")
        {
            Lync = LyncClientDriver.Start(selfUri, selfName);
            return Lync;
        }

        /// <summary>
        /// Signs the started client in and starts the console; returns once it is logged in and licensed (its presence
        /// menu raised) and has run what that queued.
        /// </summary>
        public void SignInAndStart()
        {
            var presenceMenu = Record(Resolve<IApplicationEventBroker>().ApplicationMenuChanged);
            Lync.SignIn();
            Start();
            presenceMenu.Next(m => m.ApplicationMenu != null, "the logged-in console's presence menu");
            Drain();
        }

        /// <summary>Searches the directory as ViewModels' SearchContactsViewModel does, and records the results.</summary>
        public Recorder<SearchResultsArgs> Search(string text)
        {
            return Record(Resolve<ISearchService>().DoSearch(new SearchQuery { QueryText = text }).Results);
        }

        /// <summary>Records what an observable delivers, from now on; see Recorder.Next.</summary>
        public Recorder<T> Record<T>(IObservable<T> source)
        {
            var recorder = new Recorder<T>(source);
            m_recorders.Add(recorder);
            return recorder;
        }

        /// <summary>
        /// Returns once the call manager's sequencer has run all the work queued before this call.
        /// </summary>
        public void Drain(int timeoutSeconds = 10)
        {
            using (var done = new ManualResetEventSlim())
            {
                Resolve<ITaskSequencer>().Schedule(0, () => done.Set());
                Assert.True(done.Wait(TimeSpan.FromSeconds(timeoutSeconds)), "The sequencer did not run the queued work.");
            }
        }

        private string TrackingFile(string path)
        {
            var common = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            return path.StartsWith(common)
                ? Path.Combine(Folder, "ProgramData") + path.Substring(common.Length)
                : Path.Combine(Folder, "LocalAppData") + path.Substring(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData).Length);
        }

        /// <summary>
        /// Set KEEP_CONSOLE to keep the folder (and the log in user/Log) of a failed test.
        /// </summary>
        public void Dispose()
        {
            m_recorders.ForEach(r => r.Dispose());
            if (Lync != null && LyncClient.GetClient(false) == Lync.Client)
            {
                Lync.Shutdown();
            }
            // The sequencer thread and the 5 s polls outlive the container: without an event sink a poll can
            // no longer attach this console to the client of a later test.
            Drain();
            Resolve<ISkypeClientConnector>().SetEventSink(null);
            Container.Dispose();
            if (Environment.GetEnvironmentVariable("KEEP_CONSOLE") == null)
            {
                try { Directory.Delete(Folder, true); } catch (IOException) { }
            }
        }
    }

    public class SearchQuery : ISearchQuery
    {
        public string QueryText { get; set; }
        public uint MaxResults => 40;
    }

    [CollectionDefinition(ConsoleFixture.Collection, DisableParallelization = true)]
    public class ConsoleCollection
    {
    }

    /// <summary>
    /// Keeps every value (and an error) an observable delivers, for a test to wait on in order.
    /// </summary>
    public sealed class Recorder<T> : IDisposable
    {
        private readonly List<T> m_values = new List<T>();
        private readonly IDisposable m_subscription;
        private Exception m_error;
        private int m_next;

        public Recorder(IObservable<T> source)
        {
            m_subscription = source.Subscribe(Add, error => { lock (m_values) { m_error = error; Monitor.PulseAll(m_values); } });
        }

        public List<T> Values
        {
            get { lock (m_values) { return m_values.ToList(); } }
        }

        private void Add(T value)
        {
            lock (m_values)
            {
                m_values.Add(value);
                Monitor.PulseAll(m_values);
            }
        }

        /// <summary>
        /// Waits for the first value after those Next has already returned that matches, and returns it; the
        /// test fails if none comes within the timeout or the observable ends in an error.
        /// </summary>
        public T Next(Func<T, bool> match, string what, int timeoutSeconds = 20)
        {
            var until = DateTime.UtcNow.AddSeconds(timeoutSeconds);
            lock (m_values)
            {
                while (true)
                {
                    for (; m_next < m_values.Count; m_next++)
                    {
                        if (match(m_values[m_next]))
                        {
                            return m_values[m_next++];
                        }
                    }
                    if (m_error != null)
                    {
                        throw new Xunit.Sdk.XunitException("Waiting for " + what + ", the observable failed: " + m_error);
                    }
                    var left = until - DateTime.UtcNow;
                    if (left <= TimeSpan.Zero)
                    {
                        throw new Xunit.Sdk.XunitException("No " + what + " within " + timeoutSeconds + " s; " + m_values.Count + " value(s) seen.");
                    }
                    Monitor.Wait(m_values, left);
                }
            }
        }

        public void Dispose() => m_subscription.Dispose();
    }
}
