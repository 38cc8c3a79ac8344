/*
 * Serializable record of trial and grace period progress, persisted by the tracking accessor.
 */
namespace ApplicationCore.Authorization
{
    using System;
    using Newtonsoft.Json;

    public class NonLicensedTracking
    {
        /// <summary>
        /// These limits are static and mutable. A change affects every record created afterwards
        /// and the trial log message.
        /// </summary>
        public static int MaximumTrialDays = 30;
        public static int MaximumGraceDays = 11;

        /// <summary>
        /// A new record starts trial-eligible with the full 30 trial days and no grace days, and
        /// both reference days are set to now.
        /// </summary>
        public NonLicensedTracking()
        {
            TrialIsEligible = true;
            TrialReferenceDay = DateTime.Now;
            GraceReferenceDay = DateTime.Now;
            GraceDaysLeft = 0;
            TrialDaysLeft = MaximumTrialDays;
        }

        public bool GraceIsEligible { get; set; }

        public int GraceDaysLeft { get; set; }

        public DateTime GraceReferenceDay { get; set; }

        public DateTime? LicenseExpiryDay { get; set; }

        /// <summary>
        /// When the stored JSON lacks this property, deserialization fills in true instead of
        /// bool's default false, so such records remain trial-eligible.
        /// </summary>
        [System.ComponentModel.DefaultValue(true)]
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Populate)]
        public bool TrialIsEligible { get; set; }

        public int TrialDaysLeft { get; set; }

        public DateTime TrialReferenceDay { get; set; }
    }
}
