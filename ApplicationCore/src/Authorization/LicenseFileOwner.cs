/*
 * Wraps an opened license file handle so that a using block closes it. A zero handle means the
 * file did not open as a license, and Dispose then does nothing.
 */
using System;
using Brisalix.Licensing;

namespace ApplicationCore.Authorization
{
   public class LicenseFileOwner : IDisposable
   {
      public LicenseFileOwner(string licenseFilePath)
      {
         Handle = BrisalixInterop.OpenLicenseFile(licenseFilePath);
      }

      public IntPtr Handle { get; }

      public bool HasLicense => Handle != IntPtr.Zero;

      public void Dispose()
      {
         if (HasLicense)
         {
            BrisalixInterop.CloseLicenseFile(Handle);
         }
      }
   }
}
