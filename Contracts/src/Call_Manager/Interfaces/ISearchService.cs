namespace Contracts.Call_Manager.Interfaces
{
    /// <summary>
    /// Starts contact searches. OnSearchCleared takes the QueryId of the provider DoSearch gave.
    /// </summary>
    public interface ISearchService
    {
        ISearchResultsProvider DoSearch(ISearchQuery searchQuery);
        void OnSearchCleared(int queryId);
    }
}
