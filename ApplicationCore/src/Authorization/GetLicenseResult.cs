/*
 * Result of a license fetch: a success flag plus an error message, both fixed at construction.
 */
namespace ApplicationCore.Authorization
{
   public class GetLicenseResult
   {
      public GetLicenseResult(bool isSuccessful, string errorMessage)
      {
         IsSuccessful = isSuccessful;
         ErrorMessage = errorMessage;
      }

      public bool IsSuccessful { get; }

      public string ErrorMessage { get; }
   }
}
