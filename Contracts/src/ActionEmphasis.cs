namespace Contracts
{
    /// <summary>
    /// How strongly an action is drawn. The call actions use Primary, Secondary and Warning; the
    /// application menu uses High, Neutral and Low. Normal is the default.
    /// </summary>
    public enum ActionEmphasis
    {
        Normal,
        Neutral,
        High,
        Low,
        Primary,
        Secondary,
        Warning
    }
}
