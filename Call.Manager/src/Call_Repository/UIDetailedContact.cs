/*
 * Display model of a detailed contact: it wraps the contact in a UIDetailedContactCard, copies the
 * three notes, and builds the endpoint entries when constructed. Hashing and equality depend only
 * on the wrapped contact.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Contracts.Call_Manager.Interfaces;
using Contracts.Skype_Connector.Enums;

namespace Call.Manager.Call_Repository
{
    internal class UIDetailedContact : IUIDetailedContact, IEquatable<IUIDetailedContact>
    {
        #region Implementation of IUIDetailedContact

        public IUIContact Contact { get; }
        public string Note1 { get; }
        public string Note2 { get; }
        public string Note3 { get; }
        public IEnumerable<IUIActionableEndpoint> EndPoints { get; }
        #endregion

        public UIDetailedContact(IDetailedContact contact)
        {
            Contact = new UIDetailedContactCard(contact.Contact);
            Note1 = contact.Note1;
            Note2 = contact.Note2;
            Note3 = contact.Note3;
            EndPoints = FilterAndSortEndpoints(contact);
        }

        private IEnumerable<IUIActionableEndpoint> FilterAndSortEndpoints(IDetailedContact contact)
        {
            // Deferred query: it keeps only number endpoints, wraps each one with an action that
            // passes its URI to the contact's endpoint callback, and sorts them by priority.
            // OrderBy is stable, so entries with equal priorities keep their source order.
            var actionableEndpoints =
                contact.Contact.ContactEndpoints.Where(n => UIActionableEndpoint.IsNumber(n.Type))
                    .Select(
                        e =>
                            new UIActionableEndpoint(e, () => { contact.ContactEndpointAction(e.Uri); }))
                    .OrderBy(o => o.Priority);

            var email = contact.Contact.EMailAddress;
            // With no e-mail address the lazy query is returned as it is, so each enumeration
            // rereads the endpoints and creates new entry objects.
            if (string.IsNullOrWhiteSpace(email))
            {
                return actionableEndpoints;
            }

            // The query is turned into a list so the e-mail entry can be appended after the sorted
            // numbers, all of which have lower priorities.
            var listWithEmail = actionableEndpoints.ToList();
            listWithEmail.Add(new UIActionableEndpoint(email, SkypeContactEndpointType.Email, () => { contact.ContactEndpointAction(email); }));
            return listWithEmail;
        }

        #region Equality

        public override int GetHashCode()
        {
            return Contact.Id.GetHashCode();
        }

        public bool Equals(IUIDetailedContact other)
        {
            return other?.Contact != null && Contact.Equals(other.Contact);
        }

        public override bool Equals(object obj)
        {
            // A call contact is compared with this instance's Contact by that type's own Equals.
            // Any other object is equal only if it is a UIDetailedContact whose Contact is equal
            // to this one.
            var uiSkypeCallContact = obj as UISkypeCallContact;
            if (uiSkypeCallContact != null)
            {
                return uiSkypeCallContact.Equals(Contact);
            }

            var uiDetailedContact = obj as UIDetailedContact;
            return uiDetailedContact != null && Equals(uiDetailedContact);
        }
        #endregion

        public override string ToString()
        {
            return Contact.ToString();
        }
    }
}
