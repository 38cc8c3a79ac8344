using System;

namespace Utilities
{
    /// <summary>
    /// Describes one executed command for telemetry: its tracking name, optional tag and the
    /// parameter it ran with.
    /// </summary>
    public class CommandEventArgs : EventArgs
    {
        public CommandEventArgs(string trackingName, string telemetryTag, object parameter)
        {
            TrackingName = trackingName;
            TelemetryTag = telemetryTag;
            Parameter = parameter;
        }

        public string TrackingName { get; }
        public string TelemetryTag { get; }
        public object Parameter { get; }
    }
}
