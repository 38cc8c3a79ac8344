/*
 * Exposes the company name as a ReactiveProperty that views can bind to and observe.
 */
using Reactive.Bindings;

namespace Contracts.ViewModel.ActiveRegion
{
    public interface IOperatorStatusViewModel
    {
        ReactiveProperty<string> CompanyName { get; }
    }
}
