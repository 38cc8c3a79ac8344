/*
 * AuthorizationPredicateOrder gives each predicate the rank its Order property reports.
 * AuthorizationPredicateType labels predicate kinds, and Unknown is the zero default.
 */
namespace ApplicationCore.Authorization
{
    public enum AuthorizationPredicateOrder
    {
        LicenseEvaluator = 0,
        GracePeriodEvaluator = 1,
        TrialPeriodEvaluator = 2,
    }

    public enum AuthorizationPredicateType
    {
        Unknown = 0,
        LicenseEvaluator = 1,
        GraceEvaluator = 2,
        TrialEvaluator = 3,
    }
}
