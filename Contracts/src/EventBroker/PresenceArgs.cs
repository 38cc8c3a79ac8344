using System;
using System.Collections.Generic;

namespace Contracts.EventBroker
{
    /// <summary>
    /// The availabilities the user may choose from, and the callback that publishes a new
    /// presence note.
    /// </summary>
    public class PresenceArgs : EventArgs
    {
        public PresenceArgs(IEnumerable<PresenceItem> presenceItems, Action<string> changePresenceNoteAction)
        {
            PresenceItems = presenceItems;
            ChangePresenceNoteAction = changePresenceNoteAction;
        }

        public IEnumerable<PresenceItem> PresenceItems { get; }
        public Action<string> ChangePresenceNoteAction { get; }
    }
}
