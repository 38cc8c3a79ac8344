/*
 * Wraps a ResourceManager built from a resource type so that ResourceLookup can read objects by
 * key through IResourceManagerAccessor.
 */
using System;
using System.Resources;

namespace Localisation.Globalisation
{
    internal class ResourceManagerAccessor : IResourceManagerAccessor
    {
        private readonly ResourceManager m_resourceManager;

        public ResourceManagerAccessor(Type resourceType)
        {
            m_resourceManager = new ResourceManager(resourceType);
        }

        public object GetObject(string key)
        {
            return m_resourceManager.GetObject(key);
        }
    }
}
