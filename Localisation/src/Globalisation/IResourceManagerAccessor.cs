/*
 * Abstraction over a resource store that returns the object for a key.
 */
namespace Localisation.Globalisation
{
    internal interface IResourceManagerAccessor
    {
        object GetObject(string key);
    }
}
