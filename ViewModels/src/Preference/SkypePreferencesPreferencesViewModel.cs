/*
 * Backs the Skype preferences page. BlindTransferModeOption pairs a BlindTransferMode with a
 * localised label and explanation. The view model lists the Safe and Standard options, writes the
 * selected mode straight to ISkypePreferences, and keeps ModeNote equal to the explanation of the
 * selected option.
 */
using System;
using System.Collections.Generic;
using Contracts.Call_Manager.Interfaces;
using Contracts.Preference;
using Localisation.Globalisation;
using Utilities;
using Utilities.Windows;

namespace ViewModels.Preference
{
    public class BlindTransferModeOption
    {
        public BlindTransferModeOption(BlindTransferMode mode, string label, string note)
        {
            Label = label;
            Note = note;
            Mode = mode;
        }

        public string Label { get; private set; }
        public string Note { get; private set; }
        public BlindTransferMode Mode { get; private set; }
    }

    public class SkypePreferencesPreferencesViewModel : Observable, ISkypePreferencesPreferencesViewModel
    {
        private readonly ISkypePreferences m_preferences;

        public SkypePreferencesPreferencesViewModel(IPreferenceManager preferenceManager, IResourceLookup resourceLookup)
        {
            m_preferences = preferenceManager.SkypePreferences;
            // Options are added in display order, Safe first.
            m_modes.Add(new BlindTransferModeOption(BlindTransferMode.Safe, resourceLookup.Lookup("Preference_SafeTransferLabel"), resourceLookup.Lookup("Preference_SafeTransferExplanation")));
            m_modes.Add(new BlindTransferModeOption(BlindTransferMode.Standard, resourceLookup.Lookup("Preference_NonSafeTransferLabel"), resourceLookup.Lookup("Preference_NonSafeTransferExplanation")));

            // The setter writes back and refreshes the note only when the stored mode differs from
            // the field's default enum value. UpdateNote is therefore called again so the note is
            // filled in either case.
            CurrentTransferMode = m_preferences.BlindTransferMode;
            UpdateNote();
        }

        public bool IsValid { get { return true; } }

        /// <summary>
        /// Second page among the four registered (10, 20, 30, 40).
        /// </summary>
        public int Order { get { return 20; } }

        private readonly ObservableBag<BlindTransferModeOption> m_modes = new ObservableBag<BlindTransferModeOption>();

        public IEnumerable<BlindTransferModeOption> TransferModes { get { return m_modes; } }

        private string m_modeNote;
        public string ModeNote 
        { 
            get { return m_modeNote; } 
            private set { SetAndRaiseIfChanged(ref m_modeNote, value); } 
        }

        private BlindTransferMode m_currentTransferMode;
        public BlindTransferMode CurrentTransferMode
        {
            get { return m_currentTransferMode; }
            set 
            { 
                // A real change is written to the preferences first, and then the note follows the
                // new selection.
                if(SetAndRaiseIfChanged(ref m_currentTransferMode, value))
                {
                    m_preferences.BlindTransferMode = m_currentTransferMode;
                    UpdateNote();
                }
            }
        }

        private void UpdateNote()
        {
            // A mode not among the two options gives an empty note.
            var selectedMode = m_modes.FirstOrDefault(m => m.Mode == m_currentTransferMode);
            ModeNote = selectedMode != null ? selectedMode.Note : String.Empty;
        }
    }
}
