/*
 * Finds the IUIAction that matches a given menu IAction.
 */
using Contracts.Menus;

namespace Localisation
{
    public interface IActionProvider
    {
        IUIAction FindAction(IAction action);    
    }
}
