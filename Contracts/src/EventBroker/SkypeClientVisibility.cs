namespace Contracts.EventBroker
{
    /// <summary>
    /// Whether the messaging client's own window is shown. The client states only name this type
    /// in a using alias and use no value of it, so it has none yet.
    /// </summary>
    public enum SkypeClientVisibility
    {
    }
}
