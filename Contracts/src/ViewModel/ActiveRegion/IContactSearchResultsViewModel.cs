using System.Windows.Input;
using Reactive.Bindings;

namespace Contracts.ViewModel.ActiveRegion
{
    /// <summary>
    /// Contact search. Setting SelectedSearchResult runs that contact's selection command.
    /// </summary>
    public interface IContactSearchResultsViewModel
    {
        ReactiveProperty<string> SearchText { get; }
        ICommand PerformSearchCommand { get; }
        ICommand ClearSearchCommand { get; }
        ICommand WriteLogCommentCommand { get; }
        bool NoResultsFound { get; }
        IContactViewModel SelectedSearchResult { get; set; }
    }
}
