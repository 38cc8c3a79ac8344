/*
 * Licensing configuration values: the internal-domain flag, the license server address and the
 * license version.
 */
namespace ApplicationCore
{
    public interface ITpConfiguration
    {
        bool RunningOnPrivatiaDomains { get; }

        string LicenseServer { get; }

        string LicenseVersion { get; }
    }
}
