namespace Views.WPF.Controls.TileMenu
{
    /// <summary>
    /// Event args for the TileStrategyBase.OrderChanged event
    /// </summary>
    public class TileOrderChangedEventArgs
    {
        /// <summary>
        /// The value is fixed at construction, since NewValue has a private setter.
        /// </summary>
        public TileOrderChangedEventArgs(int newValue)
        {
            this.NewValue = newValue;
        }

        /// <summary>
        /// Gets the new order of the tile
        /// </summary>
        public int NewValue { get; private set; }
    }
}
