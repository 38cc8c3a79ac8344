/*
 * Fetches a license file from a license server and copies it to the per-machine and per-user
 * license locations. The public GetLicenseAsync fills in a missing hardware id, chooses the server
 * URL and version, and then hands off to the private overload. That overload builds the query
 * string and downloads into a temporary file on a worker thread, racing the download against a
 * 20-second delay. The file is copied only when the download finishes first and reports success,
 * and the temporary file is deleted in every case. The worker writes its result and error text
 * into instance fields, which the caller reads after the race.
 */
namespace ApplicationCore.Authorization
{
    using Contracts;
    using Localisation.Globalisation;
    using System;
    using System.IO;
    using System.Text;
    using System.Threading;
    using System.Threading.Tasks;
    using Brisalix.Licensing;

    public class LicenseRetrievalService : ILicenseRetrievalService
    {
        /// <summary>
        /// Set by the download worker and read after the race to decide whether the request
        /// succeeded.
        /// </summary>
        private bool m_downloadSuccess;
        /// <summary>
        /// Holds the downloader's error text. It is replaced with a localized message when the
        /// request timed out or the downloader supplied no text.
        /// </summary>
        private string m_errorMessage;

        private readonly IResourceLookup m_resourceLookup;
        private readonly ILicenseFileDownloader m_licenseFileDownloader;
        private readonly ILogger m_logger;
        private readonly IRunTimeAccessor m_runTimeAccessor;
        private readonly IFile m_file;
        private readonly IDirectory m_directory;
        private readonly ITpConfiguration m_tpConfiguration;
        /// <summary>
        /// Upper bound on the download, in milliseconds (20 s). If the delay finishes first, the
        /// request counts as failed.
        /// </summary>
        private const int m_downloadTimeoutMsec = 20000;

        public LicenseRetrievalService(
            IResourceLookup resourceLookup, 
            ILicenseFileDownloader licenseFileDownloader, 
            ILogger logger, 
            IRunTimeAccessor runTimeAccessor, 
            IFile file,
            IDirectory directory,
            ITpConfiguration tpConfiguration)
        {
            m_resourceLookup = resourceLookup;
            m_licenseFileDownloader = licenseFileDownloader;
            m_logger = logger;
            m_runTimeAccessor = runTimeAccessor;
            m_file = file;
            m_directory = directory;
            m_tpConfiguration = tpConfiguration;
        }

        public async Task<GetLicenseResult> GetLicenseAsync(string productKey, string hardwareId, string companyName)
        {
            // A null or empty hardware id is recomputed through the interop call into a buffer of
            // capacity 23. If that call returns false, the id stays empty and is still sent in the
            // query.
            if (string.IsNullOrEmpty(hardwareId))
            {
                StringBuilder builder = new StringBuilder(23);
                hardwareId = BrisalixInterop.GetHwId(builder, builder.Capacity) ? builder.ToString() : string.Empty;
                m_logger.Trace($"GetLicenseAsync: Getting hardware id again... <{hardwareId}>.");
            }

            // Get the license server from config, or from a fixed value when running on an internal domain
            string server;
            // The internal-domain flag replaces the configured server with a fixed endpoint.
            if (m_tpConfiguration.RunningOnPrivatiaDomains) 
            {
                server = "https://license-dev.example/ConsoleInskin/getlicense.aspx";
                m_logger.Warning($"Running on an internal domain, overiding licensing url with '{server}'");
            }
            else 
            {
                server = m_tpConfiguration.LicenseServer;
            }
            // A missing server or version is only logged, and the request still goes ahead with
            // the empty value.
            if (string.IsNullOrWhiteSpace(server))
            {
                m_logger.Error("'LicenseServer' entry missing from app.config file.");
            }

            // Get license version from config
            var version = m_tpConfiguration.LicenseVersion;
            if (string.IsNullOrWhiteSpace(version))
            {
                m_logger.Error("'LicenseVersion' entry missing from app.config file.");
            }

            // The downloaded license goes to both the per-machine and the per-user path that the
            // runtime accessor supplies.
            return await GetLicenseAsync(server, productKey, version, hardwareId, companyName, m_runTimeAccessor.PerMachineLicenseFile, m_runTimeAccessor.PerUserLicenseFile);
        }

