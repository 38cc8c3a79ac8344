/*
 * Main menu action with low emphasis at priority 550 that asks the interaction service to let the
 * user locate a licence. It starts placed, and after that it follows authorization status: it is
 * placed only while the status is unlicensed.
 */
using Contracts;
using Localisation;
using Utilities.Windows.Controls;
using ViewModels.ContextualAction;
using ApplicationCore.Authorization;

namespace ViewModels.MainWindow.Actions
{
    public class RegisterAction : ContextualAction.ContextualAction, IMainMenuAction
    {
        private readonly IInteractionRequestServiceInternal m_interactionRequestService;

        public RegisterAction(ILocalisation localisation, IInteractionRequestServiceInternal interactionRequestService, IAuthorizationMonitor authorizationMonitor)
            : base(localisation.Lookup("RegisterLabel"),
                    string.Empty,
                    ActionEmphasis.Low,
                    ActionGroup.Primary,
                    550,
                    trackingName: "Register Application Action",
                  isPlaced: true,
                  isVisible: true)
        {
            m_interactionRequestService = interactionRequestService;

            IsPlaced = true;
            IsVisible = true;

            authorizationMonitor.AuthorizationStatusEvent += OnAuthorizationStatusEvent;
        }

        void OnAuthorizationStatusEvent(object sender, AuthorizationStatusEventArgs e)
        {
            var authorizationStatus = e.AuthorizationStatus;

            // A licensed status removes the action from the menu, and losing the licence later
            // brings it back.
            IsPlaced = !authorizationStatus.IsLicensed;
        }

        protected override bool CanExecute()
        {
            return true;
        }

        protected override void Execute()
        {
            m_interactionRequestService.RequestLocateMissingLicense();
        }
    }
}
