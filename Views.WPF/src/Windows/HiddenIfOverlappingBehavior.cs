/*
 * Hides the attached element whenever its rendered bounds overlap those of a Target element. The
 * LayoutUpdated events of both elements run the same check, so moving or resizing either one
 * re-evaluates the overlap. The element is set to Hidden rather than Collapsed, so it keeps its
 * layout space and shows again when the overlap ends. An element that is already Collapsed is left
 * alone.
 */
using System;
using System.Windows;
using System.Windows.Interactivity;
using System.Windows.Media;

namespace Views.WPF.Windows
{
    public class HiddenIfOverlappingBehavior : Behavior<FrameworkElement>
    {
        private FrameworkElement m_targetElement;

        public static readonly DependencyProperty TargetProperty =
            DependencyProperty.Register("Target", typeof (FrameworkElement),
                typeof (HiddenIfOverlappingBehavior), new PropertyMetadata(null, OnTargetChanged));

        public FrameworkElement Target
        {
            get { return (FrameworkElement) GetValue(TargetProperty); }
            set { SetValue(TargetProperty, value); }
        }

        protected override void OnAttached()
        {
            AssociatedObject.LayoutUpdated += OnLayoutUpdated;
        }

        protected override void OnDetaching()
        {
            AssociatedObject.LayoutUpdated -= OnLayoutUpdated;
        }

        private void OnLayoutUpdated(object sender, EventArgs e)
        {
            if (AssociatedObject == null || m_targetElement == null)
            {
                return;
            }

            if (AssociatedObject.Visibility == Visibility.Collapsed)
            {
                return;
            }

            // Descendant bounds cover each element's rendered content in its own coordinates. The
            // target's bounds are then mapped into this element's space so the two rectangles can
            // be compared. For example, a target of (0,0,50,20) that sits 40 units to the right
            // becomes (40,0,50,20), which overlaps a 60-wide element.
            Rect otherBounds = VisualTreeHelper.GetDescendantBounds(m_targetElement);
            Rect thisBounds = VisualTreeHelper.GetDescendantBounds(AssociatedObject);

            otherBounds = m_targetElement.TransformToVisual(AssociatedObject).TransformBounds(otherBounds);
            AssociatedObject.Visibility = otherBounds.IntersectsWith(thisBounds)
                ? Visibility.Hidden
                : Visibility.Visible;
        }

        /// <summary>
        /// Moves the LayoutUpdated subscription from the old target to the new one, so only the
        /// current target triggers checks; setting null just unsubscribes.
        /// </summary>
        private static void OnTargetChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            HiddenIfOverlappingBehavior behavior = (HiddenIfOverlappingBehavior) d;
            if (behavior.m_targetElement != null)
            {
                behavior.m_targetElement.LayoutUpdated -= behavior.OnLayoutUpdated;
            }

            behavior.m_targetElement = e.NewValue as FrameworkElement;

            if (behavior.m_targetElement != null)
            {
                behavior.m_targetElement.LayoutUpdated += behavior.OnLayoutUpdated;
            }
        }
    }
}
