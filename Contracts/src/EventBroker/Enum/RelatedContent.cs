namespace Contracts.EventBroker.Enum
{
    /// <summary>
    /// Describes what the related pane shows next to a call.
    /// </summary>
    public enum RelatedContent
    {
        NoRelatedContent,
        RelatedCall,
        DetailedContact,
        /// <summary>
        /// The contact lists keep their selection while the related content is the active call.
        /// </summary>
        ActiveCall
    }
}
