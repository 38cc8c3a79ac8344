/*
 * Requests a license for a product key, hardware id and company, and returns the outcome
 * asynchronously.
 */
namespace ApplicationCore.Authorization
{
    using System.Threading.Tasks;

    public interface ILicenseRetrievalService
    {
        Task<GetLicenseResult> GetLicenseAsync(string productKey, string hardwareId, string companyName);
    }
}
