namespace ApplicationCore.Authorization
{
   /// <summary>
   /// Chooses which of two non-licensed tracking files to use.
   /// </summary>
   public class GraceFileEvaluator : IGraceFileEvaluator
   {
      /// <summary>
      /// Either null yields the other; both null yield null.
      /// </summary>
      public NonLicensedTracking GetMostRecentFile(NonLicensedTracking file1, NonLicensedTracking file2)
      {
         if (file1 == null && file2 == null)
         {
            return null;
         }
         if (file1 == null)
         {
            return file2;
         }
         if (file2 == null)
         {
            return file1;
         }

         // A file without trial eligibility beats one with it; between files of the same kind the
         // later day wins, and ties return file2.
         if (!file1.TrialIsEligible && !file2.TrialIsEligible)
         {
            // neither file has trial bits
            // choose the file with the later license expiry day
            return file1.LicenseExpiryDay > file2.LicenseExpiryDay ? file1 : file2;
         }

         // ok at this point, we have at least one file that has trial bits to it....
         
         if (file1.TrialIsEligible && file2.TrialIsEligible)
         {
            // since trial bits are specified the choice of files is based on the more recent TrialReferenceDay attribute
            // choose the file that has the more recent reference day
            return file1.TrialReferenceDay > file2.TrialReferenceDay ? file1 : file2;
         }

         // in this case only one of these files has trial bits
         // so choose the other one
         return file1.TrialIsEligible ? file2 : file1;
      }
   }
}
