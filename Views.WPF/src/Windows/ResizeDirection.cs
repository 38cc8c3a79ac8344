/*
 * Four resize choices: none, either dimension, or both; None is the default.
 */
namespace Views.WPF.Windows
{
    public enum ResizeDirection
    {
        None, Width, Height, WidthAndHeight
    }
}
