/*
 * Immutable holder of a caller's name, company and number plus a contact name, set once through
 * the constructor and exposed read-only through IEmailTemplateInfo.
 */
using Contracts.Call_Manager.Interfaces;

namespace Call.Manager
{
    internal class EmailTemplateInfo : IEmailTemplateInfo
    {
        public string ContactName { get; }
        public string CallerName { get; }
        public string CallerCompany { get; }
        public string CallerNumber { get; }

        /// <summary>
        /// contactName comes last here, unlike the property order, so positional callers must pass
        /// it fourth.
        /// </summary>
        public EmailTemplateInfo(
            string callerName, 
            string callerCompany, 
            string callerNumber, 
            string contactName)
        {
            CallerName = callerName;
            CallerCompany = callerCompany;
            CallerNumber = callerNumber;
            ContactName = contactName;
        }
    }
}
