/*
 * Two vertical ordering choices; TopToBottom is zero and so the default value.
 */
namespace Views.WPF.Controls
{
    public enum VerticalFlowDirection
    {
        TopToBottom, BottomToTop
    }
}
