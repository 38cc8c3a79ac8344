/*
 * Batch action that subscribes to authorization status events once executed. Whenever a status
 * arrives that is not licensed, it asks the interaction service to locate a license.
 */
namespace ApplicationCore.Authorization
{
    using Contracts;

    public class PromptUserOnExpiryAction : IBatchAction, INamedAction
    {
        private readonly IAuthorizationMonitor m_authorizationMonitor;
        private readonly IInteractionRequestServiceInternal m_interactionRequestService;

        public PromptUserOnExpiryAction(IAuthorizationMonitor authorizationMonitor, IInteractionRequestServiceInternal interactionRequestService)
        {
            m_authorizationMonitor = authorizationMonitor;
            m_interactionRequestService = interactionRequestService;
        }

        public void Execute()
        {
            // Each call to Execute adds another handler, so two calls give two prompts per event.
            m_authorizationMonitor.AuthorizationStatusEvent += OnAuthorizationStatusEvent;
        }

        private void OnAuthorizationStatusEvent(object sender, AuthorizationStatusEventArgs e)
        {
            // Any status whose IsLicensed is false triggers the request, whatever its trial or
            // grace state.
            if (!e.AuthorizationStatus.IsLicensed)
            {
                m_interactionRequestService.RequestLocateMissingLicense();
            }
        }

        public string ActionName => @"PromptUserOnExpiryAction";
        public BatchActionExecutionOrder BatchActionExecutionOrder => BatchActionExecutionOrder.ProcessLicenseRequest;
    }
}
