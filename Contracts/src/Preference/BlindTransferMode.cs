namespace Contracts.Preference
{
    /// <summary>
    /// Selects the mechanism used for blind transfer. Standard falls back to the SDK redirect.
    /// </summary>
    public enum BlindTransferMode
    {
        Safe, // use blind transfer ActionId.InitiateBlindTransfer (CALLUI)
        Standard // fall back to UCSDK blind transfer (no SRT tag and InitiateRedirect -> REDIRECT (AND not CALLUI))
    }

}
