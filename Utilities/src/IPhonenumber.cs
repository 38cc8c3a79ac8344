/*
 * Read-only parts of a telephone number: country code, area code, local number and dialing prefix.
 */
namespace Utilities
{
    public interface IPhonenumber
    {
        string AreaCode { get; }
        int CountryCode { get; }
        string LocalNumber { get; }
        string NationalDirectDialingPrefix { get; }
    }
}
