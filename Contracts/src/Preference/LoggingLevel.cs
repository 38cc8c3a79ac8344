/*
 * Two logging levels; Trace is 0 and so the default value.
 */
namespace Contracts.Preference
{
    public enum LoggingLevel
    {
        Trace,
        Excess
    }
}
