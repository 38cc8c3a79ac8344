/*
 * Binds one endpoint address to a command that selects it.
 */
using System.Windows.Input;

namespace Contracts.ViewModel.ActiveRegion
{
    public interface IContactEndpointViewModel
    {
        ICommand EndpointSelectionCommand { get; }
        string Address { get; }
    }
}
