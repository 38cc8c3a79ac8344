/*
 * Builds the ordered list of search providers for a signed-in Lync client and reports which fields
 * to search. LoadSearchProviders first checks up to three synced sources against the client's
 * network location through IsSynced, then appends five providers without any check.
 * LoadSearchFields returns a fixed value and keeps no state.
 */
using System.Collections.Generic;
using Microsoft.Lync.Model;
using SkypeClient.Connector.Common.Interface;

namespace SkypeClient.Connector.Common
{
    /// <summary>
    /// The skype common.
    /// </summary>
    internal class SkypeCommon : ISkypeCommon
    {
        /// <summary>
        /// Each call builds and returns a new list, so a caller that changes it does not affect
        /// later results.
        /// </summary>
        public IEnumerable<SearchProviders> LoadSearchProviders(LyncClient skypeClient)
        {
            var searchProviders = new List<SearchProviders>();

            // A null skypeClient throws here before any provider is added; the contact manager and
            // sign-in configuration are read afresh on every call.
            var contactManager = skypeClient.ContactManager;
            // Inside the network sources synced for internal use are kept, outside those synced for
            // external use; sources synced for both are kept either way, any other status is left out.
            if (skypeClient.SignInConfiguration.SignedInFromIntranet)
            {
                if (IsSynced(contactManager.GetSearchProviderStatus(SearchProviders.GlobalAddressList),
                    SearchProviderStatusType.SyncSucceededForInternalOnly))
                {
                    searchProviders.Add(SearchProviders.GlobalAddressList);
                }

                if (IsSynced(contactManager.GetSearchProviderStatus(SearchProviders.Custom),
                    SearchProviderStatusType.SyncSucceededForInternalOnly))
                {
                    searchProviders.Add(SearchProviders.Custom);
                }

                if (IsSynced(contactManager.GetSearchProviderStatus(SearchProviders.ExchangeService),
                    SearchProviderStatusType.SyncSucceededForInternalOnly))
                {
                    searchProviders.Add(SearchProviders.ExchangeService);
                }
            }
            else
            {
                if (IsSynced(contactManager.GetSearchProviderStatus(SearchProviders.GlobalAddressList),
                    SearchProviderStatusType.SyncSucceededForExternalOnly))
                {
                    searchProviders.Add(SearchProviders.GlobalAddressList);
                }

                if (IsSynced(contactManager.GetSearchProviderStatus(SearchProviders.Custom),
                    SearchProviderStatusType.SyncSucceededForExternalOnly))
                {
                    searchProviders.Add(SearchProviders.Custom);
                }

                if (IsSynced(contactManager.GetSearchProviderStatus(SearchProviders.ExchangeService),
                    SearchProviderStatusType.SyncSucceededForExternalOnly))
                {
                    searchProviders.Add(SearchProviders.ExchangeService);
                }
            }

            // These five are added after the checked sources on every call, so the result holds
            // between five and eight entries, with any checked sources first in the order
            // GlobalAddressList, Custom, ExchangeService.
            searchProviders.Add(SearchProviders.Default);
            searchProviders.Add(SearchProviders.SkypeDirectory);
            searchProviders.Add(SearchProviders.Expert);
            searchProviders.Add(SearchProviders.WindowsSearch);
            searchProviders.Add(SearchProviders.OtherContacts);

            return searchProviders;
        }

        public SearchFields LoadSearchFields()
        {
            // Every search uses all fields, whatever providers were chosen.
            return SearchFields.AllFields;
        }

        /// <summary>
        /// Example: outside the network with scoped set to SyncSucceededForExternalOnly, a status
        /// of SyncSucceeded or SyncSucceededForExternalOnly gives true, while
        /// SyncSucceededForInternalOnly gives false.
        /// </summary>
        private static bool IsSynced(SearchProviderStatusType status, SearchProviderStatusType scoped)
        {
            return status == scoped || status == SearchProviderStatusType.SyncSucceeded;
        }
    }
}
