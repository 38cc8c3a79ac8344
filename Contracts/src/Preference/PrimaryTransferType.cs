/*
 * Blind or supervised transfer; Blind is 0 and so the default value.
 */
namespace Contracts.Preference
{
    public enum PrimaryTransferType
    {
        Blind,
        Supervised
    }

}
