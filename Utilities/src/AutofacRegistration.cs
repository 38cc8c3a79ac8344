using Autofac;
using Contracts;
using Utilities.AppData;
using Utilities.Configuration;
using Utilities.Environment;
using Utilities.Serilog;

namespace Utilities
{
    /// <summary>
    /// Registers the logger, the one shared application data, the start-up and scheduled actions
    /// of this part, the command line and the runners of both kinds of action.
    /// </summary>
    public class AutofacRegistration : Autofac.Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            builder.RegisterType<SerilogLogger>().As<ILogger>().SingleInstance();
            // One instance, because ApplicationCore and ViewModels cast it back to ApplicationData and save it.
            builder.RegisterType<ApplicationData>().As<IApplicationData>().SingleInstance();
            builder.RegisterType<ApplicationDataLoadAction>().As<IBatchAction>().SingleInstance();
            builder.RegisterType<HeartbeatAction>().As<IScheduledAction>().SingleInstance();
            builder.RegisterType<LogHeaderWriter>().As<ILogHeaderWriter>().SingleInstance();

            builder.RegisterType<CommandLineAccessor>().As<ICommandLineAccessor>().SingleInstance();
            builder.RegisterType<ConsoleOptions>().As<IConsoleOptions>().SingleInstance();

            builder.RegisterType<BatchActionRunner>().AsSelf();
            builder.RegisterType<ScheduledActionRunner>().AsSelf().SingleInstance();
        }
    }
}
