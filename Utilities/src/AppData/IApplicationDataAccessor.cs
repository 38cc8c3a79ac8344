/*
 * Contract for loading the application data record and saving it, encrypted by default.
 */
namespace Utilities.AppData
{
    public interface IApplicationDataAccessor
    {
        ApplicationData LoadApplicationData();
        void SaveApplicationData(ApplicationData applicationData, ContentType contentType = ContentType.EncryptedContent);
    }
}
