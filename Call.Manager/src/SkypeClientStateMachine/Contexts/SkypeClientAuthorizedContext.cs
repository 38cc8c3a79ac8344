/*
 * Carries the user's own contact from login into the authorization wait, where it becomes the
 * telemetry username.
 */
using Contracts.Skype_Connector.Interfaces;

namespace Call.Manager.SkypeClientStateMachine.Contexts
{
    internal class SkypeClientAuthorizedContext
    {
        public SkypeClientAuthorizedContext(ISkypeContact self)
        {
            Self = self;
        }

        public ISkypeContact Self { get; }
    }
}
