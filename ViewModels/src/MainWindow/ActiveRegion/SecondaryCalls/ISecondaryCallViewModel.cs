/*
 * A call view model that also reports its secondary call type.
 */
namespace ViewModels.MainWindow.ActiveRegion.SecondaryCalls
{
    using Contracts.EventBroker.Enum;

    public interface ISecondaryCallViewModel : ICallBaseViewModel
    {
        SecondaryCallType SecondaryCallType { get; }
    }
}
