/*
 * Runs a version check and reports Unknown, VersionIncompatible or VersionCompatible.
 */
using Contracts.Skype_Connector.Enums;

namespace Contracts.Skype_Connector.Interfaces
{
    public interface  ISkypeClientValidation
    {
        SkypeClientValidationResult VersionCheck();
    }
}
