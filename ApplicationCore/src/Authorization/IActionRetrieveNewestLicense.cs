namespace ApplicationCore.Authorization
{
    /// <summary>
    /// Fetches a newer licence from the licence server when the current one nears expiry, is in grace or has expired.
    /// </summary>
    public interface IActionRetrieveNewestLicense
    {
        void Execute();
    }
}
