/*
 * Adapts an ILibraryAction into an IUIAction. The constructor copies the identity, title and
 * emphasis, and turns Key.None into a null hot key so that "no shortcut" reads as absent. State,
 * subtitle, callback and priority keep their type defaults until callers set them.
 */
using System;
using System.Windows.Input;
using Contracts;

namespace Localisation.Actions
{
    internal class UIAction : IUIAction
    {
        public UIAction(ILibraryAction libAction)
        {
            ActionId = libAction.ActionId;
            HotKey = libAction.HotKey == Key.None ? null : libAction.HotKey;
            TitleResourceId = libAction.TitleResourceId;
            Emphasis = libAction.Emphasis;
        }

        public Key? HotKey { get; private set; }
        public string TitleResourceId { get; private set; }
        public ActionEmphasis Emphasis { get; private set; }
        public ActionId ActionId { get; private set; }
        public ActionState ActionState { get; set; }
        public string Subtitle { get; set; }
        public Action CallAction { get; set; }
        public int Priority { get; set; }
    }
}
