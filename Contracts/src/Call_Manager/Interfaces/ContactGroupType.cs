namespace Contracts.Call_Manager.Interfaces
{
    /// <summary>
    /// Kinds of contact group. RecentTransfer is the group of recent transfer destinations built
    /// for a queued call.
    /// </summary>
    public enum ContactGroupType
    {
        Unknown,
        Favorites,
        CustomGroup,
        Unfiled,
        SearchResults,
        RecentTransfer
    }
}
