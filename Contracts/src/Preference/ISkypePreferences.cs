/*
 * Holds the BlindTransferMode, Safe or Standard, as a read-write setting.
 */
namespace Contracts.Preference
{
    public interface ISkypePreferences
    {
        BlindTransferMode BlindTransferMode { get; set; }
    }
}
