/*
 * Loads and saves the trial and grace tracking record. Saves are encrypted unless plain content is
 * requested.
 */
namespace ApplicationCore.Authorization
{
    using Utilities.AppData;

    public interface INonLicensedParameterAccessor
    {
        NonLicensedTracking LoadNonLicensedParameters();

        void SaveNonLicensedParameters(NonLicensedTracking period, ContentType contentType = ContentType.EncryptedContent);
    }
}
