using System;

namespace Contracts
{
    /// <summary>
    /// The licence and installation data kept between runs. LicenseState holds the name of the
    /// last AuthorizationState.
    /// </summary>
    public interface IApplicationData
    {
        string LicenseProductKey { get; set; }
        string HardwareId { get; set; }
        string LicenseCompanyName { get; set; }
        string LicenseState { get; set; }
        Guid InstallGuid { get; set; }
        DateTime LicenseExpiryDate { get; set; }
        bool IsTimedLicensed { get; set; }
    }
}
