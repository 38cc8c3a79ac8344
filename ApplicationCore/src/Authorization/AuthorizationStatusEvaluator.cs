/*
 * Picks which of two authorization statuses wins when two license files are evaluated. A null
 * status loses to any present one. Equal states are decided by expiry date, and different states
 * by a fixed priority.
 */
namespace ApplicationCore.Authorization
{
   public class AuthorizationStatusEvaluator : IAuthorizationStatusEvaluator
   {
      public IAuthorizationStatus GetMostRecentAuthorizationStatus(IAuthorizationStatus auth1, IAuthorizationStatus auth2)
      {
         if (auth1 == null && auth2 == null)
         {
            return null;
         }
         if (auth1 == null)
         {
            return auth2;
         }
         if (auth2 == null)
         {
            return auth1;
         }

         // With the same state, the later expiry date wins and a status with a date beats one
         // without. If neither has a date, auth1 is kept.
         if (auth1.State == auth2.State)
         {
            if (!auth1.LicenseExpiryDate.HasValue && !auth2.LicenseExpiryDate.HasValue)
            {
               return auth1;
            }

            if (!auth1.LicenseExpiryDate.HasValue)
            {
               return auth2;
            }
            if (!auth2.LicenseExpiryDate.HasValue)
            {
               return auth1;
            }

            if (auth1.LicenseExpiryDate > auth2.LicenseExpiryDate)
            {
               return auth1;
            }
            return auth2;
         }

         // Different states rank Licensed, then InGrace, then InTrial. Any other pair, such as
         // Unknown against Expired, returns auth1. Example: Expired against InTrial yields the
         // InTrial status.
         if (auth1.IsLicensed)
         {
            return auth1;
         }
         if (auth2.IsLicensed)
         {
            return auth2;
         }

         if (auth1.IsInGrace)
         {
            return auth1;
         }
         if (auth2.IsInGrace)
         {
            return auth2;
         }
         if (auth1.IsInTrial)
         {
            return auth1;
         }
         if (auth2.IsInTrial)
         {
            return auth2;
         }

         return auth1;
      }
   }
}
