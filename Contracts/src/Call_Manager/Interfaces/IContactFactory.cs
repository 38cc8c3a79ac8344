using System;
using Contracts.Skype_Connector.Interfaces;

namespace Contracts.Call_Manager.Interfaces
{
    /// <summary>
    /// Builds the UI and detail forms of a contact.
    /// </summary>
    public interface IContactFactory
    {
        IUIContact CreateSearchContact(ISkypeContact contact);
        IUIContact CreateSelfContact(ISkypeContact contact);
        /// <summary>
        /// action is called with the address the user picks.
        /// </summary>
        IDetailedContact CreateDetailedContact(ISkypeContact contact, Action<string> action);
        IUIDetailedContact CreateUIDetailedContact(IDetailedContact contact);
        IUIActionableContact CreateActionableContact(IUIContact uiContact, Action contactAction);
    }
}
