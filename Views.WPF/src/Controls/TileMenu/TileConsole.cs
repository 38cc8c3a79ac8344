namespace Views.WPF.Controls.TileMenu
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Shows the context actions as tiles: each item sits in a TileConsoleItem and the items are
    /// laid out by a TileConsolePanel, which sizes and places the first five visible tiles.
    /// </summary>
    public class TileConsole : ItemsControl
    {
        static TileConsole()
        {
            // A style or the user can still set another panel; this is only the default.
            var panelTemplate = new ItemsPanelTemplate(new FrameworkElementFactory(typeof(TileConsolePanel)));
            panelTemplate.Seal();
            ItemsPanelProperty.OverrideMetadata(typeof(TileConsole), new FrameworkPropertyMetadata(panelTemplate));
            // Tiles never take keyboard focus themselves.
            FocusableProperty.OverrideMetadata(typeof(TileConsole), new FrameworkPropertyMetadata(false));
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new TileConsoleItem();
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is TileConsoleItem;
        }
    }
}
