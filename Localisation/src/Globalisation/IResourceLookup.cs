using System;

namespace Localisation.Globalisation
{
    public interface IResourceLookup
    {
        string Lookup(string key);
        string Lookup(string key, string defaultValue);
        /// <summary>
        /// An object[] argument fills several placeholders. A null argument returns the text
        /// unformatted.
        /// </summary>
        string Lookup(string key, object substitutionParameter);
        /// <summary>
        /// Fills the placeholders {0} and {1} with the two parameters.
        /// </summary>
        string Lookup(string key, object substitutionParameter0, object substitutionParameter1);
        void AddResources(Type resourcesType, string resourceGroupId);
    }
}
