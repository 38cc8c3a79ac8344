using System;
using System.Collections.Generic;
using System.Windows;

namespace Views.WPF
{
    // Source: http://blogs.msdn.com/b/wpfsdk/archive/2007/01/16/resourcedictionary-and-uris-part-2-bamllookup.aspx

    // This class avoids loading the same dictionary (by Uri) multiple times,
    // by keeping a table of weak references to loaded dictionary instances.
    // It automatically re-loads the dictionaries if they have been garbage collected.
    // This is only a problem when your dictionary has a code-behind page that registers
    // event listeners (when the dictionary is loaded multiple times, handlers would
    // get registered to new instances, instead of the original one.
    //
    // SLIGHT MODIFICATION:
    // Instead of creating new instances of the merged dictionaries,
    // we add existing instances to the class. This is more in line with
    // the .NET Resource conventions, where accessing the same dictionary
    // from multiple places will return the same instance.
    public class SharedResourceDictionary : ResourceDictionary
    {
        /// <summary>
        /// Keyed by normalized URI with case ignored. Weak references let a dictionary that is no
        /// longer used be collected and loaded again on its next use.
        /// </summary>
        private static readonly Dictionary<string, WeakReference<ResourceDictionary>> m_sharedDictionaries =
            new Dictionary<string, WeakReference<ResourceDictionary>>(
                StringComparer.OrdinalIgnoreCase);

        private Uri m_sourceUri;

        /// <summary>
        /// Hides the base Source rather than overriding it, so caching happens only when Source is
        /// set through this type.
        /// </summary>
        public new Uri Source
        {
            get { return m_sourceUri; }
            set
            {
                m_sourceUri = value;
                string uriKey = GetNormalizedUriKey(value);
                ResourceDictionary rd;
                // A live cached instance is merged in instead of loading the file again. An entry
                // that has been collected falls through and is replaced by this instance.
                if (m_sharedDictionaries.ContainsKey(uriKey) && m_sharedDictionaries[uriKey].TryGetTarget(out rd))
                {
                    MergedDictionaries.Add(rd);
                }
                else
                {
                    base.Source = value;
                    m_sharedDictionaries[uriKey] = new WeakReference<ResourceDictionary>(this);
                }
            }
        }
        
        /// <summary>
        /// Yields only dictionaries that are still alive. It runs lazily, so setting any Source
        /// while enumerating changes the table and breaks the enumeration.
        /// </summary>
        public static IEnumerable<ResourceDictionary> GetMergedDictionaries()
        {
            foreach (WeakReference<ResourceDictionary> wr in m_sharedDictionaries.Values)
            {
                ResourceDictionary rd;
                if (wr.TryGetTarget(out rd))
                {
                    yield return rd;
                }
            }
        }

        public override string ToString()
        {
            return m_sourceUri.ToString();
        }

        private string GetNormalizedUriKey(Uri value)
        {
            // If this a pack URI return it
            if (value.IsAbsoluteUri && value.Scheme == System.IO.Packaging.PackUriHelper.UriSchemePack)
            {
                return value.OriginalString;
            }

            // this is a relative URI, build a full URI
            Uri baseUri = ((System.Windows.Markup.IUriContext) this).BaseUri;

            // Without a base URI the relative text itself is the key, so equal relative strings
            // share one entry whichever file uses them.
            if (baseUri == null)
            {
                return value.OriginalString;
            }

            return new Uri(baseUri, value).OriginalString;
        }
    }
}
