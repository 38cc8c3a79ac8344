/*
 * Immutable layout snapshots that the layout states hand to one another on each transition, each
 * holding some mix of a primary call, a related call, a related contact with its selected
 * endpoint, and a menu builder. Most constructors take an existing context, carry over some of its
 * properties, drop others and supply the rest from arguments, which mirrors the move from one
 * layout to the next. Every constructor takes the menu builder as an argument rather than copying
 * it from the source context. Properties are get-only, so the references a context holds cannot be
 * reassigned after construction.
 */
using Call.Manager.Call_Repository;
using Call.Manager.LayoutStateMachine.MenuBuilder;
using Contracts.Call_Manager.Interfaces;

namespace Call.Manager.LayoutStateMachine.Contexts
{
    /// <summary>
    /// Holds a primary call alongside a contact chosen for it and the endpoint selected on that
    /// contact.
    /// </summary>
    internal class LayoutPrimaryWithRelatedContactContext
    {
        public ISkypeCall PrimaryCall { get; }
        public IDetailedContact RelatedContact { get; }
        public string SelectedEndpoint { get; }
        public IMenuBuilder MenuBuilder { get; }

        /// <summary>
        /// Only PrimaryCall comes from the primary-only context; contact and endpoint are new.
        /// </summary>
        public LayoutPrimaryWithRelatedContactContext(LayoutPrimaryContext primary, IDetailedContact relatedContact, string selectedEndpoint, IMenuBuilder menuBuilder)
        {
            PrimaryCall = primary.PrimaryCall;
            RelatedContact = relatedContact;
            SelectedEndpoint = selectedEndpoint;
            MenuBuilder = menuBuilder;
        }

        /// <summary>
        /// Keeps PrimaryCall from a primary-plus-related-call context and drops its RelatedCall, so
        /// the related call is replaced by a contact.
        /// </summary>
        public LayoutPrimaryWithRelatedContactContext(LayoutPrimaryWithRelatedCallContext primary, IDetailedContact relatedContact, string selectedEndpoint, IMenuBuilder menuBuilder)
        {
            PrimaryCall = primary.PrimaryCall;
            RelatedContact = relatedContact;
            SelectedEndpoint = selectedEndpoint;
            MenuBuilder = menuBuilder;
        }

        /// <summary>
        /// Adds the given primary call to a contact-only context, keeping its contact and endpoint.
        /// </summary>
        public LayoutPrimaryWithRelatedContactContext(LayoutRelatedContactContext related, ISkypeCall primaryCall, IMenuBuilder menuBuilder)
        {
            PrimaryCall = primaryCall;
            MenuBuilder = menuBuilder;
            RelatedContact = related.RelatedContact;
            SelectedEndpoint = related.SelectedEndpoint;
        }

        /// <summary>
        /// Swaps in a new primary call while contact and endpoint stay as they were.
        /// </summary>
        public LayoutPrimaryWithRelatedContactContext(LayoutPrimaryWithRelatedContactContext context, ISkypeCall primaryCall, IMenuBuilder menuBuilder)
        {
            RelatedContact = context.RelatedContact;
            SelectedEndpoint = context.SelectedEndpoint;
            PrimaryCall = primaryCall;
            MenuBuilder = menuBuilder;
        }

        /// <summary>
        /// The source context supplies only PrimaryCall; contact and endpoint are both replaced.
        /// </summary>
        public LayoutPrimaryWithRelatedContactContext(LayoutPrimaryWithRelatedContactContext context, IDetailedContact relatedContact, string selectedEndpoint, IMenuBuilder menuBuilder)
        {
            RelatedContact = relatedContact;
            SelectedEndpoint = selectedEndpoint;
            MenuBuilder = menuBuilder;
            PrimaryCall = context.PrimaryCall;
        }

        /// <summary>
        /// Changes just the selected endpoint, keeping the primary call and contact.
        /// </summary>
        public LayoutPrimaryWithRelatedContactContext(LayoutPrimaryWithRelatedContactContext context, string selectedEndpoint, IMenuBuilder menuBuilder)
        {
            RelatedContact = context.RelatedContact;
            SelectedEndpoint = selectedEndpoint;
            MenuBuilder = menuBuilder;
            PrimaryCall = context.PrimaryCall;
        }
    }

    /// <summary>
    /// Holds a contact and its selected endpoint with no call attached.
    /// </summary>
    internal class LayoutRelatedContactContext
    {
        public IDetailedContact RelatedContact { get; }
        public string SelectedEndpoint { get; }
        public IMenuBuilder MenuBuilder { get; }

