/*
 * Autofac module that binds the view models, menu actions and supporting services to the contracts
 * the rest of the program resolves. Types marked SingleInstance are created once and shared by
 * every consumer; the others get a new instance on each resolve, which suits per-call, per-contact
 * and per-notification view models. Several types register more than once under one contract
 * (IMainMenuAction, IPreferenceViewModel), so consumers can take them together as an IEnumerable.
 * The dialog view models are keyed by DialogBoxViewModelType instead of exposed under a plain
 * interface.
 */
using Autofac;
using Contracts;
using Contracts.ContactNotification;
using Contracts.ExitApp;
using Contracts.Help;
using Contracts.Preference;
using Contracts.ViewModel;
using Contracts.ViewModel.ActiveRegion;
using Contracts.ViewModel.Dialogs;
using ViewModels.Dialogs;
using ViewModels.Help;
using ViewModels.License;
using Utilities;
using Utilities.InteropPresentationModel;
using Utilities.Windows.ExitApplication;
using ViewModels.MainWindow;
using ViewModels.MainWindow.ActiveRegion;
using ViewModels.MainWindow.ActiveRegion.ActivePanel;
using ViewModels.MainWindow.ActiveRegion.ContactRegion;
using ViewModels.MainWindow.ActiveRegion.SecondaryCalls;
using ViewModels.MainWindow.Actions;
using ViewModels.MainWindow.CallsHandled;
using ViewModels.MainWindow.CallsWaiting;
using ViewModels.MainWindow.Contact;
using ViewModels.MainWindow.Statistics;
using ViewModels.NotificationService;
using ViewModels.Preference;
using Utilities.Windows.ReleaseResources;

namespace ViewModels
{
    public class AutofacRegistration : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            // All four actions share the IMainMenuAction contract. Resolving
            // IEnumerable<IMainMenuAction> yields all four, while resolving a single
            // IMainMenuAction gives the last one registered, RegisterAction.
            builder.RegisterType<ExitAction>().As<IMainMenuAction>().SingleInstance();
            builder.RegisterType<HelpAction>().As<IMainMenuAction>().SingleInstance();
            builder.RegisterType<PreferencesAction>().As<IMainMenuAction>().SingleInstance();
            builder.RegisterType<RegisterAction>().As<IMainMenuAction>().SingleInstance();

            builder.RegisterType<MainViewModel>().As<IMainViewModel>().SingleInstance();
            builder.RegisterType<ActiveRegionViewModel>().As<IActiveRegionViewModel>().SingleInstance();
            builder.RegisterType<ActivePanelViewModel>().As<IActivePanelViewModel>().SingleInstance();
            builder.RegisterType<OperatorStatusViewModel>().As<IOperatorStatusViewModel>().SingleInstance();
            builder.RegisterType<ExitManager>().As<IExitManager>().SingleInstance();
            // No SingleInstance here, so each resolve builds a fresh view model. This lets every
            // call, contact or endpoint have its own.
            builder.RegisterType<PrimaryCallViewModel>().As<IPrimaryCallViewModel>();
            builder.RegisterType<RelatedCallViewModel>().As<IRelatedCallViewModel>();
            builder.RegisterType<ContactViewModel>().As<IContactViewModel>();
            builder.RegisterType<HealthStateViewModel>().As<IHealthStateViewModel>();
            builder.RegisterType<CallControlActionProxy>().As<ICallControlActionProxy>();
            builder.RegisterType<SearchContactsViewModel>().As<IContactSearchResultsViewModel>().SingleInstance();
            builder.RegisterType<GroupContactsViewModel>().As<IGroupContactsViewModel>().SingleInstance();
            builder.RegisterType<FocusManager>().As<IFocusManager>().SingleInstance();
            builder.RegisterType<ScreenpopManager>().As<IScreenpopManager>().SingleInstance();
            builder.RegisterType<SecondaryCallsPanelViewModel>().As<ISecondaryCallsPanelViewModel>().SingleInstance();
            builder.RegisterType<SecondaryCallViewModel>().As<ISecondaryCallViewModel>();

            builder.RegisterType<CallsWaitingViewModel>().As<ICallsWaitingViewModel>().SingleInstance();
            builder.RegisterType<WaitingCallViewModel>().As<IWaitingCallViewModel>();

