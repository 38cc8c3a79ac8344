/*
 * Keeps the trial and grace tracking record in two places, each behind its own repository: one
 * copy under the common application data folder and one under the per-user local folder. Loading
 * reads both copies independently, logging instead of throwing when one fails, and lets the grace
 * file evaluator pick the more recent. Saving writes the same record to both locations, encrypted
 * by default, and creates a hidden folder when one is needed. A failure at one location does not
 * prevent writing the other.
 */
namespace ApplicationCore.Authorization
{
    using Contracts;
    using Utilities.AppData;
    using System;
    using System.IO;

    public class NonLicensedParameterFileAccessor : INonLicensedParameterAccessor
    {
        /// <summary>
        /// Folder and file name parts of the tracking file path, joined as folder\file.dat under
        /// each data root.
        /// </summary>
        private static string m_dGuid = "EC55E32E-E858-4812-BEA5-D543F9D532A0";
        private static string m_fGuid = "9D0E9279-1CDA-432C-92BD-BE5FB65B5173";

        private readonly ILogger m_logger;
        private readonly IDirectory m_directory;
        private readonly IGraceFileEvaluator m_graceFileEvaluator;
        private readonly IEncryptedJsonRepository<NonLicensedTracking> m_perMachineRepository;
        private readonly IEncryptedJsonRepository<NonLicensedTracking> m_perUserRepository;
        private readonly string m_perMachineGracePeriodFile;
        private readonly string m_perUserGracePeriodFile;

        public NonLicensedParameterFileAccessor(ILogger logger, Func<string, IEncryptedJsonRepository<NonLicensedTracking>> repositoryFactory, IDirectory directory, IGraceFileEvaluator graceFileEvaluator)
        {
            m_logger = logger;
            m_directory = directory;
            m_graceFileEvaluator = graceFileEvaluator;

            var graceFilename = $"{m_dGuid}\\{m_fGuid}.dat";
            // The same relative path under two roots gives the two copies: CommonApplicationData
            // is shared by all users, and LocalApplicationData belongs to the current user.
            m_perMachineGracePeriodFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), graceFilename);
            m_perUserGracePeriodFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), graceFilename);

            // The factory receives the full file path, so each repository stays bound to one
            // location for the accessor's lifetime.
            m_perMachineRepository = repositoryFactory(m_perMachineGracePeriodFile);
            m_perUserRepository = repositoryFactory(m_perUserGracePeriodFile);
        }

        public NonLicensedTracking LoadNonLicensedParameters()
        {
            NonLicensedTracking perMachineTracking = null;
            NonLicensedTracking perUserTracking;

            try
            {
                perMachineTracking = m_perMachineRepository.LoadJson();
            }
            catch (Exception e)
            {
                m_logger.Warning("Unable to load application data [1]: {0}", e.Message);
            }

            perUserTracking = null;
            try
            {
                perUserTracking = m_perUserRepository.LoadJson();
            }
            catch (Exception e)
            {
                m_logger.Warning("Unable to load application data [2]: {0}", e.Message);
            }

            // A copy stays null when its load throws, so the evaluator may receive one or two
            // nulls.
            return m_graceFileEvaluator.GetMostRecentFile(perMachineTracking, perUserTracking);
        }

        public void SaveNonLicensedParameters(NonLicensedTracking period, ContentType contentType = ContentType.EncryptedContent)
        {
            try
            {
                WriteNonLicensedTrackingData(m_perMachineRepository, Path.GetDirectoryName(m_perMachineGracePeriodFile), period, contentType);
            }
            catch (Exception e)
            {
                m_logger.Error("Unable to save application data [1]: {0}", e.Message);
            }

            try
            {
                WriteNonLicensedTrackingData(m_perUserRepository, Path.GetDirectoryName(m_perUserGracePeriodFile), period, contentType);
            }
            catch (Exception e)
            {
                m_logger.Error("Unable to save application data [2]: {0}", e.Message);
            }
        }

        private void WriteNonLicensedTrackingData(IEncryptedJsonRepository<NonLicensedTracking> repository, string directoryName, NonLicensedTracking period, ContentType contentType)
        {
            // A new folder is created and marked hidden. An existing folder keeps its attributes.
            if (!string.IsNullOrWhiteSpace(directoryName) && !m_directory.Exists(directoryName))
            {
                var directoryInfo = Directory.CreateDirectory(directoryName);
                directoryInfo.Attributes = FileAttributes.Hidden | FileAttributes.Directory;
            }

            // Any content type other than these two cases writes nothing.
            switch (contentType)
            {
                case ContentType.EncryptedContent:
                    repository.SaveEncryptedJson(period);
                    break;

                case ContentType.PlainContent:
                    repository.SaveJson(period);
                    break;
            }
        }
    }
}
