/*
 * Decides whether a license file grants access and records the outcome. The parameterless
 * IsAuthorized evaluates the per-machine and per-user files through the path overload and lets the
 * status evaluator pick the winner. It then writes the winner's expiry into the application data
 * and updates the non-licensed tracking record. The path overload opens the file through
 * LicenseFileOwner, checks the hardware binding and hands the handle to
 * IsAttendantConsoleLicensed, which turns the license's time window into a status. Most failures
 * become an Unknown status with an explanation rather than an exception.
 */
using System;
using System.IO;
using System.Text;
using Contracts;
using Contracts.EventBroker;
using Utilities.AppData;
using Brisalix.Licensing;

namespace ApplicationCore.Authorization
{
   public class LicenseEvaluatorPredicate : ILicenseEvaluatorPredicate
   {
      private readonly AuthorizationStatus.AuthorizationStatusFactory m_authorizationStatusFactory;
      private readonly IRunTimeAccessor m_runTimeAccessor;
      private readonly INonLicensedParameterAccessor m_nonLicensedParameterAccessor;
      private readonly IApplicationData m_applicationData;
      private readonly ILogger m_logger;
      private readonly IAuthorizationStatusEvaluator m_authorizationStatusEvaluator;
      private readonly IApplicationDataAccessor m_applicationDataAccessor;
      /// <summary>
      /// End time of the last timed license this instance evaluated. It is kept between calls and
      /// later copied into the tracking record.
      /// </summary>
      private DateTime? m_endDateTime;

      public LicenseEvaluatorPredicate(AuthorizationStatus.AuthorizationStatusFactory authorizationStatusFactory,
                                       IRunTimeAccessor runTimeAccessor,
                                       INonLicensedParameterAccessor nonLicensedParameterAccessor,
                                       IApplicationData applicationData,
                                       ILogger logger,
                                       IAuthorizationStatusEvaluator authorizationStatusEvaluator,
                                       IApplicationDataAccessor applicationDataAccessor)
      {
         m_authorizationStatusFactory = authorizationStatusFactory;
         m_runTimeAccessor = runTimeAccessor;
         m_nonLicensedParameterAccessor = nonLicensedParameterAccessor;
         m_applicationData = applicationData;
         m_logger = logger;
         m_authorizationStatusEvaluator = authorizationStatusEvaluator;
         m_applicationDataAccessor = applicationDataAccessor;
      }

      public IAuthorizationStatus IsAuthorized(string licenseFilePath)
      {
         // Also reached for whichever of the two files is absent when only the other exists.
         if (!File.Exists(licenseFilePath))
         {
            return m_authorizationStatusFactory(AuthorizationState.Unknown, 0, string.Format("The license file '{0}' does not exist on disk.", licenseFilePath));
         }

         IAuthorizationStatus status;
         try
         {
            // The handle is closed when the using block ends, including on the early returns
            // inside it.
            using (var owner = new LicenseFileOwner(licenseFilePath))
            {
               if (!owner.HasLicense)
               {
                  return m_authorizationStatusFactory(AuthorizationState.Unknown, 0, string.Format("'{0}' is not a valid license file.", licenseFilePath));
               }

               // test logging of hardware id
               var licenseHardwareId = string.Empty;
               try
               {
                  var stringBuilderHardwareId = new StringBuilder(23);
                  // The hardware id read is for logging only, with the builder's capacity passed
                  // as the buffer size. A failed or throwing read leaves it empty and does not
                  // stop the check.
                  licenseHardwareId = BrisalixInterop.GetLicenseHwId(owner.Handle, stringBuilderHardwareId, stringBuilderHardwareId.Capacity) ? stringBuilderHardwareId.ToString() : string.Empty;
               }
               catch (Exception ex)
               {
                  m_logger.Error(ex, "Unable to get the hardware id during authorization check.");
               }
               m_logger.Always($"Current Hardware Id = {m_applicationData.HardwareId}, license Hardware Id = {licenseHardwareId}");
                  
               // This call is the actual machine binding check: a mismatch rejects a file that
               // opened successfully.
               if (!BrisalixInterop.DoesLicenseHWIDMatch(owner.Handle))
               {
                  return m_authorizationStatusFactory(AuthorizationState.Unknown, 0, string.Format("The license file '{0}' is not registered to this machine.", licenseFilePath));
               }

               status = IsAttendantConsoleLicensed(owner.Handle);
               if (status.IsUnknown)
               {
                  return status;
               }
            }
         }
         catch (Exception e)
         {
            // Any exception from opening or reading the license, including the interop calls, is
            // logged and becomes an Unknown status with a generic explanation.
            m_logger.Error(e, "An unknown error occurred when accessing the license file '{0}'", licenseFilePath);
            return m_authorizationStatusFactory(AuthorizationState.Unknown, 0, string.Format("An unknown error occurred when accessing the license file '{0}'", licenseFilePath));
         }

         return status;
      }

