namespace Contracts.Menus
{
    /// <summary>
    /// A higher value ranks higher. Values are shared on purpose: AddToPhonebook and
    /// ViewContactDetails are both 1300, and Hangup and DestinationCancel are both 750.
    /// </summary>
    public enum CallActionPriority
    {
        // low priority transfer (= answer + supervised) 
        // is used as default (double-clickable) action 
        // for call in primary region
        LowPriorityTransfer = 1400,
        
        // place it at the top of overflow menu
        AddToPhonebook = 1300,
        ViewContactDetails = 1300,

        SetCallForward = 1250,

        // high priority change presence interaction is displayed always
        // at the top right corner of skype lync
        SetContactPresence = 1200,

        // middle priority change presence interaction is displayed always
        // in New item menu and if there is a space left
        // at the top right corner of skype lync
        NotifyMe = 1150,
        /// <summary>
        /// One above NotifyMe, so cancel ranks directly over notify.
        /// </summary>
        CancelNotifyMe = 1151,

        EmailContact  = 1100,

        AddFavorite = 1000,
        RemoveFavorite = 950,

        // menu item is *not* displayed as direct action, always a sub menu.
        // Priority used to select menu items for which to show sub menu entry.
        Overflow = 900,

        Park = 895,

        SendEmail = 890,
        SendIM = 880,

        TransferToVoicemail = 850,

        // menu item is *not* displayed as direct action, only as menu item
        // and favorites (fullcharm) that are used as menu placeholders.
        // Priority can be used to select first items if there is no space left in UI.
        EmailToAddress = 800,

        Conference = 780,

        DestinationCancel = 750,
        Hangup = 750,
        Hold = 700,
        ParkFor = 650,
        SwapHeld = 600,
        Join = 600,

        SendEmailHigh = 550,
        PriorityTransfer = 500,

        CompleteTransfer = 400,
        
        Answer = 300,

        /// <summary>
        /// MakeCall uses 400, the same as CompleteTransfer, so the two share a rank.
        /// </summary>
        MakeCall = 400,
        RequestCall = 200,

        PickupCall = 100,

        /// <summary>
        /// These values from here on overlap the call-action values and rank the entries of the
        /// application menu.
        /// </summary>
        ChangeAvailablity = 500,
        RegisterApplication = 550,
        Exit = 600,
        Preferences = 700,
        Help = 800
    }

}
