/*
 * Whether a command-line option takes no value, an optional one or a required one.
 */
namespace ConfigOptions.Configuration
{
    public enum OptionValueType
    {
        None,
        Optional,
        Required
    }
}
