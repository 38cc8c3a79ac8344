using System;

namespace Contracts.Call_Manager.Interfaces
{
    /// <summary>
    /// The id of the contact group that is now shown.
    /// </summary>
    public class CurrentContactGroupChangedArg : EventArgs
    {
        public CurrentContactGroupChangedArg(string groupId)
        {
            GroupId = groupId;
        }

        public string GroupId { get; }
    }
}
