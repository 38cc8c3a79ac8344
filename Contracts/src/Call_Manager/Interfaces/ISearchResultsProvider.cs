using System;

namespace Contracts.Call_Manager.Interfaces
{
    /// <summary>
    /// The id of one search and the stream of its results.
    /// </summary>
    public interface ISearchResultsProvider
    {
        int QueryId { get; }
        IObservable<SearchResultsArgs> Results { get; }
    }
}