        public LayoutRelatedContactContext(IDetailedContact relatedContact, string selectedEndpoint, IMenuBuilder menuBuilder)
        {
            RelatedContact = relatedContact;
            SelectedEndpoint = selectedEndpoint;
            MenuBuilder = menuBuilder;
        }

        /// <summary>
        /// Drops the primary call from a primary-with-contact context, keeping contact and
        /// endpoint.
        /// </summary>
        public LayoutRelatedContactContext(LayoutPrimaryWithRelatedContactContext primary, IMenuBuilder menuBuilder)
        {
            MenuBuilder = menuBuilder;
            RelatedContact = primary.RelatedContact;
            SelectedEndpoint = primary.SelectedEndpoint;
        }

        /// <summary>
        /// Keeps the contact and replaces only the endpoint.
        /// </summary>
        public LayoutRelatedContactContext(LayoutRelatedContactContext context, string selectedEndpoint, IMenuBuilder menuBuilder)
        {
            RelatedContact = context.RelatedContact;
            SelectedEndpoint = selectedEndpoint;
            MenuBuilder = menuBuilder;
        }
    }

    /// <summary>
    /// Holds two calls at once, a primary call and a related call.
    /// </summary>
    internal class LayoutPrimaryWithRelatedCallContext
    {
        public ISkypeCall PrimaryCall { get; }
        public ISkypeCall RelatedCall { get; }
        public IMenuBuilder MenuBuilder { get; }

        public LayoutPrimaryWithRelatedCallContext(ISkypeCall primaryCall, ISkypeCall relatedCall, IMenuBuilder menuBuilder)
        {
            PrimaryCall = primaryCall;
            RelatedCall = relatedCall;
            MenuBuilder = menuBuilder;
        }

        /// <summary>
        /// Adds a related call to a primary-only context.
        /// </summary>
        public LayoutPrimaryWithRelatedCallContext(LayoutPrimaryContext context, ISkypeCall relatedCall, IMenuBuilder menuBuilder)
        {
            PrimaryCall = context.PrimaryCall;
            RelatedCall = relatedCall;
            MenuBuilder = menuBuilder;
        }

        /// <summary>
        /// Adds a primary call to a related-only context, keeping its related call.
        /// </summary>
        public LayoutPrimaryWithRelatedCallContext(LayoutRelatedCallContext context, ISkypeCall primaryCall, IMenuBuilder menuBuilder)
        {
            PrimaryCall = primaryCall;
            MenuBuilder = menuBuilder;
            RelatedCall = context.RelatedCall;
        }

        /// <summary>
        /// Keeps PrimaryCall and drops contact and endpoint, so the related contact is replaced by
        /// a related call.
        /// </summary>
        public LayoutPrimaryWithRelatedCallContext(LayoutPrimaryWithRelatedContactContext context, ISkypeCall relatedCall, IMenuBuilder menuBuilder)
        {
            PrimaryCall = context.PrimaryCall;
            RelatedCall = relatedCall;
            MenuBuilder = menuBuilder;
        }
    }

    /// <summary>
    /// Holds a related call with no primary call.
    /// </summary>
    internal class LayoutRelatedCallContext
    {
        public ISkypeCall RelatedCall { get; }
        public IMenuBuilder MenuBuilder { get; }

        public LayoutRelatedCallContext(ISkypeCall relatedCall, IMenuBuilder menuBuilder)
        {
            RelatedCall = relatedCall;
            MenuBuilder = menuBuilder;
        }

        /// <summary>
        /// Drops the primary call and keeps only the related one.
        /// </summary>
        public LayoutRelatedCallContext(LayoutPrimaryWithRelatedCallContext context, IMenuBuilder menuBuilder)
        {
            MenuBuilder = menuBuilder;
            RelatedCall = context.RelatedCall;
        }
    }

    /// <summary>
    /// Holds a primary call alone.
    /// </summary>
    internal class LayoutPrimaryContext
    {
        public ISkypeCall PrimaryCall { get; }
        public IMenuBuilder MenuBuilder { get; }

        public LayoutPrimaryContext(ISkypeCall primaryCall, IMenuBuilder menuBuilder)
        {
            PrimaryCall = primaryCall;
            MenuBuilder = menuBuilder;
        }

        /// <summary>
        /// Drops the related call and keeps only the primary one.
        /// </summary>
        public LayoutPrimaryContext(LayoutPrimaryWithRelatedCallContext context, IMenuBuilder menuBuilder)
        {
            PrimaryCall = context.PrimaryCall;
            MenuBuilder = menuBuilder;
        }
    }
}