      /// <summary>
      /// Scans the license features for a qualifying one and converts its start and end minutes
      /// into a status. As a side effect, it writes product, company and timed-license details into
      /// the shared application data.
      /// </summary>
      private IAuthorizationStatus IsAttendantConsoleLicensed(IntPtr license)
      {
         var cnt = BrisalixInterop.GetFeatureCount(license);
         var sFeature = new StringBuilder(2048);
         var sLevel = new StringBuilder(2048);
         var sExtra = new StringBuilder(2048);
         var iUnits = 0;
         uint iStartTime = 0;
         uint iEndTime = 0;
         var found = false;
         // Reset first, so every non-timed or failing outcome leaves the flag false.
         m_applicationData.IsTimedLicensed = false;

         for (var i = 0; i < cnt; i++)
         {
            BrisalixInterop.GetLicenseData(license, i, ref iUnits, sFeature, sFeature.Capacity, sLevel, sLevel.Capacity, sExtra, sExtra.Capacity, out iStartTime, out iEndTime);
            // The search stops at the first record with the expected feature name and at least one
            // unit. The start and end times used below come from that record.
            if (string.Equals(sFeature.ToString(), "TouchPoint Attendant", StringComparison.Ordinal) && iUnits > 0)
            {
               found = true;
               break;
            }
         }

         // No qualifying feature gives Unknown, whatever dates the file holds.
         if (!found)
         {
            return m_authorizationStatusFactory(AuthorizationState.Unknown, 0, $"The license file '{m_runTimeAccessor.PerMachineLicenseFile}' has no valid TouchPoint licenses.");
         }

         var sb = new StringBuilder(2048);
         BrisalixInterop.GetLicenseDescription(license, sb, sb.Capacity);
         // The description is slash-separated: for "K1/X" the product key becomes K1 and the
         // company name X. Missing fields leave the previous values in place.
         var fields = sb.ToString().Split('/');
         if (fields.Length > 0)
         {
            m_applicationData.LicenseProductKey = fields[0];
         }

         if (fields.Length > 1)
         {
            m_applicationData.LicenseCompanyName = fields[1];
         }

         m_logger.Trace($"Found license file '{m_runTimeAccessor.PerMachineLicenseFile}', Product Key =<{m_applicationData.LicenseProductKey}>, Company=<{m_applicationData.LicenseCompanyName}>");

         // Zero start and zero end mean a license with no time window: Licensed with int.MaxValue
         // days and no expiry date.
         if (iStartTime == 0 && iEndTime == 0)
         {
            // valid license - no expiration and active immediately

            return m_authorizationStatusFactory(AuthorizationState.Licensed, int.MaxValue, "License has no time limit.");
         }

         // valid timed license - check that we are in range
         var baseDate = new DateTime(2006, 1, 1, 0, 0, 59);
         // Times are minutes after the base date above, so an end value of 1440 lands exactly one
         // day after it.
         m_endDateTime = baseDate.AddMinutes(iEndTime);
         m_logger.Trace($"Found timed license file: End Date =<{m_endDateTime}>");

         // Expiry is checked before the start time, so a window that has already ended reports
         // Expired even if its start is later.
         if (DateTime.Now > m_endDateTime)
         {
            // after expiration date
            return m_authorizationStatusFactory(AuthorizationState.Expired, 0, $@"The TouchPoint Attendant license expired on {m_endDateTime}.", m_endDateTime);
         }

         var startDateTime = baseDate.AddMinutes(iStartTime);
         m_logger.Trace($"Found timed license file: Start Date =<{startDateTime}>");
         // A window that has not opened yet gives Unknown, not Expired.
         if (DateTime.Now < startDateTime)
         {
            // not active yet...
            return m_authorizationStatusFactory(AuthorizationState.Unknown, 0, $@"The TouchPoint Attendant license does not become active until {startDateTime}.");
         }

         // we are licensed and everything checks out here...
         m_applicationData.IsTimedLicensed = true;
         m_applicationData.LicenseExpiryDate = m_endDateTime.Value;
         // Whole days remaining are truncated, then one is added: 2.5 days left reports 3, and 0.3
         // days reports 1.
         var daysLeft = (int)(m_endDateTime.Value - DateTime.Now).TotalDays + 1;

         return m_authorizationStatusFactory(AuthorizationState.Licensed, daysLeft, string.Empty, m_endDateTime.Value);
      }

