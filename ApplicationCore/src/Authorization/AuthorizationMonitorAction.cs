/*
 * Scheduled job that re-runs the authorization check on a cron schedule taken from the
 * CronSpecAuthorizationMonitorAction app setting. Each run calls the monitor, so every handler of
 * its status event fires on that schedule, such as the expiry warning and license-state telemetry.
 */
using Contracts;
using System.Configuration;

namespace ApplicationCore.Authorization
{
    public class AuthorizationMonitorAction : IAuthorizationMonitorAction, IScheduledAction, INamedAction
    {
        private readonly IAuthorizationMonitor m_authorizationMonitor;

        public AuthorizationMonitorAction( IAuthorizationMonitor authorizationMonitor)
        {
            m_authorizationMonitor = authorizationMonitor;
        }

        public void Execute()
        {
            m_authorizationMonitor.EvaluateAuthorizationStatus();
        }

        public string ActionName => "AuthorizationMonitorAction";
        public BatchActionExecutionOrder BatchActionExecutionOrder => BatchActionExecutionOrder.AuthorizationMonitorAction;
        public string CronSpec => ConfigurationManager.AppSettings["CronSpecAuthorizationMonitorAction"];
    }
}
