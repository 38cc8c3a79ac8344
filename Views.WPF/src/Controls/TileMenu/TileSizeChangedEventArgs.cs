namespace Views.WPF.Controls.TileMenu
{
    /// <summary>
    /// Event args for the TileStrategyBase.SizeChanged event
    /// </summary>
    public class TileSizeChangedEventArgs
    {
        /// <summary>
        /// The value is fixed at construction, since NewValue has a private setter.
        /// </summary>
        public TileSizeChangedEventArgs(TileSize newValue)
        {
            this.NewValue = newValue;
        }

        /// <summary>
        /// Gets the new size of the tile
        /// </summary>
        public TileSize NewValue { get; private set; }
    }
}
