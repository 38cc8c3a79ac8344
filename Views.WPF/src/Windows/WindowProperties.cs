/*
 * Declares attached properties that any element can carry to configure window chrome: title
 * visibility and brush, system menu icon, title bar height and background, a background overlay,
 * and whether content uses the full height. Each property is a plain value holder with a default
 * and a static Get/Set pair named after it. No metadata has a change callback, so nothing here
 * reacts to a new value; the effect depends on whatever reads it.
 */
using System.Windows;
using System.Windows.Media;

namespace Views.WPF.Windows
{
    public static class WindowProperties
    {
        /// <summary>
        /// Defaults to true, so the title shows unless turned off, while the boolean properties
        /// below default to false and must be turned on.
        /// </summary>
        public static readonly DependencyProperty ShowTitleProperty =
            DependencyProperty.RegisterAttached("ShowTitle", typeof (bool), typeof (WindowProperties),
                new PropertyMetadata(true));

        public static readonly DependencyProperty ShowSystemMenuIconProperty =
            DependencyProperty.RegisterAttached("ShowSystemMenuIcon", typeof (bool), typeof (WindowProperties),
                new PropertyMetadata(false));

        public static readonly DependencyProperty TitleBrushProperty =
            DependencyProperty.RegisterAttached("TitleBrush", typeof (Brush), typeof (WindowProperties),
                new PropertyMetadata(null));

        public static readonly DependencyProperty UseFullHeightForContentProperty =
            DependencyProperty.RegisterAttached("UseFullHeightForContent", typeof(bool), typeof(WindowProperties),
                new PropertyMetadata(false));

        public static readonly DependencyProperty BackgroundOverlayProperty =
            DependencyProperty.RegisterAttached("BackgroundOverlay", typeof(UIElement), typeof(WindowProperties),
                new PropertyMetadata(null));

        /// <summary>
        /// The default must be the double 0.0, not the integer 0, because WPF rejects a default
        /// value whose type differs from the registered property type.
        /// </summary>
        public static readonly DependencyProperty TitleBarHeightProperty =
        DependencyProperty.RegisterAttached("TitleBarHeight", typeof(double), typeof(WindowProperties),
                new PropertyMetadata(0.0));


        /// <summary>
        /// Spelled Titlebar here but TitleBar in TitleBarHeight; XAML matches this registered name
        /// to the Get/Set method names, so they must change together.
        /// </summary>
        public static readonly DependencyProperty TitlebarBackgroundBrushProperty =
            DependencyProperty.RegisterAttached("TitlebarBackgroundBrush", typeof(Brush), typeof(WindowProperties),
                new PropertyMetadata(null));

        public static void SetTitlebarBackgroundBrush(DependencyObject element, Brush value)
        {
            element.SetValue(TitlebarBackgroundBrushProperty, value);
        }

        public static Brush GetTitlebarBackgroundBrush(DependencyObject element)
        {
            return (Brush) element.GetValue(TitlebarBackgroundBrushProperty);
        }

        public static void SetShowTitle(DependencyObject element, bool value)
        {
            element.SetValue(ShowTitleProperty, value);
        }

        /// <summary>
        /// GetValue returns the registered default when nothing is set, so the unboxing casts in
        /// the bool and double getters never see null.
        /// </summary>
        public static bool GetShowTitle(DependencyObject element)
        {
            return (bool) element.GetValue(ShowTitleProperty);
        }

        public static void SetTitleBrush(DependencyObject element, Brush value)
        {
            element.SetValue(TitleBrushProperty, value);
        }

        public static Brush GetTitleBrush(DependencyObject element)
        {
            return (Brush) element.GetValue(TitleBrushProperty);
        }

        public static void SetShowSystemMenuIcon(DependencyObject element, bool value)
        {
            element.SetValue(ShowSystemMenuIconProperty, value);
        }

        public static bool GetShowSystemMenuIcon(DependencyObject element)
        {
            return (bool) element.GetValue(ShowSystemMenuIconProperty);
        }

        public static void SetUseFullHeightForContent(DependencyObject element, bool value)
        {
            element.SetValue(UseFullHeightForContentProperty, value);
        }

        public static bool GetUseFullHeightForContent(DependencyObject element)
        {
            return (bool) element.GetValue(UseFullHeightForContentProperty);
        }

        public static void SetBackgroundOverlay(DependencyObject element, UIElement value)
        {
            element.SetValue(BackgroundOverlayProperty, value);
        }

        public static UIElement GetBackgroundOverlay(DependencyObject element)
        {
            return (UIElement) element.GetValue(BackgroundOverlayProperty);
        }

        public static void SetTitleBarHeight(DependencyObject element, double value)
        {
            element.SetValue(TitleBarHeightProperty, value);
        }

        public static double GetTitleBarHeight(DependencyObject element)
        {
            return (double)element.GetValue(TitleBarHeightProperty);
        }
    }
}
