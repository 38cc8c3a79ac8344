namespace Contracts.ViewModel.ActiveRegion
{
    /// <summary>
    /// The active region: the active panel and the contact region beside it.
    /// </summary>
    public interface IActiveRegionViewModel
    {
        IActivePanelViewModel ActivePanelViewModel { get; }
        IContactRegionViewModel ContactRegionViewModel { get; }
    }
}
