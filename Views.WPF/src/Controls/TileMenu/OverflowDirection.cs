/*
 * Five overflow choices; None is zero and the default, followed by four sides.
 */
namespace Views.WPF.Controls.TileMenu
{
    public enum OverflowDirection
    {
        None,
        Left,
        Below,
        Right,
        Above,
    }
}