        private async Task<GetLicenseResult> GetLicenseAsync(string server, string productKey, string version, string hardwareId, string companyName, string perMachineLicenseFilePath, string perUserLicenseFilePath)
        {
            // Only the product key is trimmed; the other values go into the query as given, and
            // textB and textC are constants. For example, server S and key " K1 " give
            // S?serial=K1&hwid=... .
            var url = server;
            url += $"?serial={productKey.Trim()}";
            url += $"&hwid={hardwareId}";
            url += $"&v={version}";
            url += $"&textA={companyName}";
            url += "&textB=b";
            url += "&textC=c";

            // GetTempFileName creates an empty file on disk, so the finally block has a file to
            // remove even when the download never writes to it.
            var tempFilePath = Path.GetTempFileName();

            m_logger.Trace($"GetLicenseAsync: Server <{server}>, Product Key <{productKey}>, Version <{version}>, Hardware Id <{hardwareId}>, Company <{companyName}>, MachineLicenseFilePath <{perMachineLicenseFilePath}>, UserLicenseFilePath <{perUserLicenseFilePath}>.");

            var cancellationTokenSource = new CancellationTokenSource();
            var cancellationToken = cancellationTokenSource.Token;

            var stopwatch = new System.Diagnostics.Stopwatch();
            stopwatch.Start();

            // The long running call.
            m_logger.Trace($"Retrieve license file using query <{url}>.");
            // The worker stores its result in fields instead of returning it. If the delay wins,
            // the worker may still be running and can write these fields later.
            var downloadTask = Task.Run(() =>
                {
                    m_downloadSuccess = m_licenseFileDownloader.DownloadLicenseFile(new Uri(url), tempFilePath, cancellationToken, out m_errorMessage);
                }, cancellationToken);

            // The timeout.
            var timeoutTask = Task.Delay(m_downloadTimeoutMsec, cancellationToken);

            // Now wait for either of the above to complete
            var finishedTask = await Task.WhenAny(downloadTask, timeoutTask)
                .ConfigureAwait(false);

            stopwatch.Stop();

            // Always cancel so the other task can stop if it's still going
            cancellationTokenSource.Cancel();

            try
            {
                // Success needs two things: the download must win the race, and the downloader
                // must return true. A fast download that returns false goes to the else branch and
                // keeps its own error text.
                if (finishedTask == downloadTask && m_downloadSuccess)
                {
                    m_logger.Trace($"License query completed successfully in {stopwatch.ElapsedMilliseconds}ms");

                    // The same temp file is copied to both destinations. A failure at one
                    // destination is logged inside WriteLicenseFile and does not stop the other
                    // copy.
                    if (m_file.Exists(tempFilePath))
                    {
                        WriteLicenseFile(perMachineLicenseFilePath, tempFilePath);
                        WriteLicenseFile(perUserLicenseFilePath, tempFilePath);
                    }
                }
                else
                {
                    if (finishedTask == timeoutTask)
                    {
                        // Timed out
                        m_logger.Warning($"License request has timed out after {m_downloadTimeoutMsec}ms.");
                    }

                    m_logger.Trace($"License query failed, but didn't time out, and took {stopwatch.ElapsedMilliseconds}ms");

                    // The downloader's message is kept only when the download finished first and
                    // supplied some text. A timeout or an empty message is replaced with the
                    // localized LicenseDownloadError resource.
                    if (finishedTask != downloadTask || string.IsNullOrWhiteSpace(m_errorMessage))
                    {
                        m_errorMessage = m_resourceLookup.Lookup("LicenseDownloadError");
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                // Runs on every outcome. A failed delete is logged and never rethrown, because the
                // result is already decided.
                if (m_file.Exists(tempFilePath))
                {
                    try
                    {
                        m_file.Delete(tempFilePath);
                    }
                    catch (Exception e)
                    {
                        m_logger.Error(e, "Unable to delete the temporary license file '{0}'.", tempFilePath);
                    }
                }

                cancellationTokenSource.Dispose();
            }

            // Success is recomputed from the same two conditions as the copy branch, so the
            // returned flag matches whether the license was copied.
            return new GetLicenseResult((finishedTask == downloadTask) && m_downloadSuccess, m_errorMessage);
        }

        /// <summary>
        /// Creates the destination folder when it is missing and overwrites any existing license.
        /// Every exception is logged and swallowed, so the caller carries on with the next
        /// destination.
        /// </summary>
        private void WriteLicenseFile(string destinationLicenseFilePath, string sourceLicenseFilePath)
        {
            m_logger.Trace("Copying License file from '{0}' to '{1}'", sourceLicenseFilePath, destinationLicenseFilePath);
            try
            {
                var directoryName = Path.GetDirectoryName(destinationLicenseFilePath);
                // A bare file name has no directory part, so folder creation is skipped and the
                // copy lands relative to the current directory.
                if (!string.IsNullOrWhiteSpace(directoryName) && !m_directory.Exists(directoryName))
                {
                    m_logger.Trace("Creating directory at '{0}'", destinationLicenseFilePath);
                    m_directory.CreateDirectory(directoryName);
                }

                m_file.Copy(sourceLicenseFilePath, destinationLicenseFilePath, overwrite: true);

                m_logger.Trace("Completed copying License file from '{0}' to '{1}'", sourceLicenseFilePath, destinationLicenseFilePath);
            }
            catch (Exception e)
            {
                m_logger.Error(e, "Unable to write license file to location '{0}'.", destinationLicenseFilePath);
            }
        }
    }
}
