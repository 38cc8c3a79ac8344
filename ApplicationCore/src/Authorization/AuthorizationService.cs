/*
 * Combines several authorization predicates into one status. Predicates are tried in ascending
 * Order, and the first one reporting licensed, grace or trial is returned unchanged. Otherwise the
 * loop remembers whether any predicate reported expired or trial-expired, and builds a fresh
 * status from the factory.
 */
using Contracts;
using Contracts.EventBroker;
using System.Collections.Generic;
using System.Linq;

namespace ApplicationCore.Authorization
{
    public class AuthorizationService : IAuthorizationService
    {
        private readonly IEnumerable<IAuthorizationPredicate> m_authorizationPredicates;
        private readonly AuthorizationStatus.AuthorizationStatusFactory m_authorizationStatusFactory;
        private readonly ILogger m_logger;

        public AuthorizationService(IEnumerable<IAuthorizationPredicate> authorizationPredicates, AuthorizationStatus.AuthorizationStatusFactory authorizationStatusFactory, ILogger logger)
        {
            m_authorizationPredicates = authorizationPredicates;
            m_authorizationStatusFactory = authorizationStatusFactory;
            m_logger = logger;
        }

        public IAuthorizationStatus EvaluateAuthorizationPredicates()
        {
            bool isExpired = false;
            bool isTrialExpired = false;
            // OrderBy is stable, so predicates with equal Order keep their injected sequence.
            foreach (IAuthorizationPredicate evaluator in m_authorizationPredicates.OrderBy(p => p.Order))
            {
                m_logger.Trace($"Licensing: Start evaluating predicate '{evaluator.Name}'");
                IAuthorizationStatus status = evaluator.IsAuthorized();
                m_logger.Trace($"Licensing: End evaluating predicate '{evaluator.Name}', State=<{status.State}>");

                if (status.IsExpired)
                {
                    isExpired = true;
                }

                // An earlier expired result does not block a later success: if the license
                // predicate says expired and the grace predicate says in grace, the grace status
                // is returned.
                if (status.IsLicensed || status.IsInGrace || status.IsInTrial)
                {
                    return status;
                }

                if (status.IsTrialExpired)
                {
                    isTrialExpired = true;
                }
            }

            if (isExpired)
            {
                // Both expired kinds collapse to Expired with zero days left, so a trial expiry
                // looks the same as a license expiry to callers.
                return m_authorizationStatusFactory(AuthorizationState.Expired, 0, string.Empty);
            }

            if (isTrialExpired)
            {
                return m_authorizationStatusFactory(AuthorizationState.Expired, 0, string.Empty);
            }
            m_logger.Error("EvaluateAuthorizationPredicates returned Unknown state. This is unexpected.");

            // Reached when there are no predicates or none reported any of the checked states.
            return m_authorizationStatusFactory(AuthorizationState.Unknown, 0, "");
        }
    }
}
