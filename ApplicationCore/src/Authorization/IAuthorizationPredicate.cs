/*
 * One authorization check that returns a status, with a rank and a name.
 */
namespace ApplicationCore.Authorization
{
    public interface IAuthorizationPredicate
    {
        IAuthorizationStatus IsAuthorized();

        AuthorizationPredicateOrder Order { get; }
        string Name { get; }
    }
}
