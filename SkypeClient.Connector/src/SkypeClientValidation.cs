using System.Diagnostics;
using Contracts.Skype_Connector.Enums;
using Contracts.Skype_Connector.Interfaces;

namespace SkypeClient.Connector
{
    internal class SkypeClientValidation : ISkypeClientValidation
    {
        private readonly string m_lync2010ProcessName = "communicator";
        private readonly string m_lync2013AndSkypeProcessName = "lync";

        public SkypeClientValidationResult VersionCheck()
        {
            // The legacy process is checked first, so if both are running the result is
            // VersionIncompatible. Unknown means neither process name was found.
            if(Process.GetProcessesByName(m_lync2010ProcessName).Length != 0) return SkypeClientValidationResult.VersionIncompatible;
            if(Process.GetProcessesByName(m_lync2013AndSkypeProcessName).Length != 0) return SkypeClientValidationResult.VersionCompatible;
            return SkypeClientValidationResult.Unknown;
        }
    }
}
