using System.Collections;
using Contracts.EventBroker.Enum;
using Reactive.Bindings;

namespace Contracts.ViewModel.ActiveRegion
{
    /// <summary>
    /// The active panel: operator status, primary and related call or contact, the health alert
    /// state, and the call actions (Actions) and application actions (ActionItems).
    /// </summary>
    public interface IActivePanelViewModel
    {
        IOperatorStatusViewModel OperatorStatusViewModel { get; }
        IPrimaryCallViewModel PrimaryCallViewModel { get; }
        IRelatedCallViewModel RelatedCallViewModel { get; }
        IDetailedContactViewModel DetailedContactViewModel { get; }
        ReactiveProperty<ActiveContent> ActiveCall { get; }
        ReactiveProperty<RelatedContent> RelatedContent { get; }
        ReactiveProperty<AlertLevel> AlertLevel { get; }
        ReactiveProperty<bool> IsOnHealthAlert { get; }
        bool HasPrimaryCall { get; }
        bool HasRelatedCall { get; }
        bool HasContextCommands { get; }
        IEnumerable Actions { get; }
        IEnumerable ActionItems { get; }
    }
}
