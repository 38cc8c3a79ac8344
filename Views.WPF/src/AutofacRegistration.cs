/*
 * Registers the WPF view layer's windows, behaviours, services and dialogs with an Autofac
 * container builder. Most registrations are single instances, so every resolve returns one shared
 * object. WindowBehaviours and the toast window suppressor are the exceptions. Each dialog is
 * keyed by its DialogType so a consumer can pick one by key, and WithAttributeFilter lets the
 * dialog constructors use attribute-based filtering of their dependencies.
 */
using Autofac;
using Autofac.Extras.AttributeMetadata;
using Contracts;
using Contracts.Help;
using Contracts.Views.WPF.Dialogs;
using Views.WPF.Controls.Behaviors;
using Views.WPF.Controls.Help;
using Views.WPF.Dialogs;
using Views.WPF.License;
using Views.WPF.MainWindow;
using Views.WPF.Preference;
using Views.WPF.Toaster;
using Views.WPF.Windows;

namespace Views.WPF
{
    /// <summary>
    /// Represents the Autofac Module that registers all the types participating in the Views.WPF layer of the application
    /// with the Autofac container builder.
    /// </summary>
    /// <seealso cref="Autofac.Module" />
    public class AutofacRegistration : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            builder.RegisterType<MainWindow.MainWindow>().SingleInstance();
            builder.RegisterType<ToasterWindow>().SingleInstance();

            // No lifetime is given, so Autofac's default applies and each resolve creates a new
            // instance.
            builder.RegisterType<WindowBehaviours>();
            builder.RegisterType<InteractionProvider>().As<IInteractionProvider>().SingleInstance();
            builder.RegisterType<SkypeToastWindowSuppressor>().As<ISkypeToastWindowSuppressor>();

            builder.RegisterType<HelpViewer>().As<IHelpViewer>().SingleInstance();

            // Each DialogType key should map to one dialog; if a key were registered twice,
            // Autofac would resolve the later registration for it.
            builder.RegisterType<AvailabilityDialog>()
                .Keyed<IDialog>(DialogType.AvailabilityDialog)
                .WithAttributeFilter()
                .SingleInstance();

            builder.RegisterType<PreferenceWindow>()
                .Keyed<IDialog>(DialogType.PreferenceWindow)
                .WithAttributeFilter()
                .SingleInstance();

            builder.RegisterType<LicenseRegistrationDialog>()
                .Keyed<IDialog>(DialogType.LicenseRegistrationDialog)
                .WithAttributeFilter()
                .SingleInstance();

            builder.RegisterType<ImminentLicenseExpiryDialog>()
                .Keyed<IDialog>(DialogType.ImminentLicenseExpiryDialog)
                .WithAttributeFilter()
                .SingleInstance();

            // Registered only as IBatchAction, so resolving the concrete type by itself would not
            // find this registration.
            builder.RegisterType<StartToasterWindowAction>().As<IBatchAction>().SingleInstance();
        }
    }
}
