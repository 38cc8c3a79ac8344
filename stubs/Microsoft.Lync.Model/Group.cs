// Stand-in for the Lync client SDK (Microsoft.Lync.Model.Group), written from the calls of SkypeClient.Connector.
// The user's contact groups.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.Lync.Model.Group
{
    public enum GroupType
    {
        Unknown,
        Favorites,
        Unfiled,
        CustomGroup,
        SearchResults
    }

    public class Group : IEnumerable<Contact>
    {
        private readonly object m_sync;
        private readonly List<Contact> m_contacts;

        internal Group(string id, string name, GroupType type, IEnumerable<Contact> contacts, object sync)
        {
            Id = id;
            Name = name;
            Type = type;
            m_contacts = contacts.ToList();
            m_sync = sync;
        }

        public string Id { get; }

        public string Name { get; private set; }

        public GroupType Type { get; }

        public int Count
        {
            get { lock (m_sync) { return m_contacts.Count; } }
        }

        public event EventHandler<GroupNameChangedEventArgs> NameChanged;

        public IEnumerator<Contact> GetEnumerator()
        {
            lock (m_sync)
            {
                return m_contacts.ToList().GetEnumerator();
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        internal void Rename(string name)
        {
            Name = name;
            NameChanged?.Invoke(this, new GroupNameChangedEventArgs(name));
        }
    }

    public class GroupCollection : IEnumerable<Group>
    {
        private readonly object m_sync;

        internal GroupCollection(object sync)
        {
            m_sync = sync;
        }

        internal List<Group> Items { get; } = new List<Group>();

        public IEnumerator<Group> GetEnumerator()
        {
            lock (m_sync)
            {
                return Items.ToList().GetEnumerator();
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class GroupCollectionChangedEventArgs : EventArgs
    {
        internal GroupCollectionChangedEventArgs(Group group)
        {
            Group = group;
        }

        public Group Group { get; }
    }

    public class GroupNameChangedEventArgs : EventArgs
    {
        internal GroupNameChangedEventArgs(string newName)
        {
            NewName = newName;
        }

        public string NewName { get; }
    }
}
