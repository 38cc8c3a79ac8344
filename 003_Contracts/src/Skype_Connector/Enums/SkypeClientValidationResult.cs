namespace Contracts.Skype_Connector.Enums
{
    /// <summary>
    /// Unknown means that no version check has completed.
    /// </summary>
    public enum SkypeClientValidationResult
    {
        Unknown,
        VersionIncompatible,
        VersionCompatible
    }
}
