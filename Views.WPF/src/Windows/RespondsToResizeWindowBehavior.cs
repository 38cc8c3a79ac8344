/*
 * Lets an element inside a window ask that window to resize. The element raises the bubbling
 * ResizeRequested event with the screen bounds it wants for itself, and the behavior on the window
 * turns that into new window bounds. The attached AllowedResize property limits which axes may
 * change and defaults to both. The element's current offset and size difference from the window
 * are measured and carried over, so the chrome around the element stays the same.
 */
using System.Windows;
using System.Windows.Interactivity;

namespace Views.WPF.Windows
{
    public class RespondsToResizeWindowBehavior : Behavior<Window>
    {
        public static readonly DependencyProperty AllowedResizeProperty =
            DependencyProperty.RegisterAttached("AllowedResize", typeof (ResizeDirection), typeof (RespondsToResizeWindowBehavior),
                new PropertyMetadata(ResizeDirection.WidthAndHeight));
        
        public static RoutedEvent ResizeRequested =
            EventManager.RegisterRoutedEvent("ResizeRequested",
                RoutingStrategy.Bubble, typeof (ResizeRequestedEventHandler), typeof (RespondsToResizeWindowBehavior));

        /// <summary>
        /// The delegate is kept so that RemoveHandler receives the same instance that AddHandler
        /// received.
        /// </summary>
        private ResizeRequestedEventHandler m_handler;

        public static void SetAllowedResize(Window element, ResizeDirection value)
        {
            element.SetValue(AllowedResizeProperty, value);
        }

        public static ResizeDirection GetAllowedResize(Window element)
        {
            return (ResizeDirection) element.GetValue(AllowedResizeProperty);
        }

        protected override void OnAttached()
        {
            m_handler = OnResizeRequested;
            AssociatedObject.AddHandler(ResizeRequested, m_handler);
        }

        protected override void OnDetaching()
        {
            AssociatedObject.RemoveHandler(ResizeRequested, m_handler);
            m_handler = null;
        }

        private void OnResizeRequested(object sender, ResizeRequestedEventArgs e)
        {
            var allowedResize = GetAllowedResize(AssociatedObject);
            // With None, every request is ignored.
            if (allowedResize == ResizeDirection.None)
            {
                return;
            }

            Rect originalSenderBounds = e.Sender.GetScreenBoundsInDip();
            Rect originalThisBounds = AssociatedObject.GetBoundsInDip();

            // asks for changes in dip units, but we need to make those changes to the window which has its own units
            var difference = originalSenderBounds.TopLeft - originalThisBounds.TopLeft;
            // Window size minus element size: the space around the element, which is kept fixed.
            double widthDifference = originalThisBounds.Width - originalSenderBounds.Width;
            double heightDifference = originalThisBounds.Height - originalSenderBounds.Height;

            // For example, a window at (100,100) sized 500x400 with the element on screen at
            // (110,140) sized 480x350: a request for (110,140) at 580x350 gives a window at
            // (100,100) sized 600x400.
            var requested = new Rect(
                e.NewBounds.Left - difference.X,
                e.NewBounds.Top - difference.Y,
                e.NewBounds.Width + widthDifference,
                e.NewBounds.Height + heightDifference);

            // Starts from the current bounds, so an axis that is not allowed keeps its position
            // and size.
            Rect newBounds = originalThisBounds;
            if (allowedResize == ResizeDirection.Width || allowedResize == ResizeDirection.WidthAndHeight)
            {
                newBounds.X = requested.X;
                newBounds.Width = requested.Width;
            }

            if (allowedResize == ResizeDirection.Height || allowedResize == ResizeDirection.WidthAndHeight)
            {
                newBounds.Y = requested.Y;
                newBounds.Height = requested.Height;
            }

            // Thresholds are used due to floating point inaccuracies.
            if ((originalThisBounds.TopLeft - newBounds.TopLeft).Length < 2d)
            {
                // If both corners moved less than 2 units, the request counts as no change and the
                // window is left untouched.
                if ((originalThisBounds.BottomRight - newBounds.BottomRight).Length < 2d)
                {
                    return;
                }
            }

            AssociatedObject.Left = newBounds.Left;
            AssociatedObject.Top = newBounds.Top;
            AssociatedObject.Width = newBounds.Width;
            AssociatedObject.Height = newBounds.Height;
        }
    }

    /// <summary>
    /// Carries the requesting element and the bounds it wants, in the same screen units that
    /// GetScreenBoundsInDip returns.
    /// </summary>
    public class ResizeRequestedEventArgs : RoutedEventArgs
    {
        public ResizeRequestedEventArgs(FrameworkElement sender, Rect newBounds)
            : base(RespondsToResizeWindowBehavior.ResizeRequested)
        {
            Sender = sender;
            NewBounds = newBounds;
        }

        public FrameworkElement Sender { get; private set; }
        public Rect NewBounds { get; set; }
    }
}
