/*
 * Selects which contact ISkypeConversation.GetCallData returns: a participant or the park-for
 * contact.
 */
namespace Contracts.Skype_Connector.Enums
{
    public enum CallDataContactType
    {
        Participant,
        ParkForContact
    }
}
