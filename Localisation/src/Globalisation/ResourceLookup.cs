/*
 * Resolves localised strings from named resource groups, each registered through AddResources and
 * backed by a ResourceManager over the given type. A bare key is looked up in the group
 * "DefaultResourceGroup", and a "group:id" key is looked up in the named group. The substitution
 * overloads fall back to the key itself as text, then fill its placeholders with string.Format. A
 * group must be added before it is looked up; otherwise a missing-group marker string is returned.
 */
using System;
using System.Collections.Generic;

namespace Localisation.Globalisation
{
    public class ResourceLookup : IResourceLookup
    {
        private const string m_defaultResourceGroup = "DefaultResourceGroup";
       
        private readonly Dictionary<string, IResourceManagerAccessor> m_resourceManagers
            = new Dictionary<string, IResourceManagerAccessor>();

        public string Lookup(string key)
        {
            return Lookup(key, null);
        }

        public string Lookup(string key, string defaultValue)
        {
            // A null or empty key returns the supplied default without any lookup.
            if (string.IsNullOrEmpty(key)) return defaultValue;
           
            var resourceGroup = m_defaultResourceGroup;
            var resourceId = key;

            var parts = key.Split(':');
            // "Menu:Save" gives group "Menu" and id "Save"; "a:b:c" splits into three parts and
            // throws.
            if (parts.Length > 2) { throw new ArgumentException(string.Format("Resource key cannot be determined - {0} contains more than one id separator (:) ", key)); }
            if (parts.Length == 2)
            {
                resourceGroup = parts[0];
                resourceId = parts[1];
            }

            IResourceManagerAccessor manager;
            if (m_resourceManagers.TryGetValue(resourceGroup, out manager))
            {
                var lookupVal = (string) manager.GetObject(resourceId);
                // A null or empty resource value falls back to defaultValue.
                return !string.IsNullOrEmpty(lookupVal) ? lookupVal : defaultValue;
            }

            return string.Format("!![{0} MISSING]!!", resourceGroup);
        }
       
        public string Lookup(string key, object substitutionParameter)
        {
            if (string.IsNullOrWhiteSpace(key)) return string.Empty;
            
            var unformattedText = Lookup(key, key);

            if (substitutionParameter == null) return unformattedText;
            // An object[] argument is spread so that its elements fill {0}, {1} and so on; any
            // other object fills only {0}.
            return !(substitutionParameter is object[])
                        ? string.Format(unformattedText, substitutionParameter)
                        : string.Format(unformattedText, (object[])substitutionParameter);
        }

        public string Lookup(string key, object substitutionParameter0, object substitutionParameter1)
        {
            return Lookup(key, new[] { substitutionParameter0, substitutionParameter1 });
        }
      
        public void AddResources(Type resourcesType, string resourceGroupId)
        {
            if (string.IsNullOrEmpty(resourceGroupId)) throw new ArgumentException("Resource id cannot be null, empty or contain only whitespace.");

            // Dictionary.Add throws if the group id is already registered.
            m_resourceManagers.Add(resourceGroupId, new ResourceManagerAccessor(resourcesType));
        }
    }
}
