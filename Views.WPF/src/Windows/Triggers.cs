using System.Collections.Generic;
using System.Windows.Interactivity;

namespace Views.WPF.Windows
{
    /// <summary>
    /// A collection of all the triggers applied to a control, wired up to fake the collection-like properties in Xaml
    /// </summary>
    public class Triggers : List<TriggerBase> { }
}
