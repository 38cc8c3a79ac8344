/*
 * Handler signature taking the sender and a TileOrderChangedEventArgs, following the usual event
 * pattern.
 */
namespace Views.WPF.Controls.TileMenu
{
    public delegate void TileOrderChangedHandler(object sender, TileOrderChangedEventArgs e);
}
