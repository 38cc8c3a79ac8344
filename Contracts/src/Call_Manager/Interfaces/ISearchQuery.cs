namespace Contracts.Call_Manager.Interfaces
{
    /// <summary>
    /// The text to search for and the most results wanted.
    /// </summary>
    public interface ISearchQuery
    {
        string QueryText { get; set; }
        uint MaxResults { get; }
    }
}
