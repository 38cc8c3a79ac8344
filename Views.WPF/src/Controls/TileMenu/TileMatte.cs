namespace Views.WPF.Controls.TileMenu
{
    /// <summary>
    /// A backing area that an ITilerPanel places behind a group of tiles; ClearMattesAndSpacers
    /// removes them.
    /// </summary>
    public class TileMatte
    {
    }
}