            builder.RegisterType<CallsHandledViewModel>().As<ICallsHandledViewModel>().SingleInstance();
            builder.RegisterType<ParkedCallViewModel>().As<IParkedCallViewModel>();
            builder.RegisterType<TransferredCallViewModel>().As<ITransferredCallViewModel>();

            builder.RegisterType<DetailedContactViewModel>().As<IDetailedContactViewModel>().SingleInstance();
            builder.RegisterType<ContactRegionViewModel>().As<IContactRegionViewModel>().SingleInstance();
            builder.RegisterType<ContactEndpointViewModel>().As<IContactEndpointViewModel>();

            // One shared instance serves both interfaces, so state set through one is seen through
            // the other.
            builder.RegisterType<InteractionRequestService>().As<IInteractionRequestService>().As<IInteractionRequestServiceInternal>().SingleInstance();
            // Keyed registrations are found by their DialogBoxViewModelType key, not by
            // IDialogBoxViewModel alone. A new dialog needs its own key value.
            builder.RegisterType<AvailabilityDialogViewModel>().Keyed<IDialogBoxViewModel>(DialogBoxViewModelType.AvailabilityDialog).SingleInstance();
            builder.RegisterType<PreferenceWindowViewModel>().Keyed<IDialogBoxViewModel>(DialogBoxViewModelType.PreferenceWindow).SingleInstance();

            builder.RegisterType<StatisticsViewModel>().As<IStatisticsViewModel>().SingleInstance();
            builder.RegisterType<LicenseRegistrationViewModel>().Keyed<IDialogBoxViewModel>(DialogBoxViewModelType.LicenseRegistrationDialog).SingleInstance();
            builder.RegisterType<ImminentLicenseExpiryViewModel>().Keyed<IDialogBoxViewModel>(DialogBoxViewModelType.ImminentLicenseExpiry).SingleInstance();

            //View Model Locator
            builder.RegisterType<ViewModelLocator>().As<IViewModelLocator>().SingleInstance();

            // Notification Service
            builder.RegisterType<ContactNotificationViewModel>()
                .As<INotificationViewModel>()
                .As<IActionableContactViewModel>();
            builder.RegisterType<HelpUrlCreator>().As<IHelpUrlCreator>().SingleInstance();
            // Each preference page is also registered as IPreferenceViewModel.
            // PreferenceWindowViewModel receives them as a collection and orders them by Order.
            // Because of SingleInstance, the page in the window is the same object as the one
            // resolved by its own interface.
            builder.RegisterType<NotificationPreferencesViewModel>().As<INotificationPreferencesViewModel>().As<IPreferenceViewModel>().SingleInstance();
            builder.RegisterType<AdvancedPreferencesViewModel>().As<IAdvancedPreferencesViewModel>().As<IPreferenceViewModel>().SingleInstance();
            builder.RegisterType<TransferModePreferencesViewModel>().As<ICallManagerPreferencesViewModel>().As<IPreferenceViewModel>().SingleInstance();
            builder.RegisterType<SkypePreferencesPreferencesViewModel>().As<ISkypePreferencesPreferencesViewModel>().As<IPreferenceViewModel>().SingleInstance();
            // Registered without SingleInstance, so a new instance is built each time IExitAction
            // is resolved.
            builder.RegisterType<ReleaseLicenseResources>().As<IExitAction>();

            // AutoActivate builds the service when the container is built. Its constructor
            // subscribes to the notification sources, so toasts work before anything asks for
            // INotificationService.
            builder
                .RegisterType<NotificationServiceViewModel>()
                .As<INotificationService>()
                .AutoActivate()
                .SingleInstance();

            builder.RegisterType<InboundCallsStats>().As<IInboundCallsStats>().SingleInstance();

            // The timers of the call view models, and the registry ScreenpopManager reads.
            builder.RegisterType<SecondTicker>().As<ISecondTicker>().SingleInstance();
            builder.RegisterType<UITransitionTicker>().As<IUITransitionTicker>().SingleInstance();
            builder.RegisterType<RegistryAccessor>().As<IRegistryAccessor>().SingleInstance();
        }
    }
}
