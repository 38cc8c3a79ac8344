namespace Views.WPF.Controls.TileMenu
{
    /// <summary>
    /// Event args for the TileStrategyBase.IsPlacedChanged event
    /// </summary>
    public class TileIsPlacedChangedEventArgs
    {
        /// <summary>
        /// The value is fixed at construction, since NewValue has a private setter.
        /// </summary>
        public TileIsPlacedChangedEventArgs(bool newValue)
        {
            this.NewValue = newValue;
        }

        /// <summary>
        /// Gets the boolean indicating if the tile is placed or not
        /// </summary>
        public bool NewValue { get; private set; }
    }
}
