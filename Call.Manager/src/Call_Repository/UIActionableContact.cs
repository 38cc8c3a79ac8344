/*
 * Pairs a UI contact with the action to run when that contact is chosen; both values are fixed at
 * construction.
 */
using System;
using Contracts.Call_Manager.Interfaces;

namespace Call.Manager.Call_Repository
{
    public class UIActionableContact : IUIActionableContact
    {
        #region Implementation of IUIActionableContact
        public IUIContact Contact { get; }
        public Action ContactAction { get; }
        #endregion
        
        public UIActionableContact(IUIContact contact, Action contactAction)
        {
            Contact = contact;
            ContactAction = contactAction;
        }

        /// <summary>
        /// Has the same shape as this constructor and is the type ContactFactory takes to create
        /// instances.
        /// </summary>
        public delegate IUIActionableContact UIActionableContactFactory(IUIContact contact, Action contactAction);
    }
}
