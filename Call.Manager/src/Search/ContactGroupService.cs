/*
 * Contracts for contact groups. IGroupService selects and shows groups by id, keeps groups in step
 * as they are added, removed or renamed, and builds recents from a call. IGroups implementations
 * deliver GroupContactsArgs to a UI observer. IRecentGroups fills its group from a call, while
 * ISkypeGroups fills its group from a group's id, name and type. Both draw from an IObservable of
 * GroupContactsArgs.
 */
using System;
using Call.Manager.Call_Repository;
using Contracts.Call_Manager.Interfaces;

namespace Call.Manager.Search
{
    interface IGroupService
    {
        void SetCurrentContactGroup(string id, string groupName, ContactGroupType type);
        void SetRecentContactGroup(ISkypeCall skypeCall);
        void DoRecents(ISkypeCall skypeCall);
        void ShowContactGroup();
        void OnGroupAdded(string id, string name, ContactGroupType type, int priority);
        void OnGroupRemoved(string id);
        void OnGroupNameChanged(string id, string name);
    }

    internal interface IGroups : IDisposable
    {
        /// <summary>
        /// Shaped like IObservable.Subscribe: the UI observer receives GroupContactsArgs, and the
        /// returned IDisposable is its subscription handle.
        /// </summary>
        IDisposable UIHasSubscribed(IObserver<GroupContactsArgs> observer);
        void RemoveSelectedGroup(string selectedGroupId);
    }

    internal interface IRecentGroups : IGroups
    {
        string StartSearchRecents(ISkypeCall skypeCall, IObservable<GroupContactsArgs> observable);
    }

    internal interface ISkypeGroups : IGroups
    {
        void EnumerateGroupContacts(string id, string name, ContactGroupType type, IObservable<GroupContactsArgs> observable);
    }
}
