/*
 * Container type for tiles in the tile console; its static constructor replaces the default style
 * key and turns off keyboard focus.
 */
namespace Views.WPF.Controls.TileMenu
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Threading;

    // controls the visual for a tile on TileConsole
    public class TileConsoleItem : ContentControl
    {
        static TileConsoleItem()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(TileConsoleItem), new FrameworkPropertyMetadata(typeof(TileConsole)));
            UIElement.FocusableProperty.OverrideMetadata(typeof(TileConsoleItem), new FrameworkPropertyMetadata(false));
        }
    }
}
