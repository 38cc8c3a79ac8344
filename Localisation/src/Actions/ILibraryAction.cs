/*
 * Read-only description of an action: identity, shortcut key, title resource and emphasis.
 */
using System.Windows.Input;
using Contracts;

namespace Localisation.Actions
{
    internal interface ILibraryAction
    {
        ActionId ActionId { get; }
        Key HotKey { get; }
        string TitleResourceId { get; }
        ActionEmphasis Emphasis { get; }
    }
}
