/*
 * Names which contact list is on show; None means neither list is shown.
 */
namespace Contracts.EventBroker.Enum
{
    public enum DisplayedContactList
    {
        None,
        SearchContacts,
        GroupContacts
    }
}
