/*
 * Loads and saves a single object of type T as JSON.
 */
namespace Utilities.AppData
{
    public interface IJsonRepository<T>
    {
        T LoadJson(bool verbose = false);
        void SaveJson(T objectToSave, bool verbose = false);
    }
}
