namespace Views.WPF.Controls.TileMenu
{
    /// <summary>
    /// A tile placed by an ITilerPanel; the panel lists them in AllTiles and, by row, in
    /// TilesByRow.
    /// </summary>
    public class TileItem
    {
    }
}
