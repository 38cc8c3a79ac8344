/*
 * Endpoint kinds run from 0 for WorkPhone to 6 for Email, and Invalid is -1. The default value is
 * therefore WorkPhone.
 */
namespace Contracts.Skype_Connector.Enums
{
    public enum SkypeContactEndpointType
    {
        Invalid = -1,
        WorkPhone = 0,
        MobilePhone = 1,
        HomePhone = 2,
        OtherPhone = 3,
        Lync = 4,
        VoiceMail = 5,
        Email = 6
    }
}
