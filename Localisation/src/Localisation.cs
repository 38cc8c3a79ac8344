/*
 * Serves localised strings by passing every lookup to IResourceLookup. When Autofac starts it, it
 * adds the default resources under the group name "DefaultResourceGroup" and then switches to the
 * configured language, if one is set.
 */
using Autofac;
using Localisation.Globalisation;
using Localisation.Properties;

namespace Localisation
{
    internal class Localisation : ILocalisation, IStartable
    {
        public Localisation(IResourceLookup resourceLookup, Contracts.IConsoleOptions options, ILanguageSwitcher switcher)
        {
            m_resourceLookup = resourceLookup;
            m_options = options;
            m_switcher = switcher;
        }

        public string Lookup(string key)
        {
            return m_resourceLookup.Lookup(key);
        }

        public string Lookup(string key, string defaultValue)
        {
            return m_resourceLookup.Lookup(key, defaultValue);
        }

        public void Start()
        {
            // Resources are added before any language change, so the switch below applies to
            // groups that are already loaded.
            m_resourceLookup.AddResources(typeof (Resources), "DefaultResourceGroup");

            if (!string.IsNullOrWhiteSpace(m_options.Language))
            {
                m_switcher.ChangeLanguage(m_options.Language);
            }
        }

        private readonly IResourceLookup m_resourceLookup;
        private readonly Contracts.IConsoleOptions m_options;
        private readonly ILanguageSwitcher m_switcher;
    }
}
