/*
 * Registers the exception handler, the runtime accessor and the WPF dispatcher with an Autofac
 * container, each as one shared instance for the container's lifetime.
 */
using Autofac;
using Contracts;
using Utilities.Windows.Exception;

namespace Utilities.Windows
{
    public class AutofacRegistration : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            builder.RegisterType<ExceptionHandler>()
                   .As<IStartable>()
                   .SingleInstance();

            builder.RegisterType<RunTimeAccessor>()
                   .As<IRunTimeAccessor>()
                   .SingleInstance();

            builder.RegisterType<WpfDispatcher>()
                   .As<IDispatcher>()
                   .SingleInstance();

        }
    }
}
