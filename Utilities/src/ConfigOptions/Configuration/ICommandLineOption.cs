/*
 * Describes one command-line option: its prototype strings, name, help text and value requirement.
 */
using System.Collections.Generic;

namespace ConfigOptions.Configuration
{
    public interface ICommandLineOption
    {
        List<string> Prototype { get; }
        string Name { get; }
        string Help { get; }

        OptionValueType OptionValueType { get; }
    }
}
