/*
 * Downloads a license file to a local path and reports success, with any error text returned
 * through the out parameter.
 */
namespace ApplicationCore.Authorization
{
    using System;
    using System.Threading;

    public interface ILicenseFileDownloader
    {
        bool DownloadLicenseFile(Uri url, string outputFilePath, CancellationToken token, out string errorMessage);
    }
}
