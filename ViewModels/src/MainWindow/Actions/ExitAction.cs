/*
 * Main menu action with high emphasis, priority 600 and the localised QuitLabel title. It can
 * always run, and running it starts application exit.
 */
using Contracts;
using Contracts.ExitApp;
using Localisation;
using Utilities.Windows.Controls;
using ViewModels.ContextualAction;

namespace ViewModels.MainWindow.Actions
{
	public class ExitAction : ContextualAction.ContextualAction, IMainMenuAction
	{
		private readonly IExitManager m_exitManager;

		public ExitAction(ILocalisation localisation, IExitManager exitManager)
			:base(localisation.Lookup("QuitLabel"),
					string.Empty,
					ActionEmphasis.High,
					ActionGroup.Primary,
					600,
                trackingName: "Exit Application Action",
                isPlaced: true,
                isVisible: true)
		{
			m_exitManager = exitManager;

			IsPlaced = true;
			IsVisible = true;
		}

        protected override bool CanExecute()
        {
            return true;
        }

        protected override void Execute()
        {
            m_exitManager.InitiateExit();
        }
	}
}
