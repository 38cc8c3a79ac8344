/*
 * Main menu action with no label, shown by the PreferencesGlyph icon at priority 700. When run, it
 * asks the interaction service to open the preferences.
 */
using Contracts;
using Utilities.Windows.Controls;
using ViewModels.ContextualAction;

namespace ViewModels.MainWindow.Actions
{
    public class PreferencesAction: ContextualAction.ContextualAction, IMainMenuAction
    {
        private readonly IInteractionRequestServiceInternal m_interactionRequestServiceInternal;

        public PreferencesAction(IInteractionRequestServiceInternal interactionRequestServiceInternal)
            :base(string.Empty,
                string.Empty,
                ActionEmphasis.Neutral,
                ActionGroup.Primary,
                700,
                null,
                null,
                "PreferencesGlyph",
                "Show Preferences Action",
                null,
                true,
                true)
        {
            m_interactionRequestServiceInternal = interactionRequestServiceInternal;

            IsPlaced = true;
            IsVisible = true;
        }

        /// <summary>
        /// No CanExecute override here, so whether the action can run is left to the base class.
        /// </summary>
        protected override void Execute()
        {
            m_interactionRequestServiceInternal.RequestChangePreferences();
        }
    }
}
