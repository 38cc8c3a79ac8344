/*
 * Real states rise from Free up to Offline, so comparing the numbers orders them, and Invalid (-1)
 * and None (0) sit below them all. The values have gaps, so stepping by one skips members. The
 * default value is None.
 */
namespace Contracts.Skype_Connector.Enums
{
    /// <summary>
    /// The contact availability
    /// From http://technet.microsoft.com/en-us/library/microsoft.rtc.collaboration.conversationinformationtype_members.aspx
    /// </summary>
    public enum SkypeContactAvailability
    {
        Invalid = -1,
        None = 0,
        Free = 3500,
        FreeIdle = 5000,
        Busy = 6500,
        BusyIdle = 7500,
        DoNotDisturb = 9500,
        TemporarilyAway = 12500,
        Away = 15500,
        Offline = 18500
    }
}
