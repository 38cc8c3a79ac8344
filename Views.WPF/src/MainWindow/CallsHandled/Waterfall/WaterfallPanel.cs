/*
 * Lays out items as a pile growing up from the bottom edge that new items fall onto. Child 0 rests
 * lowest and later children pile above it. Each child's vertical motion lives in a
 * ChildAnimationDetails attached to it. MeasureOverride sums child heights, and ArrangeOverride
 * only recomputes where each child should rest (TargetOffset) and which children are stacked.
 * OnRendering runs each frame while the panel is loaded: it advances falling children, eases
 * Offsets through Animate, calls Arrange on every child, and animates StackHeight, whose change
 * callback raises StackHeightChanged for WaterfallListBox.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Utilities;
using Math = System.Math;

namespace Views.WPF.MainWindow.CallsHandled.Waterfall
{
    public class WaterfallPanel : Panel
    {
        /// <summary>
        /// Sets the steepness of the exponential approach Animate uses for children that are not
        /// stacked.
        /// </summary>
        private const double m_convergeFactor = 10;
        /// <summary>
        /// Frame length at which the approach factor in Animate reaches zero; m_k is chosen so that
        /// exp(-10·0.5) − m_k·0.5 = 0.
        /// </summary>
        private const double m_convergeTime = 0.5;
        /// <summary>
        /// Scales StackedChildGravity into an acceleration: with the default 18, a stacked child
        /// gains 200·18 = 3600 units/s of velocity per second.
        /// </summary>
        private const double m_gravityMultiplier = 200;
        /// <summary>
        /// Last size given to ArrangeOverride; used there for the height change and by OnRendering
        /// as the area it arranges children in.
        /// </summary>
        private Size m_arrangeSize;
        private static readonly ExponentialEase m_ease = new ExponentialEase {Exponent = 8, EasingMode = EasingMode.EaseOut};

        /// <summary>
        /// Holds each child's ChildAnimationDetails; the object is replaced only when a visual
        /// child is added, and layout and rendering mutate its fields in place.
        /// </summary>
        private static readonly DependencyPropertyKey m_animationDetailsPropertyKey =
            DependencyProperty.RegisterAttachedReadOnly(
                "AnimationProperties", typeof (ChildAnimationDetails), typeof (WaterfallPanel),
                new FrameworkPropertyMetadata(null));

        /// <summary>
        /// Started on the first frame and restarted every frame but never stopped, so the first
        /// frame after a reload counts the unloaded interval as elapsed.
        /// </summary>
        private readonly Stopwatch m_watch = new Stopwatch();

        /// <summary>
        /// Worked value: exp(-5)/0.5 ≈ 0.00674/0.5 ≈ 0.0135.
        /// </summary>
        private readonly double m_k = Math.Exp(-m_convergeFactor*m_convergeTime)/m_convergeTime;

        /// <summary>
        /// Changed only through BeginAnimation in OnRendering, since the CLR property has no
        /// setter; each animated value calls OnStackHeightChanged.
        /// </summary>
        public static readonly DependencyProperty StackHeightProperty = DependencyProperty.Register("StackHeight",
            typeof (double), typeof (WaterfallPanel), new PropertyMetadata(0.0, OnStackHeightChanged));

        public static readonly DependencyProperty AnimationPropertiesProperty = m_animationDetailsPropertyKey.DependencyProperty;

        /// <summary>
        /// Serves as the initial Velocity of each new child and as the divisor of the per-frame
        /// fall step in OnRendering.
        /// </summary>
        public static readonly DependencyProperty FallDurationProperty = DependencyProperty.Register("FallDuration",
            typeof (double), typeof (WaterfallPanel), new PropertyMetadata(30.0));

        public static readonly DependencyProperty IsAnimatedProperty = DependencyProperty.Register("IsAnimated",
            typeof (bool), typeof (WaterfallPanel), new PropertyMetadata(true));

        public static readonly DependencyProperty StackedChildGravityProperty =
            DependencyProperty.Register("StackedChildGravity", typeof (double), typeof (WaterfallPanel),
                new PropertyMetadata(18.0));

        /// <summary>
        /// Seconds between fall starts when several stacked children must drop in one arrange pass,
        /// e.g. start times now, now+0.03 s, now+0.06 s.
        /// </summary>
        public static readonly DependencyProperty StackedChildFallDelayProperty =
            DependencyProperty.Register("StackedChildFallDelay", typeof(double), typeof(WaterfallPanel),
                new PropertyMetadata(0.03));

        public WaterfallPanel()
        {
            Loaded += OnLoaded;
            Unloaded += OnUnloaded;
        }

        public event EventHandler StackHeightChanged;

        public double StackHeight
        {
            get { return (double) GetValue(StackHeightProperty); }
        }

        public double FallDuration
        {
            get { return (double) GetValue(FallDurationProperty); }
            set { SetValue(FallDurationProperty, value); }
        }

        public bool IsAnimated
        {
            get { return (bool) GetValue(IsAnimatedProperty); }
            set { SetValue(IsAnimatedProperty, value); }
        }

        public double StackedChildFallDelay
        {
            get { return (double) GetValue(StackedChildFallDelayProperty); }
            set { SetValue(StackedChildFallDelayProperty, value); }
        }

        public double StackedChildGravity
        {
            get { return (double) GetValue(StackedChildGravityProperty); }
            set { SetValue(StackedChildGravityProperty, value); }
        }

        public static ChildAnimationDetails GetAnimationDetails(DependencyObject element)
        {
            return (ChildAnimationDetails) element.GetValue(AnimationPropertiesProperty);
        }

        protected override bool HasLogicalOrientation
        {
            get { return true; }
        }

        protected override Orientation LogicalOrientation
        {
            get { return Orientation.Vertical; }
        }

        /// <summary>
        /// Each added child starts at Offset and TargetOffset 0 (the top edge), not stacked, with
        /// Velocity equal to the current FallDuration.
        /// </summary>
        protected override void OnVisualChildrenChanged(DependencyObject visualAdded, DependencyObject visualRemoved)
        {
            var element = visualAdded as UIElement;
            if (element != null)
            {
                SetAnimationDetails(element, new ChildAnimationDetails(FallDuration));
            }
        }

        /// <summary>
        /// A first pass walks children bottom-up to set targets and stacked state; a second pass
        /// walks top-down to pull children down when the pile overflows the top. No child is
        /// arranged here.
        /// </summary>
        protected override Size ArrangeOverride(Size arrangeSize)
        {
            var children = InternalChildren;
            // If the panel grows by 20, every stacked target moves down by 20, so the pile stays
            // on the bottom edge; on the first arrange m_arrangeSize is empty, so the delta is the
            // full height.
            var heightDelta = arrangeSize.Height - m_arrangeSize.Height;
            m_arrangeSize = arrangeSize;

            // stackedRemainder is the top edge of everything placed so far, starting at the
            // bottom; remainder sums the gaps above falling children.
            var stackedRemainder = arrangeSize.Height;
            var stackedOnlySoFar = true;
            var remainder = 0.0;

            // Advanced by StackedChildFallDelay after each newly scheduled fall, which staggers
            // the drops.
            var now = DateTime.Now;

            for (var i = 0; i < children.Count; i++)
            {
                var element = children[i];
                if (element == null)
                {
                    continue;
                }

                var details = GetAnimationDetails(element);
                // Where this child would rest directly on the one below, e.g. bottom 400 and child
                // height 50 give 350 for child 0.
                var currentStackedOffset = stackedRemainder - element.DesiredSize.Height;

                if (details.IsStacked)
                {
                    details.TargetOffset += heightDelta;
                    // Already at its resting place: snap Offset so no motion is left.
                    if (DoubleUtil.AreClose(details.TargetOffset, currentStackedOffset))
                    {
                        details.Offset = currentStackedOffset;
                    }
                    else
                    {
                        // The support below moved, so retarget and let Animate drop the child
                        // under gravity; a fall already scheduled keeps its start time.
                        details.TargetOffset = currentStackedOffset;
                        if (details.FallStart == null)
                        {
                            details.FallStart = now;
                            now += TimeSpan.FromSeconds(StackedChildFallDelay);
                        }
                    }

                    // The next child stacks on this child's target, not its drawn Offset, so the
                    // pile is computed as if every fall had finished.
                    stackedRemainder = details.TargetOffset;
                    continue;
                }

                // A positive overflow is the gap between this falling child and what lies below
                // it, e.g. 350 − 100 − 50 = 200.
                var overflow = stackedRemainder - details.TargetOffset - element.DesiredSize.Height;
                if (DoubleUtil.GreaterThan(overflow, 0))
                {
                    stackedOnlySoFar = false;
                    remainder += overflow;
                }
                else
                {
                    // Only an unbroken run from the bottom becomes stacked; a child landing on a
                    // still-falling child is clamped but stays unstacked.
                    if (stackedOnlySoFar)
                    {
                        details.IsStacked = true;
                    }
                    details.TargetOffset = currentStackedOffset;
                }
                stackedRemainder = details.TargetOffset;
            }

            bool propagateShift;
            double remainderShift;

            // Case: the pile reaches above the top while gaps remain. E.g. stackedRemainder −50
            // with gaps of 80 gives a limit of min(0, 30) = 0; with gaps of 30 it gives −20.
            if (stackedRemainder < 0 && remainder > 0)
            {
                propagateShift = true;
                remainderShift = Math.Min(0.0, stackedRemainder + remainder);
            }
            else
            {
                propagateShift = false;
                remainderShift = stackedRemainder;
            }

            // From the topmost child down, each child is pushed to at least the limit, which then
            // becomes its bottom edge. Propagation stops at the first child already low enough.
            for (var i = children.Count - 1; i >= 0; i--)
            {
                var element = children[i];
                if (element == null)
                {
                    continue;
                }

                var details = GetAnimationDetails(element);

                if (propagateShift)
                {
                    if (details.TargetOffset < remainderShift)
                    {
                        details.TargetOffset = remainderShift;
                    }
                    else
                    {
                        propagateShift = false;
                    }
                }

                remainderShift = details.TargetOffset + element.DesiredSize.Height;
            }

            return arrangeSize;
        }

        /// <summary>
        /// Children get unlimited height so each reports its natural height; e.g. three 40-high
        /// children in a 100-high slot ask for 100, not 120.
        /// </summary>
        protected override Size MeasureOverride(Size constraint)
        {
            var desiredSize = new Size();
            var children = InternalChildren;
            var childConstraint = new Size(constraint.Width, double.PositiveInfinity);

            for (int i = 0, c = children.Count; i < c; i++)
            {
                var element = children[i];
                if (element == null)
                {
                    continue;
                }

                element.Measure(childConstraint);
                var size = element.DesiredSize;
                desiredSize.Width = Math.Max(desiredSize.Width, size.Width);
                desiredSize.Height += size.Height;
            }

            desiredSize.Height = Math.Min(desiredSize.Height, constraint.Height);

            return desiredSize;
        }

        private static void SetAnimationDetails(DependencyObject element, ChildAnimationDetails value)
        {
            element.SetValue(m_animationDetailsPropertyKey, value);
        }

        /// <summary>
        /// These handlers attach and detach this instance's per-frame handler, so the simulation
        /// runs only while the panel is loaded.
        /// </summary>
        private static void OnLoaded(object sender, RoutedEventArgs e)
        {
            CompositionTarget.Rendering += ((WaterfallPanel) sender).OnRendering;
        }

        private static void OnUnloaded(object sender, RoutedEventArgs e)
        {
            CompositionTarget.Rendering -= ((WaterfallPanel) sender).OnRendering;
        }

        private void OnRendering(object sender, EventArgs e)
        {
            // The first frame only starts the clock, because there is no earlier frame to measure
            // from.
            if (!m_watch.IsRunning)
            {
                m_watch.Start();
                return;
            }

            var elapsed = m_watch.Elapsed.TotalSeconds;
            m_watch.Restart();

            var children = InternalChildren;
            var remainder = m_arrangeSize.Height;
            var stackedOnlySoFar = true;
            var stackedOffset = 0.0;
            double? fallStep = null;

            for (int i = 0, c = children.Count; i < c; i++)
            {
                var element = children[i];
                if (element == null)
                {
                    continue;
                }

                var details = GetAnimationDetails(element);

                if (details.IsStacked)
                {
                    // Stack height is the distance from the bottom to the highest stacked target,
                    // e.g. height 400 and target 250 give 150.
                    stackedOffset = Math.Max(stackedOffset, m_arrangeSize.Height - details.TargetOffset);
                }
                else
                {
                    var currentStackedOffset = remainder - element.DesiredSize.Height;
                    if (!IsAnimated)
                    {
                        // An infinite step lands every falling child on its resting place this
                        // frame.
                        fallStep = double.PositiveInfinity;
                    }
                    else
                    {
                        // Computed once per frame from the first unstacked child and shared by all
                        // falling children. With a fixed resting place of 300, a child starting at
                        // 0 covers it in FallDuration seconds.
                        fallStep = fallStep ?? (currentStackedOffset*elapsed/FallDuration);
                    }
                    var offset = details.TargetOffset + fallStep.Value;

                    // Still above its resting place: keep falling, and break the run so later
                    // children cannot become stacked this frame.
                    if (DoubleUtil.LessThan(offset, currentStackedOffset))
                    {
                        stackedOnlySoFar = false;
                        details.TargetOffset = offset;
                    }
                    else
                    {
                        // Joining the unbroken bottom run makes the child stacked with FallStart
                        // now, so Animate moves it by gravity from here on.
                        if (stackedOnlySoFar)
                        {
                            details.FallStart = DateTime.Now;
                            details.IsStacked = true;
                        }

                        details.TargetOffset = currentStackedOffset;
                    }
                }

                Animate(details, elapsed);

                var width = Math.Max(m_arrangeSize.Width, element.DesiredSize.Width);
                element.Arrange(new Rect(0, details.Offset, width, element.DesiredSize.Height));

                remainder = details.TargetOffset;
            }

            // Begins a fresh 0.3 s eased animation toward the current stack height every frame,
            // replacing the one before.
            BeginAnimation(StackHeightProperty, new DoubleAnimation(stackedOffset, TimeSpan.FromSeconds(0.3)) {EasingFunction = m_ease});
        }

        /// <summary>
        /// Offset is the drawn top position and TargetOffset where it is heading. Velocity is the
        /// gravity speed, and FallStart is when a pending gravity fall may begin.
        /// </summary>
        public class ChildAnimationDetails
        {
            public double Offset;
            public double TargetOffset;
            public double Velocity;
            public bool IsStacked;
            public DateTime? FallStart;

            public ChildAnimationDetails(double initialVelocity)
            {
                Velocity = initialVelocity;
            }
        }

        /// <summary>
        /// Moves Offset toward TargetOffset for one frame: instantly when not animated, by gravity
        /// when stacked, otherwise by exponential easing.
        /// </summary>
        private void Animate(ChildAnimationDetails details, double elapsed)
        {
            if (!IsAnimated)
            {
                details.Offset = details.TargetOffset;
                return;
            }

            if (DoubleUtil.AreClose(details.Offset, details.TargetOffset))
            {
                return;
            }

            if (details.IsStacked)
            {
                // A stacked child below its target jumps up at once; only downward moves are
                // animated.
                if (DoubleUtil.GreaterThan(details.Offset, details.TargetOffset))
                {
                    details.Offset = details.TargetOffset;
                    return;
                }

                // Waits for the staggered start time set in ArrangeOverride.
                if (details.FallStart != null && DateTime.Now < details.FallStart)
                {
                    return;
                }

                // Worked frame: Velocity 30 and elapsed 1/60 give 30 + 3600/60 = 90, then Offset
                // advances 90/60 = 1.5.
                details.Velocity += m_gravityMultiplier * StackedChildGravity * elapsed;
                details.Offset += elapsed*details.Velocity;
                // On passing the target the child is clamped and its fall state cleared, so its
                // next fall starts from Velocity 0.
                if (DoubleUtil.GreaterThan(details.Offset, details.TargetOffset))
                {
                    details.Offset = details.TargetOffset;
                    details.FallStart = null;
                    details.Velocity = 0;
                }
            }
            else
            {
                // Fallback if frame rate is too low: just instantly move to final position.
                if (elapsed > m_convergeTime)
                {
                    // Beyond 0.5 s the factor below turns negative and would overshoot; with the
                    // gap zeroed, the next line leaves Offset unchanged.
                    details.Offset = details.TargetOffset;
                }

                // At 1/60 s the factor is about 0.846, so roughly 15% of the gap closes per frame.
                var value = Math.Exp(-m_convergeFactor*elapsed) - m_k*elapsed;
                details.Offset = details.TargetOffset + value*(details.Offset - details.TargetOffset);
            }
        }

        /// <summary>
        /// Bridges the animated dependency property to the plain StackHeightChanged event through
        /// the Raise helper.
        /// </summary>
        private static void OnStackHeightChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var panel = (WaterfallPanel) d;
            panel.StackHeightChanged.Raise(panel);
        }
    }
}
