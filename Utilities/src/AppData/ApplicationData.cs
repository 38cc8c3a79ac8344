/*
 * Plain settable record of licence and installation details with no logic of its own;
 * ApplicationDataAccessor persists it as JSON and picks between stored copies by
 * LicenseExpiryDate.
 */
using System;
using Contracts;

namespace Utilities.AppData
{
    public class ApplicationData : IApplicationData
    {
        public string LicenseProductKey { get; set; }
        public string HardwareId { get; set; }
        public string LicenseCompanyName { get; set; }
        public string LicenseState { get; set; }
        public Guid InstallGuid { get; set; }
        public DateTime LicenseExpiryDate { get; set; }
        public bool IsTimedLicensed { get; set; }
    }
}
