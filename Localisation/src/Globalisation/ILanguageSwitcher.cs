/*
 * Switches the UI language by IETF code, exposes the available and current languages, and raises
 * LanguageChanged.
 */
using System;
using System.Collections.Generic;

namespace Localisation.Globalisation
{
    public interface ILanguageSwitcher
    {
        void ChangeLanguage(string ietfCode);
        Language CurrentLanguage { get; }
        IEnumerable<Language> Languages { get; }

        event EventHandler LanguageChanged;
    }
}
