namespace Contracts.EventBroker.Enum
{
    /// <summary>
    /// Selects whether the primary or the related content is active.
    /// </summary>
    public enum ActiveContent
    {
        Primary,
        Related,
        /// <summary>
        /// Nothing is active yet.
        /// </summary>
        Nothing
    }
}
