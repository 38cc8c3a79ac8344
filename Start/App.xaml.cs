using System;
using System.Windows;
using Autofac;
using Contracts;
using Contracts.Help;
using Localisation.Globalisation;
using Reactive.Bindings;
using Utilities;
using Utilities.Environment;
using Utilities.Windows;
using Utilities.Windows.Globalisation;
using ViewModels.MainWindow;
using Views.WPF.Dialogs;
using Views.WPF.Windows;

namespace AttendantConsole
{
    /// <summary>
    /// The program's start: builds the container from every part's Autofac module and runs the start steps
    /// on the UI thread, in the order the view models and the call manager need.
    /// </summary>
    public partial class App : Application
    {
        private IContainer m_container;

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            UIDispatcherScheduler.Initialize();

            var builder = new ContainerBuilder();
            builder.RegisterModule<Utilities.AutofacRegistration>();
            builder.RegisterModule<Localisation.AutofacRegistration>();
            builder.RegisterModule<ApplicationCore.AutofacRegistration>();
            builder.RegisterModule<Call.Manager.AutofacRegistration>();
            builder.RegisterModule<SkypeClient.Connector.AutofacRegistration>();
            builder.RegisterModule<SQLLite.CallHistory.AutofacRegistration>();
            builder.RegisterModule<Utilities.Windows.AutofacRegistration>();
            builder.RegisterModule<ViewModels.AutofacRegistration>();
            builder.RegisterModule<Views.WPF.AutofacRegistration>();
            m_container = builder.Build();

            Localiser.SetResourceLookup(m_container.Resolve<IResourceLookup>());
            HelpManager.Initialise(new Lazy<IHelpViewer>(() => m_container.Resolve<IHelpViewer>()));
            var telemetry = m_container.Resolve<IConsoleTelemetry>();
            CommandTracker.Start(Dispatcher);
            CommandTracker.CommandExecuted += (sender, args) => telemetry.WriteCommand(args.TrackingName);
            m_container.Resolve<ILogHeaderWriter>().WriteSessionHeader();

            // The main view model is resolved with the window, before it is shown.
            var window = m_container.Resolve<Views.WPF.MainWindow.MainWindow>();
            MainWindow = window;
            m_container.Resolve<ISkypeToastWindowSuppressor>().Initialize(window);
            window.Show();

            m_container.Resolve<BatchActionRunner>().Run();
            // After the batch actions, which load the application data that the licence registration
            // view model reads; before anything raises a request (a status check, the user).
            m_container.Resolve<IInteractionProvider>().Initialize(window);
            m_container.Resolve<ScheduledActionRunner>().Start();
            m_container.Resolve<IMainViewModel>().Start();
        }

        protected override void OnExit(ExitEventArgs e)
        {
            CommandTracker.Stop(1000);
            m_container?.Dispose();
            base.OnExit(e);
        }
    }
}
