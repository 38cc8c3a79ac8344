using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using Localisation.Globalisation;

namespace Utilities.Windows.Globalisation
{
	/// <summary>
	/// Provides static access to a centralised localiser, for when a markup extension can't be used.
	/// </summary>
	/// <remarks>
	/// This is necessary for strings used in code-behind scenarios and for strings
	/// that are too complex for WPF bindings (such as e.g. strings used for rendering in 3D).
	/// </remarks>
	public sealed class Localiser
	{
        /// <summary>
        /// This must be set through SetResourceLookup before any lookup at run time; there is no
        /// default.
        /// </summary>
        private static IResourceLookup m_resourceLookup;

		/// <summary>
		/// Gets the localised string for the specified key, or a placeholder value
		/// of <c>&lt;key&gt;</c> if used in the designer.
		/// </summary>
		/// <param name="key">The key to use for lookup.</param>
		/// <returns>The localised string.</returns>
		public static string GetLocalisedText(string key)
		{
            if (m_resourceLookup == null)
			{
				// In the designer no lookup is configured, so the key is shown in angle brackets.
				// For example, "Save" becomes "<Save>".
				if (DesignerProperties.GetIsInDesignMode(new DependencyObject()))
				{
					return string.Format("<{0}>", key);
				}
				// Outside the designer, a missing lookup is a startup-order error and is reported
				// loudly rather than hidden.
				throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, "Attempting to retrieve localised text for key '{0}' when the resource manager instance has not been set.", key));
			}

            return m_resourceLookup.Lookup(key);
		}

        /// <summary>
        /// Null is rejected so that a later lookup cannot fail with a less clear error. A second
        /// call replaces the earlier instance.
        /// </summary>
        public static void SetResourceLookup(IResourceLookup resourceLookup)
		{
            if (resourceLookup == null)
                throw new ArgumentNullException(nameof(resourceLookup));

            m_resourceLookup = resourceLookup;
        }
	}
}
