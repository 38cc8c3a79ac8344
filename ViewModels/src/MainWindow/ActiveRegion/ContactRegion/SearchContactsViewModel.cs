/*
 * Runs contact searches from the bound search text and shows results of only the latest query.
 * Each change of SearchText, or the perform-search command, clears the results, sets the current
 * query id to 0 and, for non-blank text, disposes the previous result subscription and starts a
 * search whose query id becomes current. Result batches are merged by contact id, and a batch
 * whose query id no longer matches stops before adding anything new. Clear-UI and clear-search
 * events both reset the text, results and query id.
 */
using System;
using System.Linq;
using System.Reactive.Linq;
using System.Windows.Input;
using Contracts;
using Contracts.Call_Manager.Interfaces;
using Contracts.EventBroker;
using Contracts.EventBroker.Enum;
using Contracts.ViewModel.ActiveRegion;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using Utilities;
using Utilities.Windows;
using ContactViewModelFactory = ViewModels.MainWindow.Contact.ContactViewModel.ContactViewModelFactory;
using EventArgs = System.EventArgs;

namespace ViewModels.MainWindow.ActiveRegion.ContactRegion
{
  public class SearchContactsViewModel : Observable, IContactSearchResultsViewModel
  {
    #region Fields

    private readonly ContactViewModelFactory m_contactViewModelFactory;
    private readonly ILogger m_logger;
    private readonly ISearchService m_searchService;

    /// <summary>
    /// Id of the query whose results may still be shown, with 0 meaning none; volatile so
    /// OnSearchResults reads the latest value written by OnSearchRequest.
    /// </summary>
    private volatile int m_currentQueryId;

    private bool m_noResultsFound;
    private IDisposable m_searchSubscription;
    private string m_lastSearchText;
    private IContactViewModel m_selectedSearchResult;

    #endregion

    #region Constructor

    public SearchContactsViewModel(ISearchService searchService,
                                   ContactViewModelFactory contactViewModelFactory,
                                   IApplicationEventBroker applicationEventBroker,
                                   IActiveRegionEventBroker activeRegionEvents,
                                   ILogger logger,
                                   IContactEventBroker contactEventBroker)
    {
      m_searchService = searchService;
      m_contactViewModelFactory = contactViewModelFactory;
      m_logger = logger;

      SearchText = new ReactiveProperty<string>();
      SearchResults = new ObservableBag<IContactViewModel>();

      SearchText.Subscribe(OnSearchRequest);
      ClearSearchCommand = new DelegateCommand(ClearSearchQuery, "Clear the search", "Clear the search");
      PerformSearchCommand = new DelegateCommand(PerformSearch, "Perform a search", "Perform a search");
      WriteLogCommentCommand = new DelegateCommand(WriteLogComment, "Write a comment to the log", "Write a comment to the log");

      applicationEventBroker.ClearUI.ObserveOnUIDispatcher().Subscribe(x => OnClearUI());
      activeRegionEvents.ActiveRegionActiveCallChanged.Select(x => x.RelatedContent).ObserveOnUIDispatcher().Subscribe(ClearSelectedItem);
      contactEventBroker.ClearSearch.ObserveOnUIDispatcher().Subscribe(x => OnClearSearch());
    }

    #endregion

    #region Methods

    private void ClearSelectedItem(RelatedContent relatedContent)
    {
      //For Recording Mode != ACTIVE CALL
      if (relatedContent != RelatedContent.ActiveCall)
      {
        SelectedSearchResult = null;
      }
    }

    private void OnClearUI()
    {
      ClearSearchQuery();
      // When this changes the text, OnSearchRequest runs through the SearchText subscription and
      // passes the still-current query id to OnSearchCleared; only afterwards is the id forced to
      // 0 here.
      SearchText.Value = string.Empty;

      SearchResults.Clear();
      m_currentQueryId = 0;
    }

    private void WriteLogComment()
    {
      m_logger.TraceStructured("User comment: {SearchValue}", SearchText?.Value);
    }

    private void PerformSearch()
    {
      OnSearchRequest(SearchText.Value);
    }

    #endregion

    #region  Properties

    public ICommand WriteLogCommentCommand { get; }

    public ICommand ClearSearchCommand { get; }

    public ICommand PerformSearchCommand { get; }

