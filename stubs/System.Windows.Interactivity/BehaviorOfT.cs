// Stand-in for System.Windows.Interactivity.Behavior<T> (not served), written from the callers in Views.WPF:
// the typed form of Behavior, whose AssociatedObject is the element it is attached to.
namespace System.Windows.Interactivity
{
    public abstract class Behavior<T> : Behavior where T : DependencyObject
    {
        protected Behavior()
            : base(typeof(T))
        {
        }

        protected new T AssociatedObject
        {
            get { return (T)base.AssociatedObject; }
        }
    }
}
