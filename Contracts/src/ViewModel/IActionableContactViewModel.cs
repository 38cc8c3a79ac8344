/*
 * Pairs a contact view model with a command for calling that contact.
 */
using Contracts.ViewModel.ActiveRegion;
using System.Windows.Input;

namespace Contracts.ViewModel
{
    public interface IActionableContactViewModel
    {
        IContactViewModel Contact { get; }
        ICommand MakeCallCommand { get; }

    }
}
