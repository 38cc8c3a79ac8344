/*
 * A notification with a string id and a command that cancels it.
 */
using System.Windows.Input;

namespace Contracts.ViewModel
{
    public interface INotificationViewModel
    {
        string Id { get; }

        ICommand CancelNotificationCommand { get; }
    }
}
