namespace Localisation.Globalisation
{
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.Linq;

	/// <summary>
	/// Handles switching between culture information for localising view text.
	/// </summary>
	internal class LanguageSwitcher : ILanguageSwitcher
	{
		#region Fields

		private readonly IEnumerable<Language> m_languages;

		private Language m_currentLanguage;

		#endregion Fields

		/// <summary>
		/// Initialises a new instance of the <see cref="LanguageSwitcher"/> class.
		/// </summary>
		/// <param name="languages">Collection of languages to switch between</param>
		public LanguageSwitcher(IEnumerable<Language> languages)
		{
			m_languages = languages;
		}

		#region ILanguageSwitcher specific

		/// <inheritdoc cref="ILanguageSwitcher"/>
		public event EventHandler LanguageChanged;

		/// <inheritdoc cref="ILanguageSwitcher"/>
		public void ChangeLanguage(string ietfCode)
		{
			// Choosing the current code again, in any case, returns early without raising
			// LanguageChanged.
			if(m_currentLanguage != null && m_currentLanguage.IetfCode.Equals(ietfCode, StringComparison.OrdinalIgnoreCase))
			{
				return;
			}

			// Unlike the check above, this match is case-sensitive, and SingleOrDefault throws if
			// two languages share the code.
			Language matchingLanguage = m_languages.SingleOrDefault(t => t.IetfCode == ietfCode);

			if(matchingLanguage == null)
			{
				throw new ArgumentException(string.Format("Language switcher does not contain culture information for [IETF={0}]", ietfCode));
			}

			// Set before raising the event so handlers read the new CurrentLanguage.
			m_currentLanguage              = matchingLanguage;
			// Applies to threads in the app domain that have not set their own UI culture.
			CultureInfo.DefaultThreadCurrentUICulture = m_currentLanguage.Culture;

			OnLanguageChanged();
		}

		/// <inheritdoc cref="ILanguageSwitcher"/>
		public IEnumerable<Language> Languages
		{
			get { return m_languages; }
		}

		/// <inheritdoc cref="ILanguageSwitcher"/>
		public Language CurrentLanguage
		{
			get { return m_currentLanguage; }
		}

		#endregion ILanguageSwitcher specific

		/// <summary>
		/// Called when the language has changed - raises the <see cref="LanguageChanged"/>
		/// event.
		/// </summary>
		protected virtual void OnLanguageChanged()
		{
			if(LanguageChanged != null)
			{
				LanguageChanged(this, EventArgs.Empty);
			}
		}
	}
}
