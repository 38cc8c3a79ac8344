/*
 * JSON repository that can also write its object in encrypted form.
 */
namespace Utilities.AppData
{
    public interface IEncryptedJsonRepository<T> : IJsonRepository<T>
    {
        void SaveEncryptedJson(T objectToSave, bool verbose = false);
    }
}
