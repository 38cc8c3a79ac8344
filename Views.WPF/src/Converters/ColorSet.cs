/*
 * Three color choices; ToMainColor is zero and so the default value.
 */
namespace Views.WPF.Converters
{
    public enum ColorSet
    {
        ToMainColor, ToEmphasizedColor, ToDarkenedColor
    }
}
