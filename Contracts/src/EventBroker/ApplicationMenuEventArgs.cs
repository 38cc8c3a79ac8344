using System;
using Contracts.Menus;

namespace Contracts.EventBroker
{
    /// <summary>
    /// The actions to add to the application menu.
    /// </summary>
    public class ApplicationMenuEventArgs : EventArgs
    {
        public ApplicationMenuEventArgs(IMenu applicationMenu)
        {
            ApplicationMenu = applicationMenu;
        }

        public IMenu ApplicationMenu { get; }
    }
}
