/*
 * Minimal string lookup by key, optionally with a default value.
 */
namespace Localisation
{
    public interface ILocalisation
    {
        string Lookup(string key);
        string Lookup(string key, string defaultValue);
    }
}
