namespace Views.WPF.Controls.TileMenu
{
    /// <summary>
    /// An empty cell that an ITilerPanel places between tiles; ClearMattesAndSpacers removes them.
    /// </summary>
    public class TileSpacer
    {
    }
}
