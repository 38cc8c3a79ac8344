/*
 * Autofac module that wires the application core: authorization predicates, service and monitor,
 * the scheduled and batch license actions, exception handlers, contact tracking, telemetry and
 * preferences, plus thin file-system and configuration adapters. Types marked SingleInstance share
 * one object across the container. That sharing is what lets the status event raised by the single
 * monitor reach both the expiry check and the telemetry subscriber. Unmarked types get a new
 * instance per resolution. A singleton exposed under several interfaces still yields one shared
 * object.
 */
using Autofac;
using Utilities;
using Utilities.AppData;

namespace ApplicationCore
{
    public class AutofacRegistration : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            // Because the service is a singleton, the predicate collection it receives is resolved
            // once, when it is first constructed.
            builder.RegisterType<ApplicationCore.Authorization.AuthorizationService>().As<ApplicationCore.Authorization.IAuthorizationService>().SingleInstance();
            builder.RegisterType<ApplicationCore.Authorization.AuthorizationMonitor>().As<ApplicationCore.Authorization.IAuthorizationMonitor>().SingleInstance();

            // Each evaluator is added under IAuthorizationPredicate, so an IEnumerable of that
            // interface receives all three; each is also keyed by AuthorizationPredicateType so a
            // single one can be resolved by key.
            builder.RegisterType<ApplicationCore.Authorization.LicenseEvaluatorPredicate>().As<ApplicationCore.Authorization.IAuthorizationPredicate>().As<ApplicationCore.Authorization.ILicenseEvaluatorPredicate>().Keyed<ApplicationCore.Authorization.IAuthorizationPredicate>(ApplicationCore.Authorization.AuthorizationPredicateType.LicenseEvaluator);
            builder.RegisterType<ApplicationCore.Authorization.GracePeriodEvaluator>().As<ApplicationCore.Authorization.IAuthorizationPredicate>().Keyed<ApplicationCore.Authorization.IAuthorizationPredicate>(ApplicationCore.Authorization.AuthorizationPredicateType.GraceEvaluator);
            builder.RegisterType<ApplicationCore.Authorization.TrialPeriodEvaluator>().As<ApplicationCore.Authorization.IAuthorizationPredicate>().Keyed<ApplicationCore.Authorization.IAuthorizationPredicate>(ApplicationCore.Authorization.AuthorizationPredicateType.TrialEvaluator);

            // NL Access
            builder.RegisterType<ApplicationCore.Authorization.NonLicensedParameterFileAccessor>().As<ApplicationCore.Authorization.INonLicensedParameterAccessor>().SingleInstance();

            // Not shared: each resolution builds a new status object.
            builder.RegisterType<ApplicationCore.Authorization.AuthorizationStatus>().As<ApplicationCore.Authorization.IAuthorizationStatus>();
            builder.RegisterType<ApplicationCore.Authorization.FileRepository<Utilities.AppData.ApplicationData>>().As<Utilities.AppData.IEncryptedJsonRepository<Utilities.AppData.ApplicationData>>();
            builder.RegisterType<ApplicationCore.Authorization.FileRepository<ApplicationCore.Authorization.NonLicensedTracking>>().As<Utilities.AppData.IEncryptedJsonRepository<ApplicationCore.Authorization.NonLicensedTracking>>();
            builder.RegisterType<ApplicationCore.Authorization.LicenseRetrievalService>().As<ApplicationCore.Authorization.ILicenseRetrievalService>().SingleInstance();
            builder.RegisterType<ApplicationDataAccessor>().As<IApplicationDataAccessor>().SingleInstance();

            // Both handlers register under IExceptionAction, so a consumer of the collection gets
            // the logger and the telemetry handler.
            builder.RegisterType<ApplicationCore.ExceptionAction.ExceptionLogger>().As<Contracts.IExceptionAction>().SingleInstance();
            builder.RegisterType<ApplicationCore.ExceptionAction.ExceptionTelemetry>().As<Contracts.IExceptionAction>().SingleInstance();

            // One tracking instance is served both as the tracking API and as a notification
            // source, so listeners see the notifications produced by tracking calls.
            builder.RegisterType<ApplicationCore.ContactNotification.ContactTrackingService>().As<Contracts.ContactNotification.IContactTrackingService>().As<Contracts.ViewModel.INotificationSource>().SingleInstance();
            builder.RegisterType<ApplicationCore.ContactNotification.NotificationItem>().As<Contracts.ContactNotification.INotificationItem>();

            builder.RegisterType<FileImpl>().As<IFile>();
            builder.RegisterType<DirectoryImpl>().As<IDirectory>();

            builder.RegisterType<ApplicationCore.Authorization.LicenseFileDownloader>().As<ApplicationCore.Authorization.ILicenseFileDownloader>();

