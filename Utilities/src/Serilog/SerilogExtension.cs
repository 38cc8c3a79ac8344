/*
 * Shortcut for ForContext with destructuring on, so objects are attached as structured properties.
 */
using Serilog;

namespace Utilities.Serilog
{
    public static class SerilogExtension
    {
        public static ILogger WithContext(this ILogger logger, string propertyName, object value)
        {
            return logger.ForContext(propertyName, value, true);
        }
    }
}
