/*
 * Three hover choices; Always is zero and so the default value.
 */
namespace Views.WPF.Controls.TileMenu
{
    public enum HoverMode
    {
        Always, WindowActive, Never
    }
}
