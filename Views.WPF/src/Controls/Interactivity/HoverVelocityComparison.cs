/*
 * Two comparison choices; LessThan is zero and so the default value.
 */
namespace Views.WPF.Controls.Interactivity
{
    public enum HoverVelocityComparison
    {
        LessThan, GreaterThan
    }
}
