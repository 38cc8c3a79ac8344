namespace Contracts.Call_Manager.Enums
{
    /// <summary>
    /// How the call information is shown. Warning highlights the call's header.
    /// </summary>
    public enum CallInformationFormat
    {
        StringFormat,
        Warning
    }
}
