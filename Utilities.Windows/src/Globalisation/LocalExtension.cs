using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows.Markup.Primitives;
using Localisation.Globalisation;

namespace Utilities.Windows.Globalisation
{
	/// <summary>
	/// Provides a mark-up extension for localising WPF controls.
	/// </summary>
	[MarkupExtensionReturnType(typeof(string))]
	public class LocalExtension : MarkupExtension
	{
		/// <summary>
		/// Constructor allowing the key to be specified.
		/// </summary>
		/// <param name="key">The key to use for looking up the localised resource.</param>
		public LocalExtension(string key)
		{
			Key = key;
		}

		/// <summary>
		/// Gets or sets the key to use when identifying the localised resource.
		/// </summary>
		[ConstructorArgument("key")]
		public string Key { get; set; }

		/// <summary>
		/// Gets or sets an optional <see cref="IValueConverter"/> that can be used to
		/// manipulate the localised text.
		/// </summary>
		public IValueConverter Converter { get; set; }

		/// <summary>
		/// Gets or sets the optional fallback text to use if there is no localised
		/// resource for the specified key.
		/// </summary>
		public string Fallback { get; set; }

		/// <summary>
		/// Provides the value represented by the localisation extension.
		/// </summary>
		public override object ProvideValue(System.IServiceProvider serviceProvider)
		{
			// With no key there is nothing to look up, so the fallback text (possibly null) is
			// returned directly and no binding is made.
			if (Key == null)
			{
				return Fallback;
			}

			// return the result of the binding to the Value property of the translator for this key
			return new LocalBinding(Key, "Value")
			{
				Source = new Translator(Key),
				Mode = BindingMode.OneWay,
				Converter = Converter,
				FallbackValue = Fallback
			}.ProvideValue(serviceProvider);
		}

        /// <summary>
        /// Gets the key from an element where it was assigned using the localisation extension.
        /// </summary>
        internal static string GetKey(UIElement element)
        {
			foreach (MarkupProperty markupProperty in MarkupWriter.GetMarkupObjectFor(element).Properties)
			{
				// Only dependency properties can carry a binding, so plain CLR properties are
				// skipped.
				if (markupProperty.DependencyProperty != null)
				{
					var localBinding = BindingOperations.GetBindingBase(element, markupProperty.DependencyProperty) as LocalBinding;
					if (localBinding != null)
					{
						if (!string.IsNullOrWhiteSpace(localBinding.Key))
						{
							return localBinding.Key;
						}
					}
				}
			}

			return null;
        }

		/// <summary>
		/// <see cref="Binding"/> specialisation that identifies the key that was used when creating the binding.
		/// </summary>
		internal class LocalBinding : Binding
		{
			/// <summary>
			/// Constructor
			/// </summary>
			/// <param name="key">The key for the localised text.</param>
			/// <param name="path">See <see cref="Binding.Path"/>.</param>
			public LocalBinding(string key, string path)
				: base(path)
			{
				Key = key;
			}

			/// <summary>
			/// Gets the key that this <see cref="Binding"/> was created for.
			/// </summary>
			public string Key { get; private set; }
		}
	}
}
