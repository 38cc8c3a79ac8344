/*
 * Immutable ILibraryAction that stores the four values passed to its constructor. UIAction reads
 * them to build a UI-facing action. The setters are private, so nothing outside the class can
 * change them afterwards.
 */
using System.Windows.Input;
using Contracts;

namespace Localisation.Actions
{
    internal class LibraryAction : ILibraryAction
    {
        public ActionId ActionId { get; private set; }
        public Key HotKey { get; private set; }
        public string TitleResourceId { get; private set; }
        public ActionEmphasis Emphasis { get; private set; }

        public LibraryAction(ActionId actionId, Key hotKey, string titleResourceId, ActionEmphasis emphasis)
        {
            HotKey = hotKey;
            TitleResourceId = titleResourceId;
            Emphasis = emphasis;
            ActionId = actionId;
        }
    }
}
