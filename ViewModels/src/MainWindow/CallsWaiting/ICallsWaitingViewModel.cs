/*
 * Exposes the waiting calls as a sequence of call view models.
 */
namespace ViewModels.MainWindow.CallsWaiting
{
    using System.Collections.Generic;

    public interface ICallsWaitingViewModel
    {
        IEnumerable<IWaitingCallViewModel> Calls { get; }
    }
}
