/*
 * Groups the active region's three child view models (the active panel, the contact region and the
 * secondary-calls panel) into one object, so a view can reach each through a single property. All
 * three are taken in the constructor and never replaced afterwards.
 */
using Contracts.EventBroker;
using Contracts.ViewModel;
using Contracts.ViewModel.ActiveRegion;
using ViewModels.MainWindow.ActiveRegion.SecondaryCalls;

namespace ViewModels.MainWindow.ActiveRegion
{
    public class ActiveRegionViewModel : IActiveRegionViewModel
    {
        public ISecondaryCallsPanelViewModel SecondaryCallsPanelViewModel { get; }
        public IActivePanelViewModel ActivePanelViewModel { get; }
        public IContactRegionViewModel ContactRegionViewModel { get; }

        public ActiveRegionViewModel(IActivePanelViewModel activePanelViewModel, IContactRegionViewModel contactRegionViewModel, ISecondaryCallsPanelViewModel secondaryCallsPanelViewModel)
        {
            SecondaryCallsPanelViewModel = secondaryCallsPanelViewModel;
            ActivePanelViewModel = activePanelViewModel;
            ContactRegionViewModel = contactRegionViewModel;
        }
    }
}
