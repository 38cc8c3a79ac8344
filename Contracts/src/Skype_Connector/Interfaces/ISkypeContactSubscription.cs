/*
 * A disposable set of subscribed contacts that can be looked up by id and grown or shrunk one at a
 * time or in batches.
 */
using System;
using System.Collections.Generic;

namespace Contracts.Skype_Connector.Interfaces
{
    public interface ISkypeContactSubscription : IDisposable
    {
        IEnumerable<ISkypeContact> Contacts { get; }
        ISkypeContact GetContact(string id);
        void AddContact(string contactId);
        void AddContacts(IEnumerable<string> contactIds);
        void RemoveContact(string contactId);
        void RemoveContacts(IEnumerable<string> contactIds);
    }
}
