/*
 * Layout contract with Arrange, a MeasureSize that turns a suggested Size into a Size, and a
 * pixel-offset flag.
 */
using System.Windows;

namespace Views.WPF.Controls.TileMenu
{
    public interface ITiler
    {
        bool AddPixelOffset { get; set; }

        void Arrange();

        Size MeasureSize(Size suggestedSize);
    }
}
