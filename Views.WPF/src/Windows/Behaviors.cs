using System.Collections.Generic;
using System.Windows.Interactivity;

namespace Views.WPF.Windows
{
    /// <summary>
    /// A collection of all the behaviours applied to a control, wired up to fake the collection-like properties in Xaml
    /// http://stackoverflow.com/questions/9715269/windows-phone-behaviors-multiple-collections/
    /// </summary>
    public class Behaviors : List<Behavior> { }
}
