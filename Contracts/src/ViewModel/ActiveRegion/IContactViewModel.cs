/*
 * Shows a contact as an image and three text lines, with a selection command and a default
 * address.
 */
using System.Windows.Input;
using System.Windows.Media;
using Contracts.Call_Manager.Interfaces;

namespace Contracts.ViewModel.ActiveRegion
{
    public interface IContactViewModel
    {
        /// <summary>
        /// contactAction is optional and is null when omitted.
        /// </summary>
        void SetContact(IUIContact contact, System.Action contactAction = null);
        string Id { get; }

        ICommand SelectionCommand { get; }
        ImageSource Image { get; set; }
        string Line1 { get; }
        string Line2 { get; set; }
        string Line3 { get; set; }
        string DefaultAddress { get; }
    }
}
