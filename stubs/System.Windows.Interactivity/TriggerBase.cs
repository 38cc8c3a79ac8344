// Stand-in for System.Windows.Interactivity.TriggerBase (not served), written from the callers in Views.WPF,
// which only hold triggers in a list and attach them: attaching and detaching work as for Behavior, to any element.
namespace System.Windows.Interactivity
{
    public abstract class TriggerBase : Behavior
    {
        protected TriggerBase()
            : base(typeof(DependencyObject))
        {
        }
    }
}
