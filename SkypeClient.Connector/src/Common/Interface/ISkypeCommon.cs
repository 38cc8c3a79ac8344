/*
 * Declares the contract for picking which contact search providers and fields a search uses.
 */
using System.Collections.Generic;
using Microsoft.Lync.Model;

namespace SkypeClient.Connector.Common.Interface
{
    public interface ISkypeCommon
    {
        IEnumerable<SearchProviders> LoadSearchProviders(LyncClient skypeClient);
        SearchFields LoadSearchFields();
    }
}
