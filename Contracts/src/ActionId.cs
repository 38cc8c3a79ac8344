namespace Contracts
{
    /// <summary>
    /// Identifies a call action in a menu. The call manager builds menus from these ids, and the
    /// localisation table looks up the key, title and emphasis of each id.
    /// </summary>
    public enum ActionId
    {
        Answer,
        /// <summary>
        /// Takes a parked or held call back.
        /// </summary>
        PickUp,
        Hangup,
        Hold,
        JoinCall,
        BlindTransfer,
        SupervisedTransfer,
        CompleteTransfer,
        SwapHeld,
        /// <summary>
        /// Cancels the consultation call of a supervised transfer.
        /// </summary>
        DestinationCancel,
        TransferVoicemail,
        MakeACall,
        SendIM,
        NotifyMe,
        CancelNotifyMe,
        SendEmail,
        ChangeMyAvailability,
        Park,
        ParkFor
    }
}
