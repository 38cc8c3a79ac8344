/*
 * Downloads a license file to a local path and then checks that it licenses this machine.
 * DownloadLicenseFile enables the TLS versions and streams the response into the output file in 1
 * KB chunks. It rejects a server text error, then passes the saved file to the license evaluator's
 * path overload. ValidateRemoteCertificate is installed as the request's certificate callback and
 * records a rejection in a field, so later failures report a certificate error instead of a
 * generic download error. Cancellation is polled at several points and returns false without an
 * error message.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using Contracts;
using Contracts.EventBroker;
using FeatureToggle.Toggles;
using FeatureToggles;
using Localisation.Globalisation;

namespace ApplicationCore.Authorization
{
   internal class LicenseFileDownloader : ILicenseFileDownloader
   {
      private IResourceLookup m_resourceLookup;
      private ILicenseEvaluatorPredicate m_licenseEvaluatorPredicate;
      private ILogger m_logger;
      /// <summary>
      /// Set by the certificate callback when it rejects a certificate. It is read only to choose
      /// which localized error text to report.
      /// </summary>
      private bool m_sslError;

      public LicenseFileDownloader(IResourceLookup resourceLookup, ILicenseEvaluatorPredicate licenseEvaluatorPredicate, ILogger logger)
      {
         m_resourceLookup = resourceLookup;
         m_licenseEvaluatorPredicate = licenseEvaluatorPredicate;
         m_logger = logger;
      }

      public bool DownloadLicenseFile(Uri url, string outputFilePath, CancellationToken token, out string errorMessage)
      {
         errorMessage = null;

         // ServicePointManager settings are process-wide. These flags are only added to the
         // protocols already enabled, and they apply to every request in the process.
         if (!ServicePointManager.SecurityProtocol.HasFlag(SecurityProtocolType.Tls))
         {
            ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls;
         }
         if (!ServicePointManager.SecurityProtocol.HasFlag(SecurityProtocolType.Tls11))
         {
            ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls11;
         }
         if (!ServicePointManager.SecurityProtocol.HasFlag(SecurityProtocolType.Tls12))
         {
            ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12;
         }

         if (token.IsCancellationRequested)
         {
            return false;
         }

         try
         {
            // File.Create replaces any existing file at this path, so a failed or cancelled
            // download leaves a partial or empty file behind.
            using (var outputFile = File.Create(outputFilePath, 1024))
            {
               var webRequest = WebRequest.Create(url);
               var httpWebRequest = webRequest as HttpWebRequest;
               if (httpWebRequest != null)
               {
                  // Only HTTP requests get the certificate callback; other request types skip it.
                  httpWebRequest.ServerCertificateValidationCallback = ValidateRemoteCertificate;
               }

               using (var webResponse = webRequest.GetResponse())
               {
                  using (var webStream = webResponse.GetResponseStream())
                  {
                     if (webStream != null)
                     {
                        var buffer = new byte[1024];
                        int read;
                        do
                        {
                           // A Read of 0 marks the end of the stream. Writing those 0 bytes is
                           // harmless, and the loop then exits. A cancellation seen after a chunk
                           // returns with the partial file still on disk.
                           read = webStream.Read(buffer, 0, 1024);
                           outputFile.Write(buffer, 0, read);
                           if (token.IsCancellationRequested)
                           {
                              return false;
                           }
                        } while (read > 0);
                     }
                     else
                     {
                        // A response without a stream gets the certificate or the download
                        // message, depending on whether the callback rejected a certificate.
                        errorMessage = m_resourceLookup.Lookup(m_sslError ? "LicenseCertificateError" : "LicenseDownloadError");
                        return false;
                     }
                  }
               }
            }
         }
         catch (Exception e)
         {
            // A rejected certificate surfaces here as an exception from GetResponse, which is why
            // the callback's flag picks the message.
            errorMessage = m_resourceLookup.Lookup(m_sslError ? "LicenseCertificateError" : "LicenseDownloadError");
            m_logger.Error(e.Message);
            return false;
         }

         if (token.IsCancellationRequested)
         {
            return false;
         }

         try
         {
            var fileLength = new FileInfo(outputFilePath).Length;
            // Files of more than 20 and fewer than 5000 bytes are checked for a server text error.
            // For content "error: bad key", the six-character prefix is dropped and the rest
            // trimmed, giving "bad key".
            if (fileLength > 20 && fileLength < 5000)
            {
               // look for Brisalix Licensing error message
               var errMessage = File.ReadAllText(outputFilePath);
               if (errMessage.StartsWith("error:", StringComparison.OrdinalIgnoreCase))
               {
                  errorMessage = errMessage.Substring(6).Trim();
                  return false;
               }
            }
            // The downloaded file is judged like an installed one, and anything but Licensed
            // fails. An expired license with a date gets the localized expiry message, while other
            // states return false with errorMessage still null.
            var authStatus = m_licenseEvaluatorPredicate.IsAuthorized(outputFilePath);
            if (!authStatus.IsLicensed)
            {
               if (authStatus.State == AuthorizationState.Expired)
               {
                  if (authStatus.LicenseExpiryDate.HasValue)
                  {
                     errorMessage = m_resourceLookup.Lookup("LicenseExpiryMessage", authStatus.LicenseExpiryDate.Value);
                     return false;
                  }
               }
               m_logger.Trace($"The downloaded license file located in '{outputFilePath}' is in state '{authStatus.State}'.");
               return false;
            }
         }
         catch (Exception e)
         {
            // Reading or evaluating the saved file failed, so the generic download message is
            // reported.
            errorMessage = m_resourceLookup.Lookup("LicenseDownloadError");
            m_logger.Error($"Exception when reading the license file {outputFilePath}: {e.Message}");
            return false;
         }

         return true;
      }

      /// <summary>
      /// Certificate callback for the license request. It accepts certificates without policy
      /// errors; otherwise it logs the details and rejects the certificate unless the feature
      /// toggle is on.
      /// </summary>
      private bool ValidateRemoteCertificate(object sender, X509Certificate cert, X509Chain chain, SslPolicyErrors policyErrors)
      {
         if (policyErrors == SslPolicyErrors.None)
         {
            return true;
         }

         var ft = new RunningOnPrivatiaDomains();
         // With the toggle enabled, an invalid certificate is logged and accepted, and m_sslError
         // stays unchanged.
         if (ft.FeatureEnabled)
         {
            m_logger.Error($"Server certificate is invalid:{policyErrors}");
            m_logger.Error("Ignoring invalid certificate");
            return true;
         }

         m_logger.Error($"Server certificate is invalid:{policyErrors}");
         m_logger.Error("");

         m_logger.Error("Certificate:");
         m_logger.Error("============");
         m_logger.Error(cert.ToString());

         // For chain problems, only the first line of each element's status text is logged, so
         // multi-line texts take one log entry each.
         if (policyErrors.HasFlag(SslPolicyErrors.RemoteCertificateChainErrors))
         {
            m_logger.Error("");
            m_logger.Error("Chain Errors:");
            m_logger.Error("=============");
            var iterator = chain.ChainElements.GetEnumerator();
            while (iterator.MoveNext())
            {
               foreach (var error in iterator.Current.ChainElementStatus)
               {
                  m_logger.Error(error.StatusInformation.Split('\r', '\n')[0]);
               }
            }
         }
         m_logger.Error("");

         // Recording the rejection lets DownloadLicenseFile report a certificate error once the
         // request fails.
         m_sslError = true;
         return false;
      }
   }
}
