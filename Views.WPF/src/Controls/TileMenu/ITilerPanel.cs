/*
 * Read-only view of a tile panel's layout inputs: tiles grouped by row, tile dimensions, flow
 * directions and display flags. It also offers add and clear operations for its spacers and
 * mattes.
 */
using System.Collections.Generic;
using System.Windows;

namespace Views.WPF.Controls.TileMenu
{
    public interface ITilerPanel
    {
        /// <summary>
        /// SortedDictionary enumerates rows in ascending int key order.
        /// </summary>
        SortedDictionary<int, TileItemRow> TilesByRow { get; }

        double TileWidth { get; }

        double TileHeight { get; }

        bool UseAdaptiveTileWidth { get; }

        int IconDivisions { get; }

        bool ShowDropshadow { get; }

        HorizontalFlowDirection HorizontalFlow { get; }

        VerticalFlowDirection VerticalFlow { get; }

        IEnumerable<TileItem> AllTiles { get; }

        IEnumerable<TileSpacer> AllSpacers { get; }

        void AddSpacer(TileSpacer spacer);

        IEnumerable<TileMatte> AllMattes { get; }

        void AddMatte(TileMatte matte);

        void ClearMattesAndSpacers();
    }
}
