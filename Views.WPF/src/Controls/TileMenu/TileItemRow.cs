namespace Views.WPF.Controls.TileMenu
{
    using System.Collections.Generic;

    /// <summary>
    /// The tiles of one row of an ITilerPanel, in placing order.
    /// </summary>
    public class TileItemRow : List<TileItem>
    {
    }
}