      public AuthorizationPredicateOrder Order => AuthorizationPredicateOrder.LicenseEvaluator;
      public string Name => "LicenseEvaluatorPredicate";
      
      public IAuthorizationStatus IsAuthorized()
      {
         // It stops here only when both files are missing, and the message names the per-user
         // path.
         if (!File.Exists(m_runTimeAccessor.PerMachineLicenseFile) && !File.Exists(m_runTimeAccessor.PerUserLicenseFile))
         {
            return m_authorizationStatusFactory(AuthorizationState.Unknown, 0, $@"The license file '{m_runTimeAccessor.PerUserLicenseFile}' does not exist on disk.");
         }

         // Both paths are always evaluated. A missing file yields an Unknown status, which goes to
         // the evaluator like any other.
         var authorizationData1 = IsAuthorized(m_runTimeAccessor.PerMachineLicenseFile);
         var authorizationData2 = IsAuthorized(m_runTimeAccessor.PerUserLicenseFile);
         // Equal states without expiry dates, and pairs outside the Licensed, InGrace and InTrial
         // ranking, resolve to the per-machine result.
         var mostRecent = m_authorizationStatusEvaluator.GetMostRecentAuthorizationStatus(authorizationData1, authorizationData2);
         m_logger.Trace("Most recent is {0}", mostRecent == authorizationData1 ? m_runTimeAccessor.PerMachineLicenseFile : m_runTimeAccessor.PerUserLicenseFile);
         
         m_logger.Trace("About to load application data");
         var appData = m_applicationDataAccessor.LoadApplicationData();
         // The chosen status's expiry, or its absence, overwrites the timed-license fields, and
         // the record is saved unencrypted.
         if (mostRecent.LicenseExpiryDate.HasValue)
         {
            appData.IsTimedLicensed = true;
            appData.LicenseExpiryDate = mostRecent.LicenseExpiryDate.Value;
         }
         else
         {
            appData.IsTimedLicensed = false;
            appData.LicenseExpiryDate = default(DateTime);
         }
         m_applicationDataAccessor.SaveApplicationData(appData, ContentType.PlainContent);

         var gracePeriod = m_nonLicensedParameterAccessor.LoadNonLicensedParameters();

         // A null load is replaced by a fresh record, so the updates below always have an object.
         if (gracePeriod == null)
         {
            gracePeriod = new NonLicensedTracking();
         }

         // A Licensed result refills the grace allowance to its maximum. It sets the grace
         // reference day to the license expiry, or to the default DateTime when there is no
         // expiry.
         if (mostRecent.IsLicensed)
         {
            gracePeriod.GraceIsEligible = true;
            gracePeriod.GraceDaysLeft = NonLicensedTracking.MaximumGraceDays;
            gracePeriod.GraceReferenceDay = mostRecent.LicenseExpiryDate ?? default(DateTime);
         }

         // Expiry day comes from the m_endDateTime field rather than from mostRecent. Trial
         // eligibility and trial days are cleared on every run that gets past the file check.
         gracePeriod.LicenseExpiryDay = m_endDateTime;
         gracePeriod.TrialIsEligible = false;
         gracePeriod.TrialDaysLeft = 0;

         m_logger.Trace("Save application licensing data");
         m_nonLicensedParameterAccessor.SaveNonLicensedParameters(gracePeriod, ContentType.PlainContent);

         return mostRecent;
      }
   }
}
