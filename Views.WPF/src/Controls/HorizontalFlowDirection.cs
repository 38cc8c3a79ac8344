/*
 * Two horizontal ordering choices; LeftToRight is zero and so the default value.
 */
namespace Views.WPF.Controls
{
    public enum HorizontalFlowDirection
    {
        LeftToRight, RightToLeft
    }
}
