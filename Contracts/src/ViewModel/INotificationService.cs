using System.Collections.Generic;

namespace Contracts.ViewModel
{
    /// <summary>
    /// The notifications currently shown, one slice each.
    /// </summary>
    public interface INotificationService
    {
        IEnumerable<INotificationViewModel> Slices { get; }
    }
}
