/*
 * Chooses the item template for each entry of the tile console from the item's type, taking the
 * template from resources visible to the item's container.
 */
namespace Views.WPF.Controls.TileMenu
{
    using System.Windows;
    using System.Windows.Controls;
    using Utilities.Windows.Controls;
    using ViewModels.ContextualAction;

    // selects the template for the items of TileConsole.ItemsSource
    public class TileConsoleDataTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var element = container as FrameworkElement;
            if (element == null)
            {
                return null;
            }

            // IContextualAction is tested first, so an item that also implements IOverflowActions
            // gets the action tile template; a null result leaves the default template choice in
            // place.
            if (item is IContextualAction)
            {
                return element.FindResource("ConsoleActionTileTemplate") as DataTemplate;
            }

            if (item is IOverflowActions)
            {
                return element.FindResource("ConsoleOverflowTileTemplate") as DataTemplate;
            }

            return null;
        }
    }
}
