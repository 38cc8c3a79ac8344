/*
 * Declares the callbacks from the Skype client to the application. They cover load and version
 * outcomes, login, logoff and changes to the user's own contact. They also cover conversation
 * state changes, search contact selection, contact groups added, removed or renamed by string id,
 * and queue name updates.
 */
using System.Collections.Generic;
using Contracts.Call_Manager.Interfaces;
using Contracts.Skype_Connector.Enums;

namespace Contracts.Skype_Connector.Interfaces
{
    public interface ISkypeClientConnectorEvents
    {
        void OnSkypeNotLoaded();
        void OnSkypeVersionNotSupported();
        void OnSkypeLoaded();
        void OnUserLoggedIn(ISkypeContact self);
        void OnUserLoggedOff();
        /// <summary>
        /// Passes the information types that changed together with the updated self contact.
        /// </summary>
        void OnSelfChanged(IEnumerable<SkypeContactInformationType> changed, ISkypeContact self);
        void OnSkypeLoadFailure();

        // Conversation Events
        void OnTerminated(ISkypeConversation skypeConversation);
        /// <summary>
        /// Conversation callbacks pass the ISkypeConversation, whose CallReference has the CallRef
        /// type that the connector's call commands take.
        /// </summary>
        void OnDisconnected(ISkypeConversation skypeConversation);
        void OnConnecting(ISkypeConversation skypeConversation);
        void OnNotified(ISkypeConversation skypeConversation);
        void OnConnected(ISkypeConversation skypeConversation);
        void OnHold(ISkypeConversation skypeConversation);
        void OnPreparingToTransfer(ISkypeConversation skypeConversation, ISkypeContact contact);
        void OnTransferring(ISkypeConversation skypeConversation);
        void OnParkOrbit(ISkypeConversation skypeConversation);
        void OffParkOrbit(ISkypeConversation skypeConversation);
        void OnCallParticipantContactChanged(ISkypeConversation skypeConversation, IEnumerable<SkypeContactInformationType> changed);
        void OnSearchContactSelected(IDetailedContact skypeContact);
        void OnSelectedSearchContactChanged(IDetailedContact skypeContact);
        void OnSearchContactEndpointSelected(IDetailedContact skypeContact, string address);
        /// <summary>
        /// Takes an int query id, the same type that DoSearch takes.
        /// </summary>
        void SearchCancelled(int queryId);
        /// <summary>
        /// Groups are identified by a string id here and in OnGroupRemoved and OnGroupNameChanged.
        /// </summary>
        void OnGroupAdded(string id, string name, ContactGroupType type, int priority);
        void OnGroupRemoved(string id);
        void OnGroupNameChanged(string id, string name);
        void OnUpdateQueue(ISkypeConversation conversation, string name);
    }
}
