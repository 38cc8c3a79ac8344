/*
 * Lays out up to five visible children on a grid of six equal columns and rows of TileHeight,
 * changing the layout to suit how many are visible. MeasureOverride and ArrangeOverride compute
 * the same column width and go through the visible children in the same order, so each child's
 * slot index gives the size it is measured at and the rectangle it is arranged in. Collapsed
 * children are measured and arranged at zero size and take no slot. GetResultSize gives the
 * panel's desired size: at most 600 wide, and one, two or three rows tall.
 */
namespace Views.WPF.Controls.TileMenu
{
    using System;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Given the number of UiElements (children) allocate space to
    /// optimise the renderer the menu.
    /// </summary>
    public class TileConsolePanel : Panel
    {
        /// <summary>
        /// AffectsParentMeasure makes the parent measure again when TileHeight changes, because the
        /// panel's desired height is a multiple of it.
        /// </summary>
        public static readonly DependencyProperty TileHeightProperty = DependencyProperty.Register(
            "TileHeight",
            typeof(double),
            typeof(TileConsolePanel),
            new FrameworkPropertyMetadata(48.0, FrameworkPropertyMetadataOptions.AffectsParentMeasure));

        // the maximum width of each tile (if the available space allows)
        private const double m_maxTileWidth = 100.0;

        public double TileHeight
        {
            get
            {
                return (double)GetValue(TileHeightProperty);
            }

            set
            {
                SetValue(TileHeightProperty, value);
            }
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            // Columns are 100 wide once more than 600 is available, and otherwise a sixth of the
            // width; for example 480 gives 80, and an infinite width gives 100.
            var tileWidth = availableSize.Width > MaxTotalWidth ? m_maxTileWidth : (availableSize.Width / 6);
            var children = this.InternalChildren;
            // OfType skips null entries, so null children do not count toward the layout choice.
            var visibleChildCount = children.OfType<UIElement>().Count(e => !(e.Visibility == Visibility.Collapsed));
            var normalSizedTileIndex = 0;
            for (var i = 0; i < children.Count; i++)
            {
                var child = children[i];
                if (child == null)
                {
                    continue;
                }

                if (child.Visibility == Visibility.Collapsed)
                {
                    child.Measure(new Size(0.0, 0.0));
                    continue;
                }

                // Slots run 0 to 4, so only the first five visible children are measured; with 5
                // visible, slots 0 and 1 are 3 columns by 2 rows and slots 2, 3 and 4 share the
                // third row at 3, 2 and 1 columns.
                switch (normalSizedTileIndex)
                {
                    case 0:
                        if (visibleChildCount == 1)
                        {
                            child.Measure(new Size(tileWidth * 6, TileHeight));
                        }
                        else
                        {
                            child.Measure(new Size(tileWidth * 3, TileHeight * 2));
                        }

                        break;
                    case 1:
                        if (visibleChildCount == 3)
                        {
                            child.Measure(new Size(tileWidth * 3, TileHeight));
                        }
                        else
                        {
                            child.Measure(new Size(tileWidth * 3, TileHeight * 2));
                        }

                        break;
                    case 2:
                        child.Measure(new Size(tileWidth * 3, TileHeight));
                        break;
                    case 3:
                        if ((visibleChildCount == 4) == true)
                        {
                            child.Measure(new Size(tileWidth * 3, TileHeight));
                        }
                        else
                        {
                            child.Measure(new Size(tileWidth * 2, TileHeight));
                        }

                        break;
                    case 4:
                        // With a width of 480 and TileHeight 48, slot 4 is measured at 80 by 48.
                        child.Measure(new Size(1 * tileWidth, TileHeight));
                        break;
                }

                normalSizedTileIndex++;
            }

            return GetResultSize(visibleChildCount, availableSize);
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            var tileWidth = finalSize.Width > MaxTotalWidth ? m_maxTileWidth : (finalSize.Width / 6);
            var children = this.InternalChildren;
            // Must match the count and slot order used in MeasureOverride so that each child is
            // arranged in the size it was measured for.
            var visibleChildCount = children.OfType<UIElement>().Count(e => !(e.Visibility == Visibility.Collapsed));
            var normalSizedTileIndex = 0;
            for (var i = 0; i < children.Count; i++)
            {
                var child = children[i];
                if (child == null)
                {
                    continue;
                }

                if (child.Visibility == Visibility.Collapsed)
                {
                    child.Arrange(new Rect(0, 0, 0, 0));
                    continue;
                }

                switch (normalSizedTileIndex)
                {
                    case 0:
                        // A single visible child fills the whole width of one row.
                        if ((visibleChildCount == 1) == true)
                        {
                            child.Arrange(new Rect(0, 0, tileWidth * 6, TileHeight));
                        }
                        else
                        {
                            child.Arrange(new Rect(0, 0, tileWidth * 3, TileHeight * 2));
                        }

                        break;
                    case 1:
                        // With 3 visible, slots 1 and 2 stack in the right half beside the 2-row
                        // first tile.
                        if ((visibleChildCount == 3) == true)
                        {
                            child.Arrange(new Rect(tileWidth * 3, 0, tileWidth * 3, TileHeight));
                        }
                        else
                        {
                            child.Arrange(new Rect(tileWidth * 3, 0, tileWidth * 3, TileHeight * 2));
                        }

                        break;
                    case 2:
                        if ((visibleChildCount == 3) == true)
                        {
                            child.Arrange(new Rect(tileWidth * 3, TileHeight, tileWidth * 3, TileHeight));
                        }
                        else
                        {
                            // With 4 or more visible, slot 2 starts the third row at the left;
                            // with 480 wide and TileHeight 48 it is placed at (0, 96), 240 by 48.
                            child.Arrange(new Rect(0, TileHeight * 2, tileWidth * 3, TileHeight));
                        }

                        break;
                    case 3:
                        if ((visibleChildCount == 4) == true)
                        {
                            child.Arrange(new Rect(tileWidth * 3, TileHeight * 2, tileWidth * 3, TileHeight));
                        }
                        else
                        {
                            // With 5 or more visible, slot 3 takes 2 columns so slot 4 fits in the
                            // last one; at 480 wide it sits at x 240, 160 wide, with slot 4 at x
                            // 400, 80 wide.
                            child.Arrange(new Rect(tileWidth * 3, TileHeight * 2, tileWidth * 2, TileHeight));
                        }

                        break;
                    case 4:
                        child.Arrange(new Rect(tileWidth * 5, TileHeight * 2, tileWidth * 1, TileHeight));
                        break;
                }

                normalSizedTileIndex++;
            }

            return finalSize;
        }

        private static double MaxTotalWidth
        {
            get
            {
                return 600;
            }
        }

        private Size GetResultSize(int visibleChildCount, Size availableSize)
        {
            var size = new Size();
            // With no visible children the panel asks for zero size.
            if (visibleChildCount == 0)
            {
                return size;
            }

            // Width is capped at 600, the same limit that sets 100-wide columns, so the panel
            // never asks for more than six 100-wide columns.
            size.Width = availableSize.Width > MaxTotalWidth ? MaxTotalWidth : availableSize.Width;
            if (visibleChildCount == 1)
            {
                size.Height = TileHeight;
            }
            else if (visibleChildCount >= 2 && visibleChildCount <= 3)
            {
                size.Height = TileHeight * 2;
            }
            else
            {
                size.Height = TileHeight * 3;
            }

            return size;
        }
    }
}
