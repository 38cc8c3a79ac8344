/*
 * Builds the contact objects that the call repository needs by forwarding each create call to a
 * delegate supplied through the constructor, so this class holds no creation logic of its own.
 * Search and self cards are built from an ISkypeContact. A detailed contact wraps an ISkypeContact
 * together with an endpoint callback, and that result can be passed to CreateUIDetailedContact to
 * get its display form. The delegates are stored once and never replaced, so whoever builds this
 * factory decides what each method returns.
 */
using System;
using Contracts.Call_Manager.Interfaces;
using Contracts.Skype_Connector.Interfaces;

namespace Call.Manager.Call_Repository
{
    internal class ContactFactory : IContactFactory
    {
        private readonly Func<ISkypeContact, UISkypeSearchContact> m_uiSkypeSearchContactFactory;
        private readonly Func<ISkypeContact, UISkypeSelfContact> m_uiSkypeSelfContactFactory;
        private readonly UIActionableContact.UIActionableContactFactory m_actionableContactFactory;
        private readonly Func<ISkypeContact, Action<string>, IDetailedContact> m_detailedContactFactory;
        private readonly Func<IDetailedContact, IUIDetailedContact> m_uiDetailedContactFactory;

        /// <summary>
        /// The self-contact delegate comes last in the parameter list but is stored in its own
        /// field, so callers must supply the delegates in exactly this order.
        /// </summary>
        public ContactFactory(Func<ISkypeContact, UISkypeSearchContact> uiSkypeSearchContactFactory,
            UIActionableContact.UIActionableContactFactory actionableContactFactory,
            Func<ISkypeContact, Action<string>, IDetailedContact> detailedContactFactory,
            Func<IDetailedContact, IUIDetailedContact> uiDetailedContactFactory,
            Func<ISkypeContact, UISkypeSelfContact> uiSkypeSelfContactFactory
            )
        {
            m_uiSkypeSearchContactFactory = uiSkypeSearchContactFactory;
            m_actionableContactFactory = actionableContactFactory;
            m_detailedContactFactory = detailedContactFactory;
            m_uiDetailedContactFactory = uiDetailedContactFactory;
            m_uiSkypeSelfContactFactory = uiSkypeSelfContactFactory;
        }

        #region Implementation of IContactFactory
        public IUIContact CreateSearchContact(ISkypeContact contact)
        {
            return m_uiSkypeSearchContactFactory(contact);
        }

        public IUIContact CreateSelfContact(ISkypeContact contact)
        {
            return m_uiSkypeSelfContactFactory(contact);
        }

        public IDetailedContact CreateDetailedContact(ISkypeContact contact, Action<string> action)
        {
            return m_detailedContactFactory(contact, action);
        }

        public IUIDetailedContact CreateUIDetailedContact(IDetailedContact contact)
        {
            return m_uiDetailedContactFactory(contact);
        }

        /// <summary>
        /// Uses the named delegate type declared on UIActionableContact rather than a Func, so the
        /// second constructor argument must match that signature.
        /// </summary>
        public IUIActionableContact CreateActionableContact(IUIContact uiContact, Action contactAction)
        {
            return m_actionableContactFactory(uiContact, contactAction);
        }
        #endregion
    }
}
