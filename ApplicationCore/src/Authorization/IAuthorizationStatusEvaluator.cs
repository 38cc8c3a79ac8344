/*
 * Chooses the more recent of two authorization statuses and returns it.
 */
namespace ApplicationCore.Authorization
{
    public interface IAuthorizationStatusEvaluator
    {
        IAuthorizationStatus GetMostRecentAuthorizationStatus(
            IAuthorizationStatus auth1, 
            IAuthorizationStatus auth2);
    }
}
