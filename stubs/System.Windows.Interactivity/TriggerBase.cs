// Stand-in for System.Windows.Interactivity.TriggerBase (not served), written from the callers in 011_ViewsWPF,
// which only hold triggers in a list and attach them: Attach sets AssociatedObject and calls OnAttached,
// Detach calls OnDetaching and clears it.
namespace System.Windows.Interactivity
{
    public abstract class TriggerBase : DependencyObject
    {
        private DependencyObject m_associatedObject;

        protected DependencyObject AssociatedObject
        {
            get { return m_associatedObject; }
        }

        public void Attach(DependencyObject dependencyObject)
        {
            if (dependencyObject == m_associatedObject)
            {
                return;
            }

            if (m_associatedObject != null)
            {
                throw new InvalidOperationException("The trigger is already attached to another element.");
            }

            m_associatedObject = dependencyObject;
            OnAttached();
        }

        public void Detach()
        {
            if (m_associatedObject == null)
            {
                return;
            }

            OnDetaching();
            m_associatedObject = null;
        }

        protected virtual void OnAttached()
        {
        }

        protected virtual void OnDetaching()
        {
        }
    }
}
