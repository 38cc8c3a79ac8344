/*
 * Reads and writes values stored under the current user by key.
 */
namespace Utilities
{
    public interface IRegistryAccessor
    {
        void SetCurrentUserValue(string key, object value);
        bool TryGetCurrentUserValue<TValue>(string key, out TValue value);
    }
}
