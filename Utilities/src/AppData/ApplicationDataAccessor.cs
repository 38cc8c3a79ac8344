/*
 * Reads and writes the application data record kept in two JSON files, one per machine and one per
 * user, whose paths come from the run-time accessor and are turned into repositories by the
 * injected factory in the constructor. LoadApplicationData reads both and keeps whichever has the
 * later licence expiry, then fills a missing hardware id from the native interop call.
 * SaveApplicationData writes the same record to both files, each write handed to the task
 * sequencer. A failure on either file is logged as a warning and does not stop the other.
 */
using System;
using System.Text;
using Contracts;
using Brisalix.Licensing;

namespace Utilities.AppData
{
    /// <summary>
    /// Selects how SaveApplicationDataImpl writes the record: EncryptedContent calls
    /// SaveEncryptedJson, PlainContent calls SaveJson.
    /// </summary>
    public enum ContentType
    {
        EncryptedContent = 0,
        PlainContent = 1
    }

    public class ApplicationDataAccessor : IApplicationDataAccessor
    {
        private readonly ILogger m_logger;

        private readonly IRunTimeAccessor m_runTimeAccessor;
        private readonly ITaskSequencer m_taskSequencer;
        private readonly IEncryptedJsonRepository<ApplicationData> m_perMachineRepository;
        private IEncryptedJsonRepository<ApplicationData> m_perUserRepository; // Info specific to this user

        public ApplicationDataAccessor(ILogger logger, Func<string,IEncryptedJsonRepository<ApplicationData>> repositoryFactory,
            IRunTimeAccessor runTimeAccessor, ITaskSequencer taskSequencer)
        {
            m_logger = logger;
            m_runTimeAccessor = runTimeAccessor;
            m_taskSequencer = taskSequencer;
            // Both repositories are built once here from the paths current at construction.
            m_perMachineRepository = repositoryFactory(m_runTimeAccessor.PerMachineApplicationDataFile);
            m_perUserRepository = repositoryFactory(m_runTimeAccessor.PerUserApplicationDataFile);
        }

        public ApplicationData LoadApplicationData()
        {
            // Start from a blank record whose LicenseExpiryDate is DateTime.MinValue, so any file
            // with a set expiry beats it; if neither file loads, or both have no expiry, this
            // blank record is returned.
            var applicationData = new ApplicationData();

            try
            {
                // A null result, like any exception from LoadJson, ends up in the catch below and
                // only logs a warning.
                ApplicationData perMachineApplicationData = m_perMachineRepository.LoadJson(true);
                
                if (perMachineApplicationData.LicenseExpiryDate > applicationData.LicenseExpiryDate)
                {
                    applicationData = perMachineApplicationData;
                }
            }
            catch
            {
                m_logger.Warning(string.Format("Unable to load application data from file '{0}'",  m_runTimeAccessor.PerMachineApplicationDataFile));
            }

            try
            {
                ApplicationData perUserApplicationData = m_perUserRepository.LoadJson(true);

                // Strictly later wins: on an equal expiry the per-machine record is kept, while a
                // per-user record expiring even one day later replaces it. The whole record is
                // taken, not merged field by field.
                if (perUserApplicationData.LicenseExpiryDate > applicationData.LicenseExpiryDate)
                {
                    applicationData = perUserApplicationData;
                }
            }
            catch
            {
                m_logger.Warning(string.Format("Unable to load application data from file '{0}'",  m_runTimeAccessor.PerUserApplicationDataFile));
            }

            // The hardware id is filled only in memory here; it reaches disk only when a caller
            // saves the returned record.
            if (string.IsNullOrEmpty(applicationData.HardwareId))
            {
                applicationData.HardwareId = GetHardwareId();
            }
            
            m_logger.Trace(string.Format(
                "LoadApplicationData: Product Key <{0}>, Hardware Id<{1}>, Company <{2}>, State <{3}>, Install Guid <{4}>, Expiry Date <{5}>, IsTimedLicensed <{6}>.",
                string.IsNullOrEmpty(applicationData.LicenseProductKey) ? string.Empty : "****",
                applicationData.HardwareId,
                applicationData.LicenseCompanyName,
                applicationData.LicenseState,
                applicationData.InstallGuid,
                applicationData.LicenseExpiryDate,
                applicationData.IsTimedLicensed));

            return applicationData;
        }

        /// <summary>
        /// The two try blocks are independent, so the per-user file is still attempted when the
        /// per-machine one fails; each failure is only logged and nothing is thrown to the caller.
        /// </summary>
        public void SaveApplicationData(ApplicationData applicationData, ContentType contentType = ContentType.EncryptedContent)
        {
            {
                try
                {
                    m_logger.Trace("About to save application data file to '{0}'", m_runTimeAccessor.PerMachineApplicationDataFile);
                    SaveApplicationDataImpl(applicationData, contentType, m_perMachineRepository);
                    m_logger.Trace("Completed saving application data file to '{0}'", m_runTimeAccessor.PerMachineApplicationDataFile);
                }
                catch
                {
                    m_logger.Warning("Unable to save application data to file {0}", m_runTimeAccessor.PerMachineApplicationDataFile);
                }
            }

            {
                try
                {
                    m_logger.Trace("About to save application data file to '{0}'", m_runTimeAccessor.PerUserApplicationDataFile);
                    SaveApplicationDataImpl(applicationData, contentType, m_perUserRepository);
                    m_logger.Trace("Completed saving application data file to '{0}'", m_runTimeAccessor.PerUserApplicationDataFile);
                }
                catch
                {
                    m_logger.Warning("Unable to save application data to file {0}", m_runTimeAccessor.PerUserApplicationDataFile);
                }
            }
        }

        private void SaveApplicationDataImpl(ApplicationData applicationData, ContentType contentType, IEncryptedJsonRepository<ApplicationData> jsonRepository)
        {
            // Dump what has been saved
            m_logger.Trace(string.Format("SaveApplicationDataImpl: {0}", applicationData));
            
            if(contentType == ContentType.EncryptedContent)
            {
                // The write runs inside the lambda handed to the task sequencer rather than here,
                // and the return skips the plain-text branch.
                m_taskSequencer.Schedule(0, () => jsonRepository.SaveEncryptedJson(applicationData, true));
                return;
            }

            // Any other ContentType value schedules nothing.
            if(contentType == ContentType.PlainContent)
            {
                m_taskSequencer.Schedule(0, () => jsonRepository.SaveJson(applicationData, true));                
            }
        }

        private string GetHardwareId()
        {
            try
            {
                // The builder's capacity is passed as the buffer size for the native call to fill.
                StringBuilder hardwareId = new StringBuilder(23);
                // A false return and an exception both give an empty string, so
                // LoadApplicationData can return a record with no hardware id.
                return BrisalixInterop.GetHwId(hardwareId, hardwareId.Capacity) ? hardwareId.ToString() : string.Empty;
            }
            catch (Exception ex)
            {
                m_logger.Error("Unable to get the hardware id: {0}", ex.Message);
            }

            return string.Empty;
        }

    }
}
