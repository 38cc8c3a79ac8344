using System;
using Contracts.Menus;

namespace Contracts.EventBroker
{
    /// <summary>
    /// The call actions now offered in the active region.
    /// </summary>
    public class ActiveRegionMenuEventArgs : EventArgs
    {
        public ActiveRegionMenuEventArgs(IMenu menu)
        {
            Menu = menu;
        }

        public IMenu Menu { get; }
    }
}
