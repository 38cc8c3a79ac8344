/*
 * Lists three choices, None, ClearSelection and SelectFirst; None is zero and so the default.
 */
namespace Views.WPF.Controls.Behaviors
{
    public enum FocusExitAction
    {
        None, ClearSelection, SelectFirst
    }
}
