/*
 * Carries the text of one contact search, which can be replaced after construction, and a fixed
 * cap of 40 results.
 */
using Contracts.Call_Manager.Interfaces;

namespace ViewModels.MainWindow.ActiveRegion.ContactRegion
{
  public class SearchQuery : ISearchQuery
  {
    private string m_searchText;

    public SearchQuery(string searchText)
    {
      m_searchText = searchText;
    }

    public string QueryText
    {
      get { return m_searchText; }
      set { m_searchText = value; }
    }

    public uint MaxResults
    {
      get { return 40; }
    }
  }
}
