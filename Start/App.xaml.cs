using System.Windows;
using Autofac;

namespace AttendantConsole
{
    /// <summary>
    /// The program's start: builds the container from every part's Autofac module and runs the start steps.
    /// </summary>
    public partial class App : Application
    {
        private IContainer m_container;

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            var builder = new ContainerBuilder();
            m_container = builder.Build();
        }

        protected override void OnExit(ExitEventArgs e)
        {
            m_container?.Dispose();
            base.OnExit(e);
        }
    }
}
