/*
 * Evaluates the authorization predicates and returns the resulting status.
 */
namespace ApplicationCore.Authorization
{
    public interface IAuthorizationService
    {
        IAuthorizationStatus EvaluateAuthorizationPredicates();
    }
}
