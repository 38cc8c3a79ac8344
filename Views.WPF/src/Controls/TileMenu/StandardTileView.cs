/*
 * Shows one action as a tile and, while loaded, binds its ActionKey gesture to ActionCommand as a
 * KeyBinding on the topmost element above the tile, so the shortcut works anywhere beneath that
 * element. Changes to ActionKey or ActionCommand and the Loaded event all lead into UpdateHotKey,
 * which removes the binding it added earlier and adds a new one; Unloaded takes the binding off
 * again. Three private fields record the gesture, command and element used last, and later calls
 * rely on them to find what to remove. GlyphKey is resolved into Glyph, and the other properties
 * are plain values for the control's template.
 */
namespace Views.WPF.Controls.TileMenu
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;

    /// <summary>
    /// Render one MenuBarAction item in a Tile View
    /// </summary>
    public class StandardTileView : Control
    {
        public static readonly DependencyProperty TileSizeProperty = DependencyProperty.Register("TileSize", typeof(TileSize), typeof(StandardTileView), new FrameworkPropertyMetadata(TileSize.Short));
        public static readonly DependencyProperty GlyphProperty = DependencyProperty.Register("Glyph", typeof(UIElement), typeof(StandardTileView), new PropertyMetadata(null));
        /// <summary>
        /// Setting GlyphKey resolves Glyph through OnGlyphKeyChanged, so Glyph can be set directly
        /// or picked by resource key.
        /// </summary>
        public static readonly DependencyProperty GlyphKeyProperty = DependencyProperty.Register("GlyphKey", typeof(string), typeof(StandardTileView), new PropertyMetadata(null, OnGlyphKeyChanged));
        public static readonly DependencyProperty IsDefaultProperty = DependencyProperty.Register("IsDefault", typeof(bool), typeof(StandardTileView), new PropertyMetadata(false));
        /// <summary>
        /// ActionKey and ActionCommand share one change handler, so changing either one rebuilds
        /// the hot key binding.
        /// </summary>
        public static readonly DependencyProperty ActionKeyProperty = DependencyProperty.Register("ActionKey", typeof(KeyGesture), typeof(StandardTileView), new FrameworkPropertyMetadata(OnActionKeyChanged));
        public static readonly DependencyProperty ActionLabelProperty = DependencyProperty.Register("ActionLabel", typeof(string), typeof(StandardTileView));
        public static readonly DependencyProperty ActionDetailsProperty = DependencyProperty.Register("ActionDetails", typeof(string), typeof(StandardTileView));
        public static DependencyProperty ActionCommandProperty = DependencyProperty.Register("ActionCommand", typeof(ICommand), typeof(StandardTileView), new FrameworkPropertyMetadata(OnActionKeyChanged));
        public static DependencyProperty ActionAutomationIdProperty = DependencyProperty.Register("ActionAutomationId", typeof(string), typeof(StandardTileView), new PropertyMetadata("aidUnknownAction"));

        /// <summary>
        /// Gesture currently bound as a KeyBinding, or null when nothing is bound; UpdateHotKey and
        /// UnregisterHotKey use this reference to find that binding again.
        /// </summary>
        private KeyGesture m_registeredGesture;
        /// <summary>
        /// Command that was paired with m_registeredGesture, compared in UpdateHotKey to skip work
        /// when nothing has changed.
        /// </summary>
        private ICommand m_registeredCommand;
        /// <summary>
        /// Element whose InputBindings received the last KeyBinding; while this is null,
        /// UpdateHotKey removes nothing.
        /// </summary>
        private UIElement m_hotKeyFrame;

        static StandardTileView()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(StandardTileView), new FrameworkPropertyMetadata(typeof(StandardTileView)));
            // Tiles are made non-focusable by default.
            UIElement.FocusableProperty.OverrideMetadata(typeof(StandardTileView), new FrameworkPropertyMetadata(false));
        }

        public StandardTileView()
        {
            // Before loading, the tile has no visual parent, so GetTopControl returns null and
            // UpdateHotKey stops early; registration is left to ControlLoaded.
            Loaded += ControlLoaded;
        }

        public TileSize TileSize
        {
            get
            {
                return (TileSize)GetValue(TileSizeProperty);
            }

            set
            {
                SetValue(TileSizeProperty, value);
            }
        }

        public UIElement Glyph
        {
            get
            {
                return (UIElement)GetValue(GlyphProperty);
            }

            set
            {
                SetValue(GlyphProperty, value);
            }
        }

        private static void OnGlyphKeyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (StandardTileView)d;
            var glyphKey = e.NewValue as string;
            if (string.IsNullOrEmpty(glyphKey))
            {
                control.Glyph = null;
            }
            else
            {
                // FindResource searches from this control upward through its resources and then
                // the application's; a resource that is not a UIElement leaves Glyph null because
                // of the as cast.
                control.Glyph = control.FindResource(glyphKey) as UIElement;
            }
        }

        public string GlyphKey
        {
            get
            {
                return (string)GetValue(GlyphKeyProperty);
            }

            set
            {
                SetValue(GlyphKeyProperty, value);
            }
        }

        public bool IsDefault
        {
            get
            {
                return (bool)GetValue(IsDefaultProperty);
            }

            set
            {
                SetValue(IsDefaultProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the key gesture, eg. Ctrl + O, f12 or alt + shift + K
        /// </summary>
        public KeyGesture ActionKey
        {
            get
            {
                return (KeyGesture)GetValue(ActionKeyProperty);
            }

            set
            {
                SetValue(ActionKeyProperty, value);
            }
        }

        private static void OnActionKeyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var tileView = d as StandardTileView;
            if (tileView != null)
            {
                tileView.UpdateHotKey();
            }
        }

        /// <summary>
        /// Register the ActionKey (KeyGesture) and ActionCommand(ICommand) for
        /// command hot keys.
        /// </summary>
        private void UpdateHotKey()
        {
            // Nothing to do
            if ((m_registeredGesture == ActionKey) && (m_registeredCommand == ActionCommand))
            {
                return;
            }

            // Cannot work out where the call is going to
            var target = GetTopControl();
            if (target == null)
            {
                return;
            }

            // Remove any existing bindings and tracking gestures, leaving the defaults
            if (m_hotKeyFrame != null)
            {
                // Both the incoming ActionKey and the old gesture are removed, so neither is left
                // bound a second time on the target when the new binding is added.
                UnregisterHotKey(target, ActionKey);
                UnregisterHotKey(target, m_registeredGesture);

                // If target is anything other than the panel (the old way), also remove from the panel
                if ((m_hotKeyFrame != target) && (m_hotKeyFrame != null))
                {
                    UnregisterHotKey(m_hotKeyFrame, ActionKey);
                    UnregisterHotKey(m_hotKeyFrame, m_registeredGesture);
                }
            }

            // Forget what ever was there
            m_registeredGesture = null;

            // If there is no command, we don't need to do anything
            if (ActionCommand == null)
            {
                return;
            }

            // Add new bindings and reset gesture tracker.  
            // Note also tracks the ActionCommand
            m_registeredGesture = ActionKey;
            m_registeredCommand = ActionCommand;

            // if it is a real gesture, then register
            if (m_registeredGesture != null)
            {
                m_hotKeyFrame = target;
                target.InputBindings.Add(new KeyBinding(ActionCommand, m_registeredGesture));
            }
        }

        private void UnregisterHotKey(UIElement control, KeyGesture gesture)
        {
            if (gesture == null)
            {
                return;
            }

            // Find the binding that actually matches the gesture (if at all) and remove it.
            var count = control.InputBindings.Count;
            for (var index = 0; index < count; index++)
            {
                if (control.InputBindings[index].Gesture == gesture)
                {
                    // Only the first match is removed, and returning straight away stops the loop
                    // from reading past the shortened collection.
                    control.InputBindings.RemoveAt(index);
                    return;
                }
            }
        }

        private UIElement GetTopControl()
        {
            // Returns null when the tile has no visual parent, which happens before it is loaded.
            var last = VisualTreeHelper.GetParent(this);
            while (last != null)
            {
                var parent = VisualTreeHelper.GetParent(last);
                // When the visual chain ends, the climb continues through the logical Parent of a
                // FrameworkElement, so it can move up past a visual root that still has a logical
                // parent.
                if ((parent == null) && (last is FrameworkElement))
                {
                    parent = (last as FrameworkElement).Parent;
                }

                if (parent == null)
                {
                    break;
                }

                last = parent;
            }

            return last as UIElement;
        }

        public string ActionLabel
        {
            get
            {
                return (string)GetValue(ActionLabelProperty);
            }

            set
            {
                SetValue(ActionLabelProperty, value);
            }
        }

        public string ActionDetails
        {
            get
            {
                return (string)GetValue(ActionDetailsProperty);
            }

            set
            {
                SetValue(ActionDetailsProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the command to invoke when the tile/hot key is pressed
        /// </summary>
        public ICommand ActionCommand
        {
            get
            {
                return (ICommand)GetValue(ActionCommandProperty);
            }

            set
            {
                SetValue(ActionCommandProperty, value);
            }
        }

        public string ActionAutomationId
        {
            get
            {
                return (string)GetValue(ActionAutomationIdProperty);
            }

            set
            {
                SetValue(ActionAutomationIdProperty, value);
            }
        }

        private void ControlLoaded(object sender, RoutedEventArgs e)
        {
            // Unloaded is subscribed here and unsubscribed in ControlUnloaded, so each
            // Loaded/Unloaded pair keeps one handler attached.
            Unloaded += ControlUnloaded;
            UpdateHotKey();
        }

        private void ControlUnloaded(object sender, RoutedEventArgs e)
        {
            Unloaded -= ControlUnloaded;
            if (m_hotKeyFrame != null)
            {
                UnregisterHotKey(m_hotKeyFrame, m_registeredGesture);
            }

            // Clearing the frame and gesture makes the next Loaded see a change from ActionKey and
            // register the binding again.
            m_hotKeyFrame = null;
            m_registeredGesture = null;
        }
    }
}
