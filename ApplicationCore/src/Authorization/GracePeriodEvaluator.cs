/*
 * Authorization predicate that grants a limited grace period. Each call loads the stored
 * non-licensed tracking record and deducts the days elapsed since the last check. It then saves
 * the record unencrypted and reports InGrace while days remain, Unknown otherwise.
 */
using System;
using Contracts;
using Contracts.EventBroker;
using Utilities.AppData;

namespace ApplicationCore.Authorization
{
   public class GracePeriodEvaluator : IAuthorizationPredicate
   {
      private readonly INonLicensedParameterAccessor m_nonLicensedParameterAccessor;
      private readonly AuthorizationStatus.AuthorizationStatusFactory m_authorizationStatusFactory;
      private readonly ILogger m_logger;

      public GracePeriodEvaluator(
         ILogger logger, 
         INonLicensedParameterAccessor nonLicensedParameterAccessor,
         AuthorizationStatus.AuthorizationStatusFactory authorizationStatusFactory)
      {
         m_logger = logger;
         m_nonLicensedParameterAccessor = nonLicensedParameterAccessor;
         m_authorizationStatusFactory = authorizationStatusFactory;
      }

      public IAuthorizationStatus IsAuthorized()
      {
         var gracePeriod = m_nonLicensedParameterAccessor.LoadNonLicensedParameters();
         // Grace eligibility is set by the license evaluator when a license is found. Without it,
         // no days are consumed or saved.
         if (!gracePeriod.GraceIsEligible)
         {
            return m_authorizationStatusFactory(AuthorizationState.Unknown);
         }

         gracePeriod = ConsumeGraceDays(gracePeriod);
         // Saving before returning persists the new reference day, so each elapsed calendar day is
         // deducted only once however often this runs.
         m_nonLicensedParameterAccessor.SaveNonLicensedParameters(gracePeriod, ContentType.PlainContent);

         var isAuthorized = gracePeriod.GraceDaysLeft > 0;
         m_logger.Trace($"Grace period authorization = {isAuthorized}, {gracePeriod.GraceDaysLeft} days of {NonLicensedTracking.MaximumGraceDays} left.");
         return isAuthorized ?
            m_authorizationStatusFactory(AuthorizationState.InGrace, gracePeriod.GraceDaysLeft) :
            m_authorizationStatusFactory(AuthorizationState.Unknown);
      }

      private NonLicensedTracking ConsumeGraceDays(NonLicensedTracking period)
      {
         // A reference day in the future, as when the clock is set back, still costs one day.
         // Otherwise whole calendar days are subtracted: 10 days left with a reference three dates
         // earlier leaves 7. A second check on the same day subtracts 0.
         if (DateTime.Now < period.GraceReferenceDay)
         {
            period.GraceDaysLeft--;
         }
         else
         {
            period.GraceDaysLeft -= (int) Math.Round((DateTime.Now.Date - period.GraceReferenceDay.Date).TotalDays);
         }

         // Clamped at zero, so a long absence cannot leave a negative count.
         period.GraceDaysLeft = period.GraceDaysLeft < 0 ? 0 : period.GraceDaysLeft;
         period.GraceReferenceDay = DateTime.Now;
         return period;
      }

      public AuthorizationPredicateOrder Order => AuthorizationPredicateOrder.GracePeriodEvaluator;
      
      public string Name => "GracePeriodEvaluator";
   }
}
