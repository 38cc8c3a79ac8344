using Contracts.Call_Manager.Interfaces;

namespace Contracts.ViewModel.ActiveRegion
{
    /// <summary>
    /// Contact groups and the contacts of the selected group. Setting SelectedGroup runs the
    /// group's action, and setting SelectedContact runs the contact's selection command.
    /// </summary>
    public interface IGroupContactsViewModel
    {
        ContactGroupAddedArg SelectedGroup { get; set; }
        IContactViewModel SelectedContact { get; set; }
    }
}
