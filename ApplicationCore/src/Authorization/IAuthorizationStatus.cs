/*
 * Read-only view of an authorization outcome. It holds the state, a human-readable explanation,
 * the days remaining, an optional license expiry date, and boolean flags for individual states.
 */
namespace ApplicationCore.Authorization
{
    using System;
    using Contracts.EventBroker;

    public interface IAuthorizationStatus
    {
        AuthorizationState State { get; }
        string Explanation { get; }
        int DaysLeft { get; }

        DateTime? LicenseExpiryDate { get; }
        bool IsUnknown { get; }
        bool IsLicensed { get; }
        bool IsExpired { get; }
        bool IsInTrial { get; }
        bool IsInGrace { get; }
        bool IsTrialExpired { get; }
    }
}
