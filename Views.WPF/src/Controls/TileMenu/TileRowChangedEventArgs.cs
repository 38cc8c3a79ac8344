namespace Views.WPF.Controls.TileMenu
{
    /// <summary>
    /// Event args for the TileStrategyBase.RowChanged event
    /// </summary>
    public class TileRowChangedEventArgs
    {
        /// <summary>
        /// The value is fixed at construction, since NewValue has a private setter.
        /// </summary>
        public TileRowChangedEventArgs(int newValue)
        {
            this.NewValue = newValue;
        }

        /// <summary>
        /// Gets the new row of the tile
        /// </summary>
        public int NewValue { get; private set; }
    }
}
