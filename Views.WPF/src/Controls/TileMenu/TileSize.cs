/*
 * Four tile sizes, declared from Icon to Huge; Icon is zero and so the default.
 */
namespace Views.WPF.Controls.TileMenu
{
    public enum TileSize
    {
        Icon, Short, Tall, Huge
    }
}
