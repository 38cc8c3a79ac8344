/*
 * Trial-period predicate. It loads the tracking record, deducts the days elapsed since the last
 * check, and saves the record back. It reports InTrial while days remain and TrialExpired at zero.
 * A record that is no longer trial-eligible yields an Unknown status and is neither changed nor
 * saved.
 */
namespace ApplicationCore.Authorization
{
    using Contracts.EventBroker;
    using Contracts;
    using System;
    using Utilities.AppData;

    public class TrialPeriodEvaluator : IAuthorizationPredicate
    {
        private readonly ILogger m_logger;
        private readonly INonLicensedParameterAccessor m_nonLicensedParameterAccessor;
        private readonly AuthorizationStatus.AuthorizationStatusFactory m_authorizationStatusFactory;

        public TrialPeriodEvaluator(ILogger logger, INonLicensedParameterAccessor nonLicensedParameterAccessor, AuthorizationStatus.AuthorizationStatusFactory authorizationStatusFactory)
        {
            m_logger = logger;
            m_nonLicensedParameterAccessor = nonLicensedParameterAccessor;
            m_authorizationStatusFactory = authorizationStatusFactory;
        }

        public IAuthorizationStatus IsAuthorized()
        {
            var period = m_nonLicensedParameterAccessor.LoadNonLicensedParameters();

            if (period.TrialIsEligible == false)
            {
                return m_authorizationStatusFactory(AuthorizationState.Unknown, 0, string.Empty);
            }

            // Saving on every check moves the reference day forward, so each elapsed day is
            // deducted only once.
            period = ConsumeTrialDays(period);
            m_nonLicensedParameterAccessor.SaveNonLicensedParameters(period);
            var trialIsAuthorized = period.TrialDaysLeft > 0;
            m_logger.Trace($"Trial period authorization = {trialIsAuthorized}, {period.TrialDaysLeft} days of {NonLicensedTracking.MaximumTrialDays} left.");

            if (trialIsAuthorized)
            {
                return m_authorizationStatusFactory(AuthorizationState.InTrial, period.TrialDaysLeft, string.Empty);
            }

            return m_authorizationStatusFactory(AuthorizationState.TrialExpired, period.TrialDaysLeft, @"Trial period has expired!");
        }

        private NonLicensedTracking ConsumeTrialDays(NonLicensedTracking period)
        {
            // When the stored reference is later than now, for instance after the clock was set
            // back, exactly one day is deducted instead of an elapsed count.
            if (DateTime.Now < period.TrialReferenceDay)
            {
                period.TrialDaysLeft -= 1;
            }
            else
            {
                // Only calendar dates are compared, so a second check on the same day deducts 0. A
                // reference three calendar days ago deducts 3, taking 30 days down to 27.
                period.TrialDaysLeft -= (int)Math.Round((DateTime.Now.Date - period.TrialReferenceDay.Date).TotalDays);
            }

            // The count is clamped at 0, so TrialDaysLeft never goes negative and every later
            // check reports the trial as expired.
            period.TrialDaysLeft = period.TrialDaysLeft < 0 ? 0 : period.TrialDaysLeft;
            // The reference is stored at midnight, so a later check on the same day does not count
            // it as being in the future.
            period.TrialReferenceDay = DateTime.Now.Date;

            return period;
        }

        public AuthorizationPredicateOrder Order => AuthorizationPredicateOrder.TrialPeriodEvaluator;
        public string Name => @"TrialPeriodEvaluator";
    }
}
