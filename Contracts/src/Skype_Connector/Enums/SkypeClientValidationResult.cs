namespace Contracts.Skype_Connector.Enums
{
    /// <summary>
    /// Unknown means that no client process was found.
    /// </summary>
    public enum SkypeClientValidationResult
    {
        Unknown,
        VersionIncompatible,
        VersionCompatible
    }
}
