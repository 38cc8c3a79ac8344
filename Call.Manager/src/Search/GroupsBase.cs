/*
 * Backs a contact group shown in the UI. It holds a Skype contact subscription, turns its contacts
 * into actionable UI contacts and pushes them to a single observer, and routes contact and
 * endpoint selections to the call manager. A subclass fills ContactCollection, GroupId and
 * GroupName, and UIHasSubscribed registers the observer; whichever of the two finishes last
 * triggers the full send. Later per-contact changes arrive through ContactInformationChanged. The
 * selection callbacks inside each UI contact look the contact up again by id in ContactCollection.
 * Dispose sets a flag that the selection and change callbacks check before touching the
 * subscription.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Contracts;
using Contracts.Call_Manager.Interfaces;
using Contracts.EventBroker;
using Contracts.Skype_Connector.Interfaces;

namespace Call.Manager.Search
{
    internal abstract class GroupsBase : IGroups, IDisposable
    {
        protected readonly ILogger Logger;
        private readonly IContactFactory m_contactFactory;
        protected readonly IContactEventBrokerInternal ContactEventBrokerInternal;
        protected readonly ICallManagerInternal CallManager;
        /// <summary>
        /// Set true once the UI has subscribed. Subclasses check it to decide whether to send as
        /// soon as their contacts are ready.
        /// </summary>
        protected bool CanSendOnObservable;
        /// <summary>
        /// The single UI observer. UIHasSubscribed sets it, and a later call replaces it.
        /// </summary>
        private IObserver<GroupContactsArgs> m_observer;
        protected IObservable<GroupContactsArgs> Observable;
        protected ISkypeContactSubscription ContactCollection;
        private bool m_disposed;
        /// <summary>
        /// Id of the contact last chosen through SelectSearchContact. Later changes to that contact
        /// are also sent to the call manager as detailed-contact updates.
        /// </summary>
        private string m_selectedContactId;
        /// <summary>
        /// A fresh GUID string for each instance, used in the shown code only to tag log lines, so
        /// traces from separate searches can be told apart.
        /// </summary>
        protected readonly string QueryId;
        protected string GroupId;
        protected string GroupName;

        protected GroupsBase(ILogger logger, ICallManagerInternal callManager, IContactFactory contactFactory, IContactEventBrokerInternal contactEventBrokerInternal)
        {
            Logger = logger;
            CallManager = callManager;
            m_contactFactory = contactFactory;
            ContactEventBrokerInternal = contactEventBrokerInternal;
            m_disposed = false;
            QueryId = Guid.NewGuid().ToString();
        }

        /// <summary>
        /// Records the observer and sends the contacts already loaded from a pool thread, so the
        /// caller is not blocked. If ContactCollection is still null, the send returns at once and
        /// the subclass sends once its subscription exists. Returns this, so disposing the
        /// subscription disposes the whole group.
        /// </summary>
        public IDisposable UIHasSubscribed(IObserver<GroupContactsArgs> observer)
        {
            m_observer = observer;

            CanSendOnObservable = true;
            System.Threading.Tasks.Task.Run(() => { SendContactsToObservable(ContactCollection); });

            return this;
        }

        /// <summary>
        /// Sends the whole group in one GroupContactsArgs. Nothing is sent when no observer is set,
        /// when the subscription is null or when it has no contacts, so an empty group produces no
        /// message. Each UI contact gets a selection callback bound to its own Id: selecting
        /// contact "a" later calls SelectSearchContact("a").
        /// </summary>
        protected void SendContactsToObservable(ISkypeContactSubscription contacts)
        {
            if (m_observer == null || contacts == null || !contacts.Contacts.Any())
            {
                return;
            }

            var list = new List<IUIActionableContact>();
            foreach (var contact in contacts.Contacts)
            {
                Logger.Trace($"GroupContact:[{QueryId}] - Group contact found:<{FormattedSkypeContact(contact)}>");

                list.Add(m_contactFactory.CreateActionableContact(m_contactFactory.CreateSearchContact(contact), () => SelectSearchContact(contact.Id)));
            }

            Logger.Trace($"GroupContact:[{QueryId}] - Send for GroupId:<{GroupId}>");

            m_observer.OnNext(new GroupContactsArgs(list, GroupId));
        }

        /// <summary>
        /// Called for each changed contact; sends only that one contact, and the UI is expected to
        /// merge it into the group by GroupId.
        /// </summary>
        protected void ContactInformationChanged(ISkypeContact contact)
        {
            // Changes that arrive before the UI subscribes are dropped, not queued.
            if (!CanSendOnObservable || m_observer == null)
            {
                return;
            }

            // This can return an ObjectDisposed exception if we are disposed so check. Rare
            if (m_disposed)
            {
                return;
            }

            IUIActionableContact[] contacts = { m_contactFactory.CreateActionableContact(m_contactFactory.CreateSearchContact(contact), () => SelectSearchContact(contact.Id)) };
            m_observer.OnNext(new GroupContactsArgs(contacts, GroupId));

            // When the changed contact is the selected one, the call manager also gets a rebuilt
            // detailed contact. With nothing selected, m_selectedContactId is null and
            // string.Equals returns false.
            if (contact.Id.Equals(m_selectedContactId))
            {
                CallManager.OnSelectedSearchContactChanged(m_contactFactory.CreateDetailedContact(contact, address => SelectEndpointInSearchContact(contact.Id, address)));
            }
        }

        /// <summary>
        /// Runs from a UI contact's selection callback. It looks the id up in the current
        /// subscription instead of using a captured contact, so it sees the latest data and ignores
        /// ids that are no longer present. Storing the id makes later ContactInformationChanged
        /// calls for that contact update the call manager.
        /// </summary>
        private void SelectSearchContact(string id)
        {
            // null before selection and post dispose
            if (m_disposed)
            {
              Logger.Trace($"GroupContact:[{QueryId}] - Search has been disposed, ignoring contact selection");

              return;
            }

            var skypeContact = GetContact(id);
            if (skypeContact == null)
            {
                Logger.Trace($"GroupContact:[{QueryId}] - id:<{id}> not found in contacts, ignoring contact selection");

                return;
            }

            Logger.Trace($"GroupContact:[{QueryId}] - new selected contact id:<{id}>");

            m_selectedContactId = id;
            CallManager.OnSearchContactSelected(m_contactFactory.CreateDetailedContact(skypeContact, address => SelectEndpointInSearchContact(id, address)));
        }

        /// <summary>
        /// Runs from a detailed contact's endpoint callback with the chosen address. The detailed
        /// contact passed on is rebuilt with this same callback, so further endpoint choices keep
        /// coming back here.
        /// </summary>
        private void SelectEndpointInSearchContact(string id, string address)
        {
            // null before selection and post dispose
            if (m_disposed)
            {
                Logger.Trace($"GroupContact:[{QueryId}] - Search has been disposed, ignoring endpoint selection");

                return;
            }

            var skypeContact = GetContact(id);
            if (skypeContact == null)
            {
                Logger.Trace($"GroupContact:[{QueryId}] - id:<{id}> not found in contacts, ignoring endpoint selection");

                return;
            }

            CallManager.OnSearchContactEndpointSelected(m_contactFactory.CreateDetailedContact(skypeContact, addr => SelectEndpointInSearchContact(id, addr)), address);
        }

        /// <summary>
        /// Returns null when no subscription exists yet or when the id is not in it; both callers
        /// treat null as a selection to ignore.
        /// </summary>
        private ISkypeContact GetContact(string id)
        {
            return ContactCollection?.GetContact(id);
        }

        /// <summary>
        /// Asks the broker to drop a group the UI had selected. A blank id is logged but raises
        /// nothing.
        /// </summary>
        public void RemoveSelectedGroup(string selectedGroupId)
        {
            Logger.Trace($"RaisePreviousGroupRemoved: - Selected GroupId:<{selectedGroupId}>");

            if (!string.IsNullOrWhiteSpace(selectedGroupId))
            {
                ContactEventBrokerInternal.RaiseContactGroupRemoved(new ContactGroupRemovedArg(selectedGroupId));
            }
        }

        /// <summary>
        /// Calling this twice is harmless. The flag is set before the subscription is disposed, so
        /// selection and change callbacks that run afterwards return early instead of using it.
        /// </summary>
        public void Dispose()
        {
            if (m_disposed)
            {
                return;
            }

            Logger.Trace($"GroupContact:[{QueryId}] - Disposing of old search with GroupId:<{GroupId}>");

            m_disposed = true;
            ContactCollection?.Dispose();
        }

        /// <summary>
        /// Builds a log fragment such as " Id:&lt;a&gt; Availability:&lt;…&gt; Activity:&lt;…&gt;
        /// Name:&lt;first display name&gt;". With no display names, the name part reads
        /// "Name:&lt;&gt;".
        /// </summary>
        private string FormattedSkypeContact(ISkypeContact contact)
        {
            var stringBuilder = new StringBuilder();
            stringBuilder.Append(" Id:<");
            stringBuilder.Append(contact.Id);
            stringBuilder.Append(">");
            stringBuilder.Append(" Availability:<");
            stringBuilder.Append(contact.Availability);
            stringBuilder.Append(">");
            stringBuilder.Append(" Activity:<");
            stringBuilder.Append(contact.Activity);
            stringBuilder.Append(">");
            stringBuilder.Append(" Name:<");
            stringBuilder.Append(contact.DisplayNames.FirstOrDefault());
            stringBuilder.Append(">");

            return stringBuilder.ToString();
        }
    }
}
