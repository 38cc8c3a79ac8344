// Stand-in for System.Windows.Interactivity.Behavior (not served), written from the callers in Views.WPF.
// A behaviour is attached to one element at a time: Attach sets AssociatedObject and calls OnAttached,
// Detach calls OnDetaching and clears it.

namespace System.Windows.Interactivity
{
    public abstract class Behavior : DependencyObject
    {
        private readonly Type m_associatedType;
        private DependencyObject m_associatedObject;

        internal Behavior(Type associatedType)
        {
            m_associatedType = associatedType;
        }

        protected DependencyObject AssociatedObject
        {
            get { return m_associatedObject; }
        }

        /// <summary>
        /// Attaching to the element already held does nothing; a second element, or one of the wrong
        /// type, is refused.
        /// </summary>
        public void Attach(DependencyObject dependencyObject)
        {
            if (dependencyObject == m_associatedObject)
            {
                return;
            }

            if (m_associatedObject != null)
            {
                throw new InvalidOperationException("The behavior is already attached to another element.");
            }

            if (dependencyObject != null && !m_associatedType.IsInstanceOfType(dependencyObject))
            {
                throw new InvalidOperationException(string.Format("The behavior can only be attached to a {0}.", m_associatedType.Name));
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
