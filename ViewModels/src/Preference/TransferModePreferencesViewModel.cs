/*
 * Backs the call-manager transfer page. TransferModeOption pairs a PrimaryTransferType with a
 * localised label and explanation. The view model offers Blind and Supervised, stores the chosen
 * type in ICallManagerPreferences on each change, and updates ModeNote to the chosen option's
 * explanation.
 */
using System;
using System.Collections.Generic;
using Contracts.Preference;
using Localisation.Globalisation;
using Utilities;
using Utilities.Windows;

namespace ViewModels.Preference
{
    public class TransferModeOption
    {
        public TransferModeOption(PrimaryTransferType mode, string label, string note)
        {
            Label = label;
            Note = note;
            Mode = mode;
        }

        public string Label { get; private set; }
        public string Note { get; private set; }
        public PrimaryTransferType Mode { get; private set; }
    }

    public class TransferModePreferencesViewModel : Observable, ICallManagerPreferencesViewModel
    {
        private readonly ICallManagerPreferences m_preferences;

        public TransferModePreferencesViewModel(IPreferenceManager preferenceManager, IResourceLookup resourceLookup)
        {
            m_preferences = preferenceManager.CallManagerPreferences;
            // Blind is added before Supervised, which fixes their order in TransferModes.
            m_modes.Add(new TransferModeOption(PrimaryTransferType.Blind, resourceLookup.Lookup("Preference_BlindTransferLabel"), resourceLookup.Lookup("Preference_BlindTransferExplanation")));
            m_modes.Add(new TransferModeOption(PrimaryTransferType.Supervised, resourceLookup.Lookup("Preference_SupervisedTransferLabel"), resourceLookup.Lookup("Preference_SupervisedTransferExplanation")));

            // If the stored type equals the field's default value, the setter sees no change and
            // skips UpdateNote. The explicit call after it makes sure the note is set at startup.
            CurrentTransferMode = m_preferences.PrimaryTransferType;
            UpdateNote();
        }

        public bool IsValid { get { return true; } }

        /// <summary>
        /// Lowest Order of the registered pages, so the preference window shows it first.
        /// </summary>
        public int Order { get { return 10; } }

        private readonly ObservableBag<TransferModeOption> m_modes = new ObservableBag<TransferModeOption>();

        public IEnumerable<TransferModeOption> TransferModes { get { return m_modes; } }

        private string m_modeNote;
        public string ModeNote
        {
            get { return m_modeNote; }
            private set { SetAndRaiseIfChanged(ref m_modeNote, value); }
        }

        private PrimaryTransferType m_currentTransferMode;
        public PrimaryTransferType CurrentTransferMode
        {
            get { return m_currentTransferMode; }
            set
            {
                // Only a real change reaches the preferences object and the note, so re-selecting
                // the same option does nothing.
                if (SetAndRaiseIfChanged(ref m_currentTransferMode, value))
                {
                    m_preferences.PrimaryTransferType = m_currentTransferMode;
                    UpdateNote();
                }
            }
        }

        private void UpdateNote()
        {
            // If the current type has no matching option, ModeNote becomes an empty string, not
            // null.
            var selectedMode = m_modes.FirstOrDefault(m => m.Mode == m_currentTransferMode);
            ModeNote = selectedMode != null ? selectedMode.Note : String.Empty;
        }
    }
}
