/*
 * Warns the user when a valid license is close to expiry. Execute only attaches a handler to the
 * shared authorization monitor, so nothing happens until the monitor next raises its status event.
 * Each event then does one of two things. If the product is unlicensed, it resets the
 * dialog-suppression preference. If it is licensed and the user has not suppressed the dialog, it
 * compares the days left against a configured window and asks the interaction service to show the
 * warning.
 */
using Contracts;
using Contracts.Preference;
using System.Configuration;

namespace ApplicationCore.Authorization
{
    public class ActionCheckImminentLicenseExpiry : IBatchAction, INamedAction
    {
        private readonly IAuthorizationMonitor m_authorizationMonitor;
        private readonly IInteractionRequestServiceInternal m_interactionRequestService;
        private readonly ILogger m_logger;
        private readonly IApplicationPreferences m_applicationPreferences;

        public ActionCheckImminentLicenseExpiry(IAuthorizationMonitor authorizationMonitor, 
                                                IInteractionRequestServiceInternal interactionRequestService, 
                                                ILogger logger, IApplicationPreferences applicationPreferences)
        {
            m_authorizationMonitor = authorizationMonitor;
            m_interactionRequestService = interactionRequestService;
            m_logger = logger;
            m_applicationPreferences = applicationPreferences;
        }

        public void Execute()
        {
              // Execute subscribes rather than checks, so the check only runs when something calls
              // EvaluateAuthorizationStatus on this same monitor instance.
              m_authorizationMonitor.AuthorizationStatusEvent += OnAuthorizationStatusEvent;
        }
        private void OnAuthorizationStatusEvent(object sender, AuthorizationStatusEventArgs e)
        {
            var authorizationStatus = e.AuthorizationStatus;
            if (!authorizationStatus.IsLicensed)
            {
                //TouchPoint Attendant is not currently licensed therefore calling License Check is redundant.
                m_applicationPreferences.IsImminentLicenseExpiryCheckDialogSuppressed = false;
                m_logger.Trace("No need to warn the user of license expiry because TouchPoint Attendant is currently not licensed.");
                return;
            }

            // The flag is cleared whenever the product is unlicensed, so a suppression chosen
            // during one licensed period does not survive a lapse in licensing.
            if (!m_applicationPreferences.IsImminentLicenseExpiryCheckDialogSuppressed)
            {
                int warningDays;
                // A missing key gives null and a non-numeric value fails TryParse; both cases log
                // an error and fall back to 30 days.
                string expiryWarningDays = ConfigurationManager.AppSettings["LicenseExpiryWarningDays"];
                if (!int.TryParse(expiryWarningDays, out warningDays))
                {
                    m_logger.Error($"Unable to parse warningDays string from app.config: <{expiryWarningDays}>");
                    warningDays = 30;
                }

                // The window is 1 to warningDays inclusive: with 30, DaysLeft 30 warns, while 31
                // and 0 do not.
                if ((authorizationStatus.DaysLeft > 0) && (authorizationStatus.DaysLeft <= warningDays))
                {
                    //TouchPoint Attendant is currently licensed and License Check is NOT redundant.
                    m_interactionRequestService.RequestImminentLicenseExpiryWarning(authorizationStatus.DaysLeft);
                }

            }
        }

        public string ActionName => "ActionCheckImminentLicenseExpiry";
        public BatchActionExecutionOrder BatchActionExecutionOrder => BatchActionExecutionOrder.ActionCheckImminentLicenseExpiry;
    }
}
