/*
 * Picks the more recent of two tracking records, either of which may be null.
 */
namespace ApplicationCore.Authorization
{
    public interface IGraceFileEvaluator
    {
        NonLicensedTracking GetMostRecentFile(NonLicensedTracking file1, NonLicensedTracking file2);
    }
}
