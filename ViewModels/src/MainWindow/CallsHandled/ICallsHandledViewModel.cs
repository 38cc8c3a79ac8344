/*
 * Parked and transferred calls are separate sequences, with commands for picking up a call and for
 * background clicks.
 */
namespace ViewModels.MainWindow.CallsHandled
{
    using System.Collections.Generic;
    using System.Windows.Input;

    public interface ICallsHandledViewModel
    {
        IEnumerable<IParkedCallViewModel> CallsParked { get; }

        IEnumerable<ITransferredCallViewModel> CallsTransferred { get; }

        ICommand PickupCallCommand { get; }

        ICommand BackgroundClickedCommand { get; }
    }
}
