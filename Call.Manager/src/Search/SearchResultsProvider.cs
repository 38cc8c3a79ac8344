/*
 * Immutable pairing of an integer query id with the observable stream that delivers that query's
 * search results.
 */
using System;
using Contracts.Call_Manager.Interfaces;

namespace Call.Manager.Search
{
    internal class SearchResultsProvider : ISearchResultsProvider
    {
        public int QueryId { get; }

        public IObservable<SearchResultsArgs> Results { get; }

        public SearchResultsProvider(int queryId, IObservable<SearchResultsArgs> results)
        {
            QueryId = queryId;
            Results = results;
        }
    }
}
