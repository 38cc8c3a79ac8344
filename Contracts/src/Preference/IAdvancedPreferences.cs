/*
 * Read-write advanced settings: the logging level and switches for call statistics, telemetry and
 * animation.
 */
namespace Contracts.Preference
{
    public interface IAdvancedPreferences
    {
        LoggingLevel LoggingLevel { get; set; }
        bool ShowCallStats { get; set; }
        bool EnableTelemetry { get; set; }
        bool DisableAnimation { get; set; }
    }
}
