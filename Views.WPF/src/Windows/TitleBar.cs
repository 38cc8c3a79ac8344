/*
 * Look-less title bar control that exposes Title, WindowStyle and Icon as dependency properties
 * for its template to bind to.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Views.WPF.Windows
{
    public class TitleBar : Control
    {
        #region Title

        /// <summary>
        /// Title Dependency Property
        /// </summary>
        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register("Title", typeof (string), typeof (TitleBar),
                new PropertyMetadata(null));

        /// <summary>
        /// Gets or sets the Title property.
        /// </summary>
        public string Title
        {
            get { return (string) GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        #endregion

        #region WindowStyle

        /// <summary>
        /// WindowStyle Dependency Property
        /// </summary>
        public static readonly DependencyProperty WindowStyleProperty =
            DependencyProperty.Register("WindowStyle", typeof (WindowStyle), typeof (TitleBar),
                new PropertyMetadata(WindowStyle.None));

        /// <summary>
        /// Gets or sets the WindowStyle property.
        /// </summary>
        public WindowStyle WindowStyle
        {
            // Defaults to WindowStyle.None rather than Window's SingleBorderWindow, so a template
            // reads None unless the property is bound or set.
            get { return (WindowStyle) GetValue(WindowStyleProperty); }
            set { SetValue(WindowStyleProperty, value); }
        }

        #endregion
        #region Icon

        /// <summary>
        /// Icon Dependency Property
        /// </summary>
        public static readonly DependencyProperty IconProperty =
            DependencyProperty.Register("Icon", typeof (ImageSource), typeof (TitleBar),
                new PropertyMetadata(null));

        /// <summary>
        /// Gets or sets the Icon property.
        /// </summary>
        public ImageSource Icon
        {
            get { return (ImageSource) GetValue(IconProperty); }
            set { SetValue(IconProperty, value); }
        }

        #endregion

        static TitleBar()
        {
            // WPF looks up the default style keyed by typeof(TitleBar). Without such a style and
            // template, the control draws nothing.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(TitleBar), new FrameworkPropertyMetadata(typeof(TitleBar)));
            // Turning off IsTabStop and Focusable means tabbing and clicks skip the title bar, so
            // focus stays with the window content.
            IsTabStopProperty.OverrideMetadata(typeof(TitleBar), new FrameworkPropertyMetadata(false));
            FocusableProperty.OverrideMetadata(typeof(TitleBar), new FrameworkPropertyMetadata(false));
        }
    }
}
