namespace Contracts.Preference
{
    /// <summary>
    /// Saved bounds of one window. No caller reads its values yet.
    /// </summary>
    public class BoundsRect
    {
    }
}
