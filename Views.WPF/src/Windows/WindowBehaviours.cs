using System.Windows;
using System.Windows.Interactivity;

namespace Views.WPF.Windows
{
    /// <summary>
    /// Hosts the Behaviors and Triggers attached properties, so a style or a window can attach a
    /// list of behaviours or triggers in Xaml, e.g. a Setter of WindowBehaviours.Behaviors with a
    /// Behaviors list. Setting a list attaches each of its items to the element; replacing the list
    /// detaches the items of the old one.
    /// </summary>
    public class WindowBehaviours
    {
        public static readonly DependencyProperty BehaviorsProperty =
            DependencyProperty.RegisterAttached("Behaviors", typeof (Behaviors), typeof (WindowBehaviours),
                new PropertyMetadata(null, OnBehaviorsChanged));

        public static readonly DependencyProperty TriggersProperty =
            DependencyProperty.RegisterAttached("Triggers", typeof (Triggers), typeof (WindowBehaviours),
                new PropertyMetadata(null, OnTriggersChanged));

        public static void SetBehaviors(DependencyObject element, Behaviors value)
        {
            element.SetValue(BehaviorsProperty, value);
        }

        public static Behaviors GetBehaviors(DependencyObject element)
        {
            return (Behaviors) element.GetValue(BehaviorsProperty);
        }

        public static void SetTriggers(DependencyObject element, Triggers value)
        {
            element.SetValue(TriggersProperty, value);
        }

        public static Triggers GetTriggers(DependencyObject element)
        {
            return (Triggers) element.GetValue(TriggersProperty);
        }

        private static void OnBehaviorsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var oldBehaviors = e.OldValue as Behaviors;
            if (oldBehaviors != null)
            {
                oldBehaviors.ForEach(b => b.Detach());
            }

            var newBehaviors = e.NewValue as Behaviors;
            if (newBehaviors != null)
            {
                newBehaviors.ForEach(b => b.Attach(d));
            }
        }

        private static void OnTriggersChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var oldTriggers = e.OldValue as Triggers;
            if (oldTriggers != null)
            {
                oldTriggers.ForEach(t => t.Detach());
            }

            var newTriggers = e.NewValue as Triggers;
            if (newTriggers != null)
            {
                newTriggers.ForEach(t => t.Attach(d));
            }
        }
    }
}
