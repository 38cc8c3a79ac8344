/*
 * Wraps WaterfallPanel in a ListBox. OnApplyTemplate finds the panel named PART_WaterfallPanel in
 * the template, pushes FallDuration and IsAnimated into it, and mirrors the panel's StackHeight
 * into a read-only property of its own. Once the panel exists, the change callbacks forward later
 * changes to those two properties. Releasing the left mouse button over an item raises the direct
 * UpdateSelection event. The mouse and Unloaded handlers are dropped on unload and attached again
 * on the next Loaded.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Views.WPF.MainWindow.CallsHandled.Waterfall
{
    public class WaterfallListBox : ListBox
    {
        /// <summary>
        /// The key stays private so only this class can set StackHeight; other code reads it
        /// through StackHeightProperty.
        /// </summary>
        private static readonly DependencyPropertyKey m_stackHeightPropertyKey =
            DependencyProperty.RegisterReadOnly("StackHeight", typeof (double), typeof (WaterfallListBox),
                new PropertyMetadata(0.0));

        public static readonly DependencyProperty StackHeightProperty = m_stackHeightPropertyKey.DependencyProperty;

        /// <summary>
        /// Direct routing means only handlers on this ListBox itself receive UpdateSelection.
        /// </summary>
        public static readonly RoutedEvent UpdateSelectionEvent = EventManager.RegisterRoutedEvent(
            "UpdateSelection", RoutingStrategy.Direct, typeof (RoutedEventHandler), typeof (WaterfallListBox));

        public static readonly DependencyProperty FallDurationProperty = DependencyProperty.Register("FallDuration",
            typeof (double), typeof (WaterfallListBox), new PropertyMetadata(30.0, FallDurationChanged));

        public static readonly DependencyProperty IsAnimatedProperty = DependencyProperty.Register("IsAnimated",
            typeof (bool), typeof (WaterfallListBox), new PropertyMetadata(true, IsAnimationChanged));

        private WaterfallPanel m_panel;

        public event RoutedEventHandler UpdateSelection
        {
            add { AddHandler(UpdateSelectionEvent, value); }
            remove { RemoveHandler(UpdateSelectionEvent, value); }
        }

        public double StackHeight
        {
            get { return (double) GetValue(StackHeightProperty); }
            private set { SetValue(m_stackHeightPropertyKey, value); }
        }

        private static void FallDurationChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var listbox = (WaterfallListBox) d;
            // Before the template is applied there is no panel to forward to; OnApplyTemplate
            // copies the current value across at that point instead.
            if (listbox.m_panel == null)
            {
                return;
            }
            listbox.m_panel.FallDuration = (double) e.NewValue;
        }

        public double FallDuration
        {
            get { return (double) GetValue(FallDurationProperty); }
            set { SetValue(FallDurationProperty, value); }
        }

        private static void IsAnimationChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var listbox = (WaterfallListBox) d;
            if (listbox.m_panel == null)
            {
                return;
            }
            listbox.m_panel.IsAnimated = (bool) e.NewValue;
        }

        public bool IsAnimated
        {
            get { return (bool) GetValue(IsAnimatedProperty); }
            set { SetValue(IsAnimatedProperty, value); }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // A re-applied template detaches from the previous panel so that panel no longer
            // drives StackHeight.
            if (m_panel != null)
            {
                m_panel.StackHeightChanged -= OnStackHeightChanged;
            }

            m_panel = GetTemplateChild("PART_WaterfallPanel") as WaterfallPanel;
            if (m_panel == null)
            {
                // Without the named part, no panel is driven and no mouse or unload handler is
                // attached, so UpdateSelection never fires.
                return;
            }

            m_panel.StackHeightChanged += OnStackHeightChanged;
            m_panel.FallDuration = FallDuration;
            m_panel.IsAnimated = IsAnimated;

            Unloaded += OnUnloaded;
            PreviewMouseLeftButtonUp += OnMouseUp;
        }

        /// <summary>
        /// Detaches while unloaded and arms a one-shot Loaded handler; removing before adding keeps
        /// a single Loaded subscription if unload happens more than once.
        /// </summary>
        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            Unloaded -= OnUnloaded;
            PreviewMouseLeftButtonUp -= OnMouseUp;
            Loaded -= OnLoaded;
            Loaded += OnLoaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            Loaded -= OnLoaded;
            if (m_panel == null)
            {
                return;
            }
            // Remove-then-add keeps each handler subscribed exactly once after a reload.
            Unloaded -= OnUnloaded;
            Unloaded += OnUnloaded;
            PreviewMouseLeftButtonUp -= OnMouseUp;
            PreviewMouseLeftButtonUp += OnMouseUp;
        }

        private void OnMouseUp(object sender, MouseButtonEventArgs e)
        {
            if (e.OriginalSource == null)
            {
                return;
            }

            // Maps the clicked element to the item container holding it; a click on empty list
            // space yields no ListBoxItem and raises nothing.
            var item = ItemsControl.ContainerFromElement(sender as ListBox, e.OriginalSource as DependencyObject);
            if (item is ListBoxItem)
            {
                RaiseEvent(new RoutedEventArgs(UpdateSelectionEvent, this));
            }
        }

        private void OnStackHeightChanged(object sender, System.EventArgs e)
        {
            // Runs on every animated StackHeight change of the panel, so this property follows the
            // panel's eased value frame by frame.
            StackHeight = m_panel.StackHeight;
        }
    }
}
