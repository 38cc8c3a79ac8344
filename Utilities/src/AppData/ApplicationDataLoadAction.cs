/*
 * Batch action that loads the application data record through the accessor and copies the company
 * name, product key, hardware id and licence state into the shared IApplicationData instance. When
 * the loaded record has no install GUID it creates one and saves the whole record to both files,
 * so later loads reuse the same GUID.
 */
using System;
using Contracts;

namespace Utilities.AppData
{
    public class ApplicationDataLoadAction : IBatchAction, INamedAction

    {
        private readonly IApplicationDataAccessor m_applicationDataAccessor;
        private readonly IApplicationData m_applicationData;
               
        public ApplicationDataLoadAction( IApplicationDataAccessor applicationDataAccessor, IApplicationData applicationData)
        {
            m_applicationDataAccessor = applicationDataAccessor;
            m_applicationData = applicationData;
        }

        public void Execute()
        {
            ApplicationData accessorApplicationData = m_applicationDataAccessor.LoadApplicationData();
            m_applicationData.LicenseCompanyName = accessorApplicationData.LicenseCompanyName;
            m_applicationData.LicenseProductKey = accessorApplicationData.LicenseProductKey;
            m_applicationData.HardwareId = accessorApplicationData.HardwareId;
            m_applicationData.LicenseState = accessorApplicationData.LicenseState;
            
            // The new GUID is set on the loaded record before saving so the written files carry
            // it, and a hardware id filled during loading is saved with it.
            if(accessorApplicationData.InstallGuid == Guid.Empty)
            {
                accessorApplicationData.InstallGuid = Guid.NewGuid();
                m_applicationDataAccessor.SaveApplicationData(accessorApplicationData);
            }
            m_applicationData.InstallGuid = accessorApplicationData.InstallGuid;
            
        }

        public string ActionName
        {
            get { return "ApplicationDataLoadAction"; }
        }

        public BatchActionExecutionOrder BatchActionExecutionOrder
        {
            get { return BatchActionExecutionOrder.UserInterface; }
        }

        
    }
}
