using System;
using System.Windows;

namespace Views.WPF.Windows
{
    public static class GeometryExtensions
    {
        /// <summary>
        /// Returns a string representation of the given point that is limited to 
        /// a single decimal point. Does not include the delimiting { and } braces.
        /// </summary>
        public static string ToShortString(this Point point)
        {
            // Formats with the current culture. For example, (3.14159, 2) gives "3.1, 2.0".
            return $"{point.X:0.0}, {point.Y:0.0}";
        }

        /// <summary>
        /// Returns a string representation of the given vector that is limited to 
        /// a single decimal point. Does not include the delimiting { and } braces.
        /// </summary>
        public static string ToShortString(this Vector vector)
        {
            return $"{vector.X:0.0}, {vector.Y:0.0}";
        }

        public static string ToShortString(this Rect rect)
        {
            return $"L={rect.Left:0.0}, T={rect.Top:0.0}, W={rect.Width:0.0}, H={rect.Height:0.0}";
        }

        /// <summary>
        /// Relative coordinates scale with the size: Rect(10, 20, 100, 50) with 0.5, 0.5 gives (60,
        /// 45). Values outside 0..1 land outside the rect.
        /// </summary>
        public static Point GetRelativePoint(this Rect rect, double relativeX, double relativeY)
        {
            return rect.TopLeft + new Vector(relativeX * rect.Width, relativeY * rect.Height);
        }

        public static Point AsWindowsPoint(this System.Drawing.Point point)
        {
            return new Point(point.X, point.Y);
        }

        public static System.Drawing.Point AsDrawingPoint(this Point point)
        {
            // Math.Round rounds halves to even, so 2.5 becomes 2 and 3.5 becomes 4.
            return new System.Drawing.Point(
                (int) Math.Round(point.X),
                (int) Math.Round(point.Y));
        }

        public static Size AsWindowsSize(this System.Drawing.Size size)
        {
            return new Size(size.Width, size.Height);
        }

        public static System.Drawing.Size AsDrawingSize(this Size size)
        {
            return new System.Drawing.Size(
                (int) Math.Round(size.Width),
                (int) Math.Round(size.Height));
        }

        public static Rect AsWindowsRect(this System.Drawing.Rectangle rect)
        {
            return new Rect(AsWindowsPoint(rect.Location), AsWindowsSize(rect.Size));
        }

        public static System.Drawing.Rectangle AsDrawingRect(this Rect rect)
        {
            return new System.Drawing.Rectangle(AsDrawingPoint(rect.TopLeft), AsDrawingSize(rect.Size));
        }

        public static Vector AsVector(this Point point)
        {
            return new Vector(point.X, point.Y);
        }

        public static double Dot(this Vector subject, Vector vector)
        {
            return subject.X * vector.X + subject.Y * vector.Y;
        }

        public static double ProjectionOnRay(this Point point, Point rayOrigin, Vector rayDirection)
        {
            // Returns t such that the projection is origin + t * direction. Point (5, 5), origin
            // (0, 0) and direction (10, 0) give 0.5. A zero-length direction divides by zero.
            return (point - rayOrigin).Dot(rayDirection) / rayDirection.LengthSquared;
        }

        /// <summary>
        /// The element's bounds on the screen in device-independent units, the units of
        /// Window.Left and Top. An element that is not shown has no screen position and gives
        /// Rect.Empty.
        /// </summary>
        public static Rect GetScreenBoundsInDip(this FrameworkElement element)
        {
            var source = PresentationSource.FromVisual(element);
            if (source == null || source.CompositionTarget == null)
            {
                return Rect.Empty;
            }

            // PointToScreen gives device pixels; the composition target converts them back.
            var topLeft = source.CompositionTarget.TransformFromDevice.Transform(element.PointToScreen(new Point(0, 0)));
            return new Rect(topLeft, new Size(element.ActualWidth, element.ActualHeight));
        }

        /// <summary>
        /// The window's position and rendered size, all in device-independent units.
        /// </summary>
        public static Rect GetBoundsInDip(this Window window)
        {
            return new Rect(window.Left, window.Top, window.ActualWidth, window.ActualHeight);
        }
    }
}
