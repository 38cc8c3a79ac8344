/*
 * Main menu action with no label, shown by the HelpGlyph icon at priority 800, that opens help
 * when run.
 */
using Contracts;
using Contracts.Help;
using Utilities.Windows.Controls;
using ViewModels.ContextualAction;

namespace ViewModels.MainWindow.Actions
{
    public class HelpAction: ContextualAction.ContextualAction, IMainMenuAction
    {
        private readonly ILogger m_logger;
        private readonly IHelpViewer m_helpViewer;

        public HelpAction(ILogger logger, IHelpViewer helpViewer)
            :base(string.Empty,
                    string.Empty,
                    ActionEmphasis.Neutral,
                    ActionGroup.Primary,
                    800,
                    null,
                    null,
                    "HelpGlyph",
                    "Show Help Action",
                    null,
                    true,
                    true)
        {
            m_logger = logger;
            m_helpViewer = helpViewer;

            IsPlaced = true;
            IsVisible = true;
        }

        protected override void Execute()
        {
            // Requests help with topic id 0 rather than a specific topic.
            m_helpViewer.ShowHelp(0);
        }
    }
}
