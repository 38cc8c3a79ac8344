/*
 * Exposes the active region view model and starts the main view model.
 */
namespace ViewModels.MainWindow
{
    using Contracts.ViewModel.ActiveRegion;

    public interface IMainViewModel
    {
        IActiveRegionViewModel ActiveRegionViewModel { get; }

        void Start();
    }
}
