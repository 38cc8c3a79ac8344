using System;
using System.Collections.Generic;

namespace Contracts.Call_Manager.Interfaces
{
    /// <summary>
    /// Contacts found by one search. QueryId tells which search they belong to.
    /// </summary>
    public class SearchResultsArgs : EventArgs
    {
        public SearchResultsArgs(IEnumerable<IUIActionableContact> contacts, int queryId)
        {
            Contacts = contacts;
            QueryId = queryId;
        }

        public IEnumerable<IUIActionableContact> Contacts { get; }
        public int QueryId { get; }
    }
}
