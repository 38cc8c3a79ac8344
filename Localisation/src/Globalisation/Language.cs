namespace Localisation.Globalisation
{
	using System;
	using System.Diagnostics;
	using System.Globalization;

	/// <summary>
	/// Represents a language that can be switched to by <see cref="ILanguageSwitcher"/>
	/// </summary>
	[DebuggerDisplay("Language [{IetfCode}]")]
	public class Language : IEquatable<Language>
	{
		/// <inheritdoc />
		public Language(string ietf, CultureInfo culture)
		{
			IetfCode = ietf;
			Culture  = culture;
		}

		/// <summary>
		/// .NET Culture associated with the language
		/// </summary>
		public CultureInfo Culture { get; set; }

		/// <summary>
		/// IETF code (i.e. en-GB, fr-FR, etc.)
		/// </summary>
		public string IetfCode { get; set; }

		/// <inheritdoc/>
		public override bool Equals(object other)
		{
			// Anything that is not a Language, including null, compares as unequal.
			return this.Equals(other as Language);
		}

		/// <inheritdoc/>
		public bool Equals(Language other)
		{
			// Codes match regardless of case, so "en-GB" equals "EN-gb"; a null other is never
			// equal.
			return other != null && string.Equals(IetfCode, other.IetfCode, StringComparison.OrdinalIgnoreCase);
		}

		/// <inheritdoc/>
		public override int GetHashCode()
		{
			// A language with no code hashes to zero instead of throwing.
			if(this.IetfCode == null)
			{
				return 0;
			}
			return this.IetfCode.GetHashCode();
		}
	}
}
