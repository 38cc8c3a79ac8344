using System;

namespace Contracts
{
    /// <summary>
    /// Carries the number of days left before the licence expires.
    /// </summary>
    public class ImminentLicenseExpiryWarningArgs : EventArgs
    {
        public ImminentLicenseExpiryWarningArgs(int daysRemaining)
        {
            DaysRemaining = daysRemaining;
        }

        public int DaysRemaining { get; }
    }
}
