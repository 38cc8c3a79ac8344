/*
 * Predicate variant that can also check a license file at an explicit path.
 */
namespace ApplicationCore.Authorization
{
    public interface ILicenseEvaluatorPredicate : IAuthorizationPredicate
    {
        IAuthorizationStatus IsAuthorized(string licenseFilePath);
    }
}
