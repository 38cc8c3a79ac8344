namespace Contracts.EventBroker.Enum
{
    /// <summary>
    /// Alerting is the flashing counterpart of Normal.
    /// </summary>
    public enum AlertLevel
    {
        Normal,     // normal non flashing background
        Alerting
    }
}