            builder.RegisterType<TpConfiguration>().As<ITpConfiguration>();

            builder.RegisterType<ApplicationCore.Authorization.GraceFileEvaluator>().As<ApplicationCore.Authorization.IGraceFileEvaluator>();
            builder.RegisterType<ApplicationCore.Authorization.AuthorizationStatusEvaluator>().As<ApplicationCore.Authorization.IAuthorizationStatusEvaluator>();

            // One telemetry object serves both as the telemetry API and as an exit action, so the
            // exit flush works on the same client that recorded events.
            builder.RegisterType<ApplicationCore.Telemetry.ConsoleTelemetry>().As<Contracts.IConsoleTelemetry>().As<Contracts.ExitApp.IExitAction>().SingleInstance();
            builder.RegisterType<ApplicationCore.Authorization.ActionCheckImminentLicenseExpiry>().As<Contracts.IBatchAction>().SingleInstance();

            builder.RegisterType<ApplicationCore.Authorization.ActionRetrieveNewestLicense>()
                .As<ApplicationCore.Authorization.IActionRetrieveNewestLicense>()
                .As<Contracts.IBatchAction>()
                .As<Contracts.IScheduledAction>()
                .SingleInstance();

            // AutoActivate constructs this singleton as soon as the container is built, without
            // waiting for a request.
            builder.RegisterType<ApplicationCore.Authorization.StartupAuthorizationService>()
                .As<Contracts.IBatchAction>()
                .AutoActivate()
                .SingleInstance();

            builder.RegisterType<ApplicationCore.Authorization.PromptUserOnExpiryAction>().As<Contracts.IBatchAction>().SingleInstance();

            builder.RegisterType<ApplicationCore.Authorization.AuthorizationMonitorAction>()
                .As<ApplicationCore.Authorization.IAuthorizationMonitorAction>()
                .As<Contracts.IScheduledAction>().
                SingleInstance();

            // One preference object for every reader; IApplicationPreferences is also injected on its own.
            builder.RegisterType<ApplicationCore.Authorization.FileRepository<ApplicationCore.Preference.Preferences>>().As<Utilities.AppData.IJsonRepository<ApplicationCore.Preference.Preferences>>();
            builder.RegisterType<ApplicationCore.Preference.PreferenceManager>().As<Contracts.Preference.IPreferenceManager>().SingleInstance();
            // Not a singleton registration: each resolution reads the manager's
            // ApplicationPreferences property again, while the manager itself is shared.
            builder.Register(c => c.Resolve<Contracts.Preference.IPreferenceManager>().ApplicationPreferences).As<Contracts.Preference.IApplicationPreferences>();
        }
    }
    /// <summary>
    /// Direct pass-through to System.IO.Directory with no added checks, so runtime exceptions reach
    /// callers unchanged.
    /// </summary>
    public class DirectoryImpl : IDirectory
    {
        public System.IO.DirectoryInfo CreateDirectory(string path)
        {
            return System.IO.Directory.CreateDirectory(path);
        }

        public bool Exists(string path)
        {
            return System.IO.Directory.Exists(path);
        }
    }

    /// <summary>
    /// Direct pass-through to System.IO.File; errors such as a missing file propagate as the
    /// runtime throws them.
    /// </summary>
    public class FileImpl : IFile
    {
        public System.IO.FileStream Create(string path, int bufferSize)
        {
            return System.IO.File.Create(path, bufferSize);
        }

        public void Copy(string source, string dest, bool overwrite)
        {
            System.IO.File.Copy(source, dest, overwrite);
        }

        public void Delete(string path)
        {
            System.IO.File.Delete(path);
        }

        public bool Exists(string path)
        {
            return System.IO.File.Exists(path);
        }

        public string ReadAllText(string path)
        {
            return System.IO.File.ReadAllText(path);
        }
    }

    /// <summary>
    /// Members are explicit interface implementations, reachable only through ITpConfiguration.
    /// Each read goes to configuration or to a fresh toggle instance, so nothing is cached, and a
    /// missing app setting returns null.
    /// </summary>
    public class TpConfiguration : ITpConfiguration
    {
        bool ITpConfiguration.RunningOnPrivatiaDomains
        {
            get { return new FeatureToggles.RunningOnPrivatiaDomains().FeatureEnabled; }
        }
        string ITpConfiguration.LicenseServer
        {
            get { return System.Configuration.ConfigurationManager.AppSettings["LicenseServer"]; }
        }
        string ITpConfiguration.LicenseVersion
        {
            get { return System.Configuration.ConfigurationManager.AppSettings["LicenseVersion"]; }
        }
    }
}
