namespace ViewModels.MainWindow.ActiveRegion.SecondaryCalls
{
    using System.Collections.Generic;

    /// <summary>
    /// The held, ringback and recalled calls; selecting one runs its selection command.
    /// </summary>
    public interface ISecondaryCallsPanelViewModel
    {
        IEnumerable<ISecondaryCallViewModel> SecondaryCalls { get; }

        ISecondaryCallViewModel SelectedCall { get; set; }
    }
}
