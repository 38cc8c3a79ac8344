/*
 * Holds the PrimaryTransferType, blind or supervised, as a read-write setting.
 */
namespace Contracts.Preference
{
    public interface ICallManagerPreferences
    {
        PrimaryTransferType PrimaryTransferType { get; set; }
    }
}
