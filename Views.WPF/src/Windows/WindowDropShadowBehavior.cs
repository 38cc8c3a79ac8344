/*
 * Draws a soft drop shadow around a WPF window by surrounding it with four borderless,
 * transparent, owned windows for the top, bottom, left and right bands, which follow the window as
 * it moves and resizes. Each band window holds a grid of rectangles painted with VisualBrushes.
 * Every brush shows one slice of a single hidden source visual, a black square blurred by
 * BlurRadius, addressed in that visual's own coordinates. Initialize builds the source visual
 * first, then builds, places and shows the windows. Move and layout events keep the bands in
 * place, while activation, visibility and state events fade them in or hide them. Changes to
 * BlurRadius or ShadowDepth recompute all slice geometry, and the windows are closed when the
 * behavior detaches or the window unloads.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Shapes;
using System.Windows.Interactivity;
using System.Windows.Media.Animation;

namespace Views.WPF.Windows
{
    public class WindowDropShadowBehavior : Behavior<Window>
    {
        #region fields

        /// <summary>
        /// Sets both the blur of the source visual and the thickness of each side band. Its change
        /// callback recomputes every size derived from it.
        /// </summary>
        public static readonly DependencyProperty BlurRadiusProperty = DependencyProperty.Register("BlurRadius", typeof (double),
            typeof (WindowDropShadowBehavior), new PropertyMetadata(10.0, OnBlurRadiusChanged));

        /// <summary>
        /// Moves the shadow down: the top band shrinks to BlurRadius minus this value and the
        /// bottom band grows to BlurRadius plus it.
        /// </summary>
        public static readonly DependencyProperty ShadowDepthProperty = DependencyProperty.Register("ShadowDepth", typeof (double),
            typeof (WindowDropShadowBehavior), new PropertyMetadata(2.5, OnShadowDepthChanged));

        /// <summary>
        /// No change callback is needed because CreateSourceVisual binds the source rectangle's
        /// Opacity directly to this property.
        /// </summary>
        public static readonly DependencyProperty OpacityProperty = DependencyProperty.Register("Opacity", typeof (double),
            typeof (WindowDropShadowBehavior), new PropertyMetadata(0.5));

        /// <summary>
        /// Holds the shadow windows once CreateWindows has run. The change callbacks treat an empty
        /// list as not yet initialized and skip their updates.
        /// </summary>
        private readonly List<Window> m_windows = new List<Window>();

        /// <summary>
        /// Five column definitions per horizontal band, kept so their pixel widths can be
        /// reassigned when BlurRadius changes; the row lists below play the same part for the
        /// vertical bands.
        /// </summary>
        private readonly List<ColumnDefinition> m_columnsForTop = new List<ColumnDefinition>();
        private readonly List<ColumnDefinition> m_columnsForBottom = new List<ColumnDefinition>();

        private readonly List<RowDefinition> m_rowsForLeft = new List<RowDefinition>();
        private readonly List<RowDefinition> m_rowsForRight = new List<RowDefinition>();

        /// <summary>
        /// One brush per grid cell, in cell order, so UpdateBrushViewBoxes can aim each brush by
        /// index.
        /// </summary>
        private readonly List<VisualBrush> m_topWindowBrushes = new List<VisualBrush>();
        private readonly List<VisualBrush> m_bottomWindowBrushes = new List<VisualBrush>();
        private readonly List<VisualBrush> m_leftWindowBrushes = new List<VisualBrush>();
        private readonly List<VisualBrush> m_rightWindowBrushes = new List<VisualBrush>();

        private Rectangle m_sourceVisualRectangle = new Rectangle();

        private Window m_topWindow;
        private Window m_leftWindow;
        private Window m_bottomWindow;
        private Window m_rightWindow;

        /// <summary>
        /// Records whether the last visibility update faded the bands in, so repeated events do not
        /// restart the fade.
        /// </summary>
        private bool m_shadowsVisible;

        private const double m_shadowFadeTime = 0.1;
        /// <summary>
        /// Edge length of the unblurred centre of the source square. The middle cell of each band
        /// stretches this slice across the window's full length.
        /// </summary>
        private const double m_visualCentreSize = 100;
        private BlurEffect m_shadowEffect;
        private Grid m_sourceVisual;

        #endregion //fields

        #region overrides

        /// <summary>
        /// Hooks the events that drive placement and visibility. It then initializes at once if the
        /// window is already loaded, because Loaded will not fire again.
        /// </summary>
        protected override void OnAttached()
        {
            this.AssociatedObject.LocationChanged += OnWindowsLayoutChanged;
            this.AssociatedObject.LayoutUpdated += OnWindowsLayoutChanged;
            this.AssociatedObject.Activated += OnWindowActivated;
            this.AssociatedObject.Deactivated += OnWindowDeactivated;
            this.AssociatedObject.StateChanged += OnWindowStateChanged;
            this.AssociatedObject.IsVisibleChanged += OnWindowVisibilityChanged;
            this.AssociatedObject.ContentRendered += OnWindowsLayoutChanged;
            this.AssociatedObject.Loaded += OnLoaded;
            this.AssociatedObject.Unloaded += OnWindowUnloaded;

            if (this.AssociatedObject.IsLoaded)
            {
                this.Initialize();
            }
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            this.Initialize();
        }

        /// <summary>
        /// Unhooks the same events and closes every shadow window so that none outlive the
        /// behavior.
        /// </summary>
        protected override void OnDetaching()
        {
            base.OnDetaching();

            this.AssociatedObject.LocationChanged -= OnWindowsLayoutChanged;
            this.AssociatedObject.LayoutUpdated -= OnWindowsLayoutChanged;
            this.AssociatedObject.Activated -= OnWindowActivated;
            this.AssociatedObject.Deactivated -= OnWindowDeactivated;
            this.AssociatedObject.StateChanged -= OnWindowStateChanged;
            this.AssociatedObject.IsVisibleChanged -= OnWindowVisibilityChanged;
            this.AssociatedObject.Unloaded -= OnWindowUnloaded;
            this.AssociatedObject.ContentRendered -= OnWindowsLayoutChanged;
            this.AssociatedObject.Loaded -= OnLoaded;

            foreach (var window in m_windows)
            {
                window.Close();
            }

            m_windows.Clear();
        }

        #endregion //overrides

        #region methods

        /// <summary>
        /// Creates one cell of a vertical band. Its brush reads the source visual, and the Absolute
        /// units mean the Viewbox later set by UpdateBrushViewBoxes is given in source coordinates.
        /// The brush is appended to the list so its index matches the row.
        /// </summary>
        private Rectangle CreateRectangleInRow(int row, ICollection<VisualBrush> brushes)
        {
            var rectangle = new Rectangle {HorizontalAlignment = HorizontalAlignment.Stretch, VerticalAlignment = VerticalAlignment.Stretch};
            Grid.SetRow(rectangle, row);
            
            var brush = new VisualBrush (m_sourceVisual) {ViewboxUnits = BrushMappingMode.Absolute};

            rectangle.Fill = brush;

            brushes.Add(brush);

            return rectangle;
        }

        private Rectangle CreateRectangleInColumn(int column, ICollection<VisualBrush> brushes)
        {
            var rectangle = new Rectangle {HorizontalAlignment = HorizontalAlignment.Stretch, VerticalAlignment = VerticalAlignment.Stretch};
            Grid.SetColumn(rectangle, column);

            var brush = new VisualBrush (m_sourceVisual) {ViewboxUnits = BrushMappingMode.Absolute};

            rectangle.Fill = brush;

            brushes.Add(brush);

            return rectangle;
        }

        /// <summary>
        /// The definitions must exist first because each grid takes them from the shared lists by
        /// index. Top and bottom bands get five cells across and left and right bands get three
        /// down. Windows go into m_windows in the order top, left, bottom, right, and are placed
        /// and aimed before Initialize shows them.
        /// </summary>
        private void CreateWindows()
        {
            this.CreateRowAndColumnDefinitionsForWindowGrids();

            m_topWindow = this.CreateWindow();
            m_topWindow.Name = "ShadowTop";
            m_topWindowBrushes.Clear();

            var gridTop = new Grid();

            for (var index = 0; index < 5; ++index)
            {
                gridTop.ColumnDefinitions.Add(m_columnsForTop[index]);
                gridTop.Children.Add(this.CreateRectangleInColumn(index, m_topWindowBrushes));
                m_topWindow.Content = gridTop;
            }

            m_topWindow.Content = gridTop;

            m_bottomWindow = this.CreateWindow();
            m_bottomWindow.Name = "ShadowBottom";
            m_bottomWindowBrushes.Clear();

            var gridBottom = new Grid(); 
            
            for (var index = 0; index < 5; ++index)
            {
                gridBottom.ColumnDefinitions.Add(m_columnsForBottom[index]);
                gridBottom.Children.Add(this.CreateRectangleInColumn(index, m_bottomWindowBrushes));
            }

            m_bottomWindow.Content = gridBottom;

            m_leftWindow = this.CreateWindow();
            m_leftWindow.Name = "ShadowLeft";
            m_leftWindowBrushes.Clear();

            var gridLeft = new Grid(); 

            for (var index = 0; index < 3; ++index)
            {
                gridLeft.RowDefinitions.Add(m_rowsForLeft[index]);
                gridLeft.Children.Add(this.CreateRectangleInRow(index, m_leftWindowBrushes));
            }

            m_leftWindow.Content = gridLeft;

            m_rightWindow = CreateWindow();
            m_rightWindow.Name = "ShadowRight";
            m_rightWindowBrushes.Clear();

            var gridRight = new Grid(); 

            for (var index = 0; index < 3; ++index)
            {
                gridRight.RowDefinitions.Add(m_rowsForRight[index]);
                gridRight.Children.Add(this.CreateRectangleInRow(index, m_rightWindowBrushes));
            }

            m_rightWindow.Content = gridRight;

            m_windows.AddRange(new[]
            {
                m_topWindow, 
            m_leftWindow, 
            m_bottomWindow, 
            m_rightWindow
            });

            this.UpdateWindowPositions();
            this.UpdateBrushViewBoxes();
        }

        /// <summary>
        /// There is nothing to place before the windows exist. Placement is also skipped while the
        /// window is hidden, which is why fade-in repositions first.
        /// </summary>
        private void UpdateWindowPositions()
        {
            if (m_topWindow == null)
            {
                return;
            }

            if (!this.AssociatedObject.IsVisible)
            {
                return;
            }

            //get the window rect
            var topLeft = new Point(this.AssociatedObject.Left, this.AssociatedObject.Top);
            // For a maximized window the origin comes from the screen position of its top-left
            // point rather than from Left and Top. That position is converted from device pixels
            // back to device-independent units through the composition target.
            if (this.AssociatedObject.WindowState == WindowState.Maximized)
            {
                var source = PresentationSource.FromVisual(this.AssociatedObject);
                if (source != null && source.CompositionTarget != null)
                {
                    topLeft = source.CompositionTarget.TransformFromDevice.Transform(this.AssociatedObject.PointToScreen(new Point(0, 0)));
                }
            }
            var windowRect = new Rect(topLeft.X, topLeft.Y, this.AssociatedObject.ActualWidth, this.AssociatedObject.ActualHeight);

            //get the shadow rect
            var shadowRect = windowRect;
            // Example with BlurRadius 10, ShadowDepth 2.5 and an 800×600 window at (100,100). The
            // shadow rect becomes (90, 92.5), 820×620. The top band is 820×7.5 at y 92.5, and the
            // bottom band is 820×12.5 at y 700. The left and right bands are 10×600 at x 90 and x
            // 900.
            shadowRect.Inflate(this.BlurRadius, this.BlurRadius);
            shadowRect.Offset(0, this.ShadowDepth);

            //set window positions
            SetWindowLocationAndSize(m_topWindow, shadowRect.Left, shadowRect.Top, shadowRect.Width, windowRect.Top - shadowRect.Top);
            SetWindowLocationAndSize(m_bottomWindow, shadowRect.Left, windowRect.Bottom, shadowRect.Width, shadowRect.Bottom - windowRect.Bottom);
            SetWindowLocationAndSize(m_leftWindow, shadowRect.Left, windowRect.Top, windowRect.Left - shadowRect.Left, windowRect.Height);
            SetWindowLocationAndSize(m_rightWindow, windowRect.Right, windowRect.Top, shadowRect.Right - windowRect.Right, windowRect.Height);
        }

        /// <summary>
        /// Negative sizes are clamped to zero, such as the top band when ShadowDepth exceeds
        /// BlurRadius. Each property is written only when the comparison shows a difference above
        /// 1e-08, so the frequent calls from LayoutUpdated do not reassign unchanged values.
        /// </summary>
        private static void SetWindowLocationAndSize(Window window, double left, double top, double width, double height)
        {
            height = Math.Max(height, 0);
            width = Math.Max(width, 0);

            if (Math.Abs(window.Left - left) > 1e-08)
            {
                window.Left = left;
            }

            if (Math.Abs(window.Top - top) > 1e-08)
            {
                window.Top = top;
            }

            if (Math.Abs(window.Width - width) > 1e-08)
            {
                window.Width = width;
            }

            if (Math.Abs(window.Height - height) > 1e-08)
            {
                window.Height = height;
            }
        }

        /// <summary>
        /// After UpdateColumnsAndRowsInWindowGrids runs, only the middle cell of each band stays
        /// star-sized. Columns 0, 1, 3 and 4 and rows 0 and 2 receive pixel sizes there, which also
        /// replace the star width given to column 3 here.
        /// </summary>
        private void CreateRowAndColumnDefinitionsForWindowGrids()
        {
            m_columnsForTop.Clear();
            m_columnsForBottom.Clear();

            for (var index = 0; index < 5; ++index)
            {
                m_columnsForTop.Add(new ColumnDefinition());
                m_columnsForBottom.Add(new ColumnDefinition());
            }

            m_columnsForTop[3].Width = new GridLength(1, GridUnitType.Star);
            m_columnsForBottom[3].Width = new GridLength(1, GridUnitType.Star);

            m_rowsForLeft.Clear();
            m_rowsForRight.Clear();

            for (var index = 0; index < 3; ++index)
            {
                m_rowsForLeft.Add(new RowDefinition());
                m_rowsForRight.Add(new RowDefinition());
            }

            m_rowsForLeft[1].Height = new GridLength(1, GridUnitType.Star);
            m_rowsForLeft[1].Height = new GridLength(1, GridUnitType.Star);

            this.UpdateColumnsAndRowsInWindowGrids();
        }

        /// <summary>
        /// GetVisualColumnWidth returns BlurRadius for indexes 0, 1, 3 and 4, so each end cell is B
        /// wide. A band W + 2·B wide therefore leaves W − 2·B for its middle column. The vertical
        /// bands reuse those values as row heights, also B each.
        /// </summary>
        private void UpdateColumnsAndRowsInWindowGrids()
        {
            // top/bottom
            m_columnsForTop[0].Width = new GridLength(this.GetVisualColumnWidth(0), GridUnitType.Pixel);
            m_columnsForTop[1].Width = new GridLength(this.GetVisualColumnWidth(1), GridUnitType.Pixel);
            m_columnsForTop[3].Width = new GridLength(this.GetVisualColumnWidth(3), GridUnitType.Pixel);
            m_columnsForTop[4].Width = new GridLength(this.GetVisualColumnWidth(4), GridUnitType.Pixel);

            m_columnsForBottom[0].Width = new GridLength(this.GetVisualColumnWidth(0), GridUnitType.Pixel);
            m_columnsForBottom[1].Width = new GridLength(this.GetVisualColumnWidth(1), GridUnitType.Pixel);
            m_columnsForBottom[3].Width = new GridLength(this.GetVisualColumnWidth(3), GridUnitType.Pixel);
            m_columnsForBottom[4].Width = new GridLength(this.GetVisualColumnWidth(4), GridUnitType.Pixel);

            // left/right
            m_rowsForLeft[0].Height = new GridLength(this.GetVisualColumnWidth(1), GridUnitType.Pixel);
            m_rowsForLeft[2].Height = new GridLength(this.GetVisualColumnWidth(3), GridUnitType.Pixel);

            m_rowsForRight[0].Height = new GridLength(this.GetVisualColumnWidth(1), GridUnitType.Pixel);
            m_rowsForRight[2].Height = new GridLength(this.GetVisualColumnWidth(3), GridUnitType.Pixel);
        }

        /// <summary>
        /// The top band samples source row 0 across all five columns and the bottom band samples
        /// row 4. The left band samples column 0 and the right band column 4, both over rows 1 to
        /// 3. Each brush stretches its slice to fill its cell by the TileBrush default.
        /// </summary>
        private void UpdateBrushViewBoxes()
        {
            for (var index = 0; index < 5; ++index)
            {
                m_topWindowBrushes[index].Viewbox = new Rect(this.GetVisualColumnLeft(index), 
                    this.GetVisualRowTop(0), 
                    this.GetVisualColumnWidth(index), 
                    this.GetVisualRowHeight(0));
            }
            for (var index = 0; index < 5; ++index)
            {
                m_bottomWindowBrushes[index].Viewbox = new Rect(this.GetVisualColumnLeft(index), 
                    this.GetVisualRowTop(4), 
                    this.GetVisualColumnWidth(index), 
                    this.GetVisualRowHeight(4));
            }
            for (var index = 0; index < 3; ++index)
            {
                m_leftWindowBrushes[index].Viewbox = new Rect(this.GetVisualColumnLeft(0), 
                    this.GetVisualRowTop(index + 1), 
                    this.GetVisualColumnWidth(0), 
                    this.GetVisualRowHeight(index + 1));
            }
            for (var index = 0; index < 3; ++index)
            {
                m_rightWindowBrushes[index].Viewbox = new Rect(this.GetVisualColumnLeft(4), 
                    this.GetVisualRowTop(index + 1), 
                    this.GetVisualColumnWidth(4), 
                    this.GetVisualRowHeight(index + 1));
            }
        }

        /// <summary>
        /// Closes and forgets the shadow windows when the owner unloads. A later Loaded runs
        /// Initialize again and builds new ones.
        /// </summary>
        private void OnWindowUnloaded(object sender, RoutedEventArgs e)
        {
            foreach (var window in m_windows)
            {
                window.Close();
            }

            m_windows.Clear();
        }

        /// <summary>
        /// The source visual comes first because CreateWindows makes brushes over it. Any exception
        /// from building, placing or showing the windows is swallowed, so a failure leaves the
        /// window without a shadow instead of breaking its load.
        /// </summary>
        private void Initialize()
        {
            this.CreateSourceVisual();

// ReSharper disable EmptyGeneralCatchClause
            try
// ReSharper restore EmptyGeneralCatchClause
            {
                this.CreateWindows();

                this.UpdateWindowPositions();

                foreach (var window in m_windows)
                {
                    window.Show();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Each band is borderless, transparent, not activated when shown, not focusable and not
        /// hit-testable, so it takes neither focus nor clicks. WPF requires WindowStyle.None for
        /// AllowsTransparency. Setting Owner makes WPF keep the band above the main window and
        /// minimize and close it together with that window.
        /// </summary>
        private Window CreateWindow()
        {
            var window = new Window
            {
                AllowsTransparency = true,
                ShowActivated = false,
                Focusable = false,
                Background = Brushes.Transparent,
                WindowStyle = WindowStyle.None,
                ResizeMode = ResizeMode.NoResize,
                ShowInTaskbar = false,
                IsHitTestVisible = false,
            };

            WindowInterop.MakeToolWindow(window);
            WindowInterop.MakeHitTestTransparent(window);

            window.Owner = this.AssociatedObject;

            return window;
        }

        /// <summary>
        /// Builds the hidden visual that every brush samples: a black rectangle inside a Grid,
        /// blurred by a BlurEffect.
        /// </summary>
        private void CreateSourceVisual()
        {
            m_sourceVisualRectangle = new Rectangle {Fill = new SolidColorBrush(Colors.Black)};

            m_sourceVisualRectangle.SetBinding(Rectangle.OpacityProperty, new Binding("Opacity")
            {
                Source = this
            });

            m_shadowEffect = new BlurEffect();

            m_sourceVisualRectangle.Effect = m_shadowEffect;
            m_sourceVisual = new Grid();
            m_sourceVisual.Children.Add(m_sourceVisualRectangle);

            this.UpdateSourceVisual();
        }

        /// <summary>
        /// With margin B and side 2·B + 100, the blur spreads B beyond the rectangle, so the slices
        /// cover 4·B + 100 units each way. For B = 10, the 120-unit rectangle sits at offset 10 and
        /// the slices span 0 to 140.
        /// </summary>
        private void UpdateSourceVisual()
        {
            m_sourceVisualRectangle.Margin = new Thickness(this.BlurRadius);
            m_sourceVisualRectangle.Width = m_sourceVisualRectangle.Height = (this.BlurRadius*2) + m_visualCentreSize;

            m_shadowEffect.Radius = this.BlurRadius;
        }

        /// <summary>
        /// Column lefts in source coordinates run outer blur, inner edge, centre, inner edge, outer
        /// blur. For B = 10 they are 0, 10, 20, 120 and 130. Any other index throws.
        /// </summary>
        private double GetVisualColumnLeft(int column)
        {
            switch (column)
            {
                case 0:
                    return 0;
                case 1:
                    return this.BlurRadius;
                case 2:
                    return 2 * this.BlurRadius;
                case 3:
                    return 2 * this.BlurRadius + m_visualCentreSize;
                case 4:
                    return 3 * this.BlurRadius + m_visualCentreSize;
                default:
                    throw new ArgumentOutOfRangeException("column");
            }
        }

        private double GetVisualColumnWidth(int column)
        {
            switch (column)
            {
                case 0:
                case 1:
                    return this.BlurRadius;
                case 2:
                    return m_visualCentreSize;
                case 3:
                case 4:
                    return this.BlurRadius;
                default:
                    throw new ArgumentOutOfRangeException("column");
            }
        }

        /// <summary>
        /// Row tops are the column lefts shifted up by ShadowDepth, because row 0 is only B − D
        /// tall. As a result the rectangle's top edge at source y = B lands D below the window top
        /// in the side bands. For B = 10 and D = 2.5 the tops are 0, 7.5, 17.5, 117.5 and 127.5.
        /// </summary>
        private double GetVisualRowTop(int row)
        {
            switch (row)
            {
                case 0:
                    return 0;
                case 1:
                    return this.GetVisualRowHeight(0);
                case 2:
                    return this.GetVisualRowHeight(0) + this.BlurRadius;
                case 3:
                    return this.GetVisualRowHeight(0) + this.BlurRadius + m_visualCentreSize;
                case 4:
                    return this.GetVisualRowHeight(0) + 2 * this.BlurRadius + m_visualCentreSize;
                default:
                    throw new ArgumentOutOfRangeException("row");
            }
        }

        /// <summary>
        /// Rows 0 and 4 match the top and bottom band heights from UpdateWindowPositions, B − D and
        /// B + D, both clamped at zero. For B = 10 and D = 2.5 these are 7.5 and 12.5.
        /// </summary>
        private double GetVisualRowHeight(int row)
        {
            switch (row)
            {
                case 0:
                    return Math.Max(this.BlurRadius - this.ShadowDepth, 0);
                case 1:
                    return this.BlurRadius;
                case 2:
                    return m_visualCentreSize;
                case 3:
                    return this.BlurRadius;
                case 4:
                    return Math.Max(this.BlurRadius + this.ShadowDepth, 0); ;
                default:
                    throw new ArgumentOutOfRangeException("row");
            }
        }

        /// <summary>
        /// Bands show only while the window is visible, active and not minimized, so an inactive
        /// window has no shadow. Fading in animates opacity to 1 over 0.1 seconds. Fading out uses
        /// a zero-length animation to 0, which replaces any running fade-in at once.
        /// </summary>
        private void UpdateShadowVisibility()
        {
            if (this.AssociatedObject.WindowState != WindowState.Minimized && this.AssociatedObject.IsActive && this.AssociatedObject.IsVisible)
            {
                if (!m_shadowsVisible)
                {
                    //fade in
                    var time = this.AssociatedObject.WindowState != WindowState.Minimized ? m_shadowFadeTime : 0;

                    m_shadowsVisible = true;
                    // Positions must be refreshed here because UpdateWindowPositions skipped them
                    // while the window was hidden.
                    this.UpdateWindowPositions();

                    foreach (var window in m_windows)
                    {
                        window.BeginAnimation(Window.OpacityProperty, new DoubleAnimation(1.0, new Duration(TimeSpan.FromSeconds(time))));
                    }
                }
            }
            else
            {
                if (m_shadowsVisible)
                {
                    //fade out
                    m_shadowsVisible = false;

                    foreach (var window in m_windows)
                    {
                        window.BeginAnimation(Window.OpacityProperty, new DoubleAnimation(0.0, new Duration(TimeSpan.Zero)));
                    }
                }
            }
        }

        #endregion //methods

        #region event handling

        private void OnWindowStateChanged(object sender, EventArgs e)
        {
            this.UpdateShadowVisibility();
        }

        private void OnWindowVisibilityChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            this.UpdateShadowVisibility();
        }

        /// <summary>
        /// Also bound to LocationChanged, LayoutUpdated and ContentRendered, so the bands follow
        /// every move and resize.
        /// </summary>
        private void OnWindowsLayoutChanged(object sender, EventArgs e)
        {
            this.UpdateWindowPositions();
        }

        private void OnWindowDeactivated(object sender, EventArgs e)
        {
            this.UpdateShadowVisibility();
        }

        private void OnWindowActivated(object sender, EventArgs e)
        {
            this.UpdateShadowVisibility();
        }

        /// <summary>
        /// Does nothing until Initialize has built the effect and windows, since the brush and
        /// definition lists would still be empty. After that, the source visual is resized first,
        /// then positions, viewboxes and cell sizes are recomputed from the new radius.
        /// </summary>
        private static void OnBlurRadiusChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var behavior = (WindowDropShadowBehavior)d;

            if (behavior.m_shadowEffect == null || behavior.m_windows.Count == 0)
            {
                return;
            }

            behavior.UpdateSourceVisual();
            behavior.UpdateWindowPositions();
            behavior.UpdateBrushViewBoxes();
            behavior.UpdateColumnsAndRowsInWindowGrids();
        }

        /// <summary>
        /// Follows the same guard and update order as the BlurRadius callback. ShadowDepth changes
        /// row 0 and row 4 and the vertical offset of the bands.
        /// </summary>
        private static void OnShadowDepthChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var behavior = (WindowDropShadowBehavior)d;

            if (behavior.m_shadowEffect == null || behavior.m_windows.Count == 0)
            {
                return;
            }

            behavior.UpdateSourceVisual();
            behavior.UpdateWindowPositions();
            behavior.UpdateBrushViewBoxes();
            behavior.UpdateColumnsAndRowsInWindowGrids();
        }

        #endregion //event handling

        #region properties

        public double BlurRadius
        {
            get { return (double) GetValue(BlurRadiusProperty); }
            set { SetValue(BlurRadiusProperty, value); }
        }

        public double ShadowDepth
        {
            get { return (double) GetValue(ShadowDepthProperty); }
            set { SetValue(ShadowDepthProperty, value); }
        }

        /// <summary>
        /// Reaches the black source rectangle through its binding, so it scales the darkness of the
        /// whole shadow.
        /// </summary>
        public double Opacity
        {
            get { return (double) GetValue(OpacityProperty); }
            set { SetValue(OpacityProperty, value); }
        }
        #endregion //properties
    }
}
