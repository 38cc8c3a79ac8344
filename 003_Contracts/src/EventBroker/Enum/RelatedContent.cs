namespace Contracts.EventBroker.Enum
{
    /// <summary>
    /// Describes what the related pane shows next to a call.
    /// </summary>
    public enum RelatedContent
    {
        NoRelatedContent,
        RelatedCall,
        DetailedContact
    }
}
