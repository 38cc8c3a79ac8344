/*
 * Decides whether to fetch a fresh license and, if so, starts the download. It evaluates the
 * predicates directly through the authorization service rather than through the monitor, so
 * running it raises no status event. Retrieval is wanted when a license is inside the configured
 * expiry window or the status is grace or expired. The product key and company name must both be
 * known before the retrieval service is called. It runs as a batch action and also on a cron
 * schedule read from configuration.
 */
using Contracts;
using System.Configuration;

namespace ApplicationCore.Authorization
{
    public class ActionRetrieveNewestLicense : IActionRetrieveNewestLicense, IScheduledAction, INamedAction, IBatchAction
    {
        private readonly IAuthorizationService m_authorizationService;
        private readonly ILicenseRetrievalService m_licenseRetrievalService;
        private readonly IApplicationData m_applicationData;
        private readonly ILogger m_logger;

        public ActionRetrieveNewestLicense(IAuthorizationService authorizationService, ILicenseRetrievalService licenseRetrievalService, IApplicationData applicationData, ILogger logger)
        {
            m_authorizationService = authorizationService;
            m_licenseRetrievalService = licenseRetrievalService;
            m_applicationData = applicationData;
            m_logger = logger;
        }

        public void Execute()
        {
            bool shouldRetrieveNewestLicense = false;
            var authorizationStatus = m_authorizationService.EvaluateAuthorizationPredicates();
            // A licensed status outside the window, meaning more than warningDays left or DaysLeft
            // of zero or less, skips retrieval.
            if (authorizationStatus.IsLicensed)
            {
                int warningDays;
                // Same key and 30-day fallback as the expiry warning, so changing
                // LicenseExpiryWarningDays moves both windows together.
                string expiryWarningDays = ConfigurationManager.AppSettings["LicenseExpiryWarningDays"];
                if (!int.TryParse(expiryWarningDays, out warningDays))
                {
                    m_logger.Error($"Unable to parse warningDays string from app.config: <{ expiryWarningDays}>");
                    warningDays = 30;
                }

                if ((authorizationStatus.DaysLeft > 0) && (authorizationStatus.DaysLeft <= warningDays))
                {
                    //TouchPoint Attendant is currently licensed but license expiry is within warning period.
                    shouldRetrieveNewestLicense = true;
                }
                else
                {
                    m_logger.Trace($"No need to retrieve new license because TouchPoint Attendant is outside the {warningDays} day warning period.");
                }
            }
            else if (authorizationStatus.IsInGrace || authorizationStatus.IsExpired)
            {
                shouldRetrieveNewestLicense = true;
            }

            if (shouldRetrieveNewestLicense)
            {
                // Only the key and company name block the request; HardwareId is passed on without
                // a check.
                if (string.IsNullOrWhiteSpace(m_applicationData.LicenseProductKey))
                {
                    m_logger.Error("Unable to retrieve license file because the product key is unknown.");
                    return;
                }
                if (string.IsNullOrWhiteSpace(m_applicationData.LicenseCompanyName))
                {
                    m_logger.Error("Unable to retrieve license file because the company name is unknown.");
                    return;
                }

                // The returned task is not awaited, so Execute returns as soon as retrieval has
                // been started.
                m_licenseRetrievalService.GetLicenseAsync(m_applicationData.LicenseProductKey, m_applicationData.HardwareId,
                    m_applicationData.LicenseCompanyName);
            }
            else
            {
                m_logger.Trace("No need to retrieve new license because TouchPoint Attendant is currently not authorized nor is in grace period.");
            }
        }

        public string ActionName => "ActionRetrieveNewestLicense";
        /// <summary>
        /// Read from configuration on every access; a missing key yields null.
        /// </summary>
        public string CronSpec => ConfigurationManager.AppSettings["CronSpecActionRetrieveNewestLicense"];
        public BatchActionExecutionOrder BatchActionExecutionOrder => BatchActionExecutionOrder.ActionRetrieveNewestLicense;
    }
}
