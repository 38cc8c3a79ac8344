namespace Contracts
{
    /// <summary>
    /// The start-up batch runs in the order of these values. The application data is loaded
    /// first. The licence prompts only subscribe to the authorisation status, so they come before
    /// VerifyAuthorisation, which lets the first authorisation request through.
    /// </summary>
    public enum BatchActionExecutionOrder
    {
        UserInterface,
        ProcessLicenseRequest,
        ActionCheckImminentLicenseExpiry,
        VerifyAuthorisation,
        ActionRetrieveNewestLicense,
        AuthorizationMonitorAction,
        ShowToaster
    }
}
