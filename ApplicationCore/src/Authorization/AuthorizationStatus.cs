/*
 * Snapshot of one licensing check: state, days left, optional expiry date and an explanation,
 * which stays settable. The constructor traces every value, and each Is* property tests State
 * against one enum member.
 */
using System;
using Contracts;
using Contracts.EventBroker;

namespace ApplicationCore.Authorization
{
   public class AuthorizationStatus : IAuthorizationStatus
   {
      public AuthorizationStatus(AuthorizationState state, string explanation, int daysLeft, DateTime? licenseExpiryDate, ILogger logger)
      {
         State = state;
         Explanation = explanation;
         DaysLeft = daysLeft;
         LicenseExpiryDate = licenseExpiryDate;
         // GetValueOrDefault logs a missing expiry as the default DateTime, not as an empty value.
         logger.Trace($"AuthorizationStatus: State=<{State}>, Explanation=<{Explanation}>, DaysLeft=<{DaysLeft}>, LicenseExpiryDate=<{LicenseExpiryDate.GetValueOrDefault()}>");
      }

      public AuthorizationState State { get; }
      public string Explanation { get; set; }
      public int DaysLeft { get; }
      public DateTime? LicenseExpiryDate { get; }

      public bool IsUnknown => State == AuthorizationState.Unknown;
      public bool IsLicensed => State == AuthorizationState.Licensed;
      public bool IsExpired => State == AuthorizationState.Expired;
      public bool IsInTrial => State == AuthorizationState.InTrial;
      public bool IsInGrace => State == AuthorizationState.InGrace;
      public bool IsTrialExpired => State == AuthorizationState.TrialExpired;

      /// <summary>
      /// Factory signature the evaluators inject. Its optional parameters let callers pass only a
      /// state, which gives zero days, an empty explanation and no expiry date.
      /// </summary>
      public delegate IAuthorizationStatus AuthorizationStatusFactory(AuthorizationState state, int daysLeft = 0, string explanation = "", DateTime? licenseExpiryDate = null);
   }
}