    public bool NoResultsFound
    {
      get { return m_noResultsFound; }
      private set { SetAndRaiseIfChanged(ref m_noResultsFound, value); }
    }

    public ObservableBag<IContactViewModel> SearchResults { get; set; }

    public ReactiveProperty<string> SearchText { get; set; }

    public IContactViewModel SelectedSearchResult
    {
      get { return m_selectedSearchResult; }
      set
      {
        // CanExecute is checked with null, while Execute receives the result's Id; clearing the
        // selection runs nothing.
        if (SetAndRaiseIfChanged(ref m_selectedSearchResult, value))
        {
          var selectionCommand = m_selectedSearchResult?.SelectionCommand;
          if (selectionCommand?.CanExecute(null) == true)
          {
            selectionCommand.Execute(m_selectedSearchResult?.Id);
          }
        }
      }
    }

    #endregion

    #region Methods

    private void ClearSearchQuery()
    {
      // Calling this with no active search does nothing.
      if (m_searchSubscription != null)
      {
        m_searchSubscription.DisposeIfDisposable();
        m_searchSubscription = null;
      }
    }

    private void OnSearchRequest(string searchText)
    {
      m_lastSearchText = searchText;
      NoResultsFound = false;
      // Captured before the reset so a blank request can still tell the search service which query
      // it cleared.
      var currentQueryId = m_currentQueryId;
      // The same lock guards merging in OnSearchResults, so once this clears the list and sets the
      // id to 0, a batch still arriving fails its id check and cannot add to the emptied list.
      lock (SearchResults)
      {
        SearchResults.Clear();
        m_logger.Trace($"Previous search results have been cleared. QueryId:<{m_currentQueryId}>");
        //Force any new incoming results to be discarded since we're not keeping track anymore
        m_currentQueryId = 0;
      }
      if (!string.IsNullOrWhiteSpace(searchText))
      {
        // A blank request skips this, so any earlier stream stays subscribed and its batches are
        // dropped only by the id check.
        ClearSearchQuery();

        var searchResultsProvider = m_searchService.DoSearch(new SearchQuery(searchText));
        // Example: a new search with id 7 makes 7 current, and a late batch for id 6 then stops at
        // its first unlisted contact.
        m_currentQueryId = searchResultsProvider.QueryId;
        m_logger.Trace($"User requested searchText:<{searchText}>, QueryId:<{searchResultsProvider.QueryId}>");
        //We want to empty the UI result list before we subscribe to a new search, but we want to make sure theres some cleanup still occuring to make sure we close
        //any searchresults still connected
        m_searchSubscription = searchResultsProvider.Results.Subscribe(OnSearchResults);

        return;
      }
      m_searchService.OnSearchCleared(currentQueryId);
    }

    private void OnSearchResults(SearchResultsArgs result)
    {
      m_logger.Trace($"Received new search results Current QueryId:<{m_currentQueryId}>, Result QueryId:<{result.QueryId}>");

      foreach (var contact in result.Contacts)
      {
        var contactId = contact.Contact.Id;
        IContactViewModel contactViewModel;
        lock (SearchResults)
        {
          contactViewModel = SearchResults.FirstOrDefault(item => string.Equals(item.Id, contactId, StringComparison.Ordinal));

          if (contactViewModel == null)
          {
            contactViewModel = m_contactViewModelFactory.Invoke();

            // The check runs only when a new view model would be added, so the first unlisted
            // contact ends the whole batch, while contacts already listed earlier in it are still
            // updated.
            if (result.QueryId != m_currentQueryId)
            {
              m_logger.Trace($"Stale search contacts discarded. Contact:<{contact.Contact.Line1}> Current QueryId:<{m_currentQueryId}>, Old QueryId:<{result.QueryId}>");
              break;
            }
            SearchResults.Add(contactViewModel);
          }
        }
        contactViewModel.SetContact(contact.Contact, contact.ContactAction);
        m_logger.Trace($"Display search contact:<{contact.Contact.Line1}>, QueryId:<{result.QueryId}>");
      }
      // True only for non-blank text with an empty list, e.g. text "ab" and no contacts listed;
      // blank text always gives false.
      NoResultsFound = !string.IsNullOrWhiteSpace(m_lastSearchText) && !SearchResults.Any();
    }
    
    private void OnClearSearch()
    {
      OnClearUI();
    }

    #endregion
  }
}
