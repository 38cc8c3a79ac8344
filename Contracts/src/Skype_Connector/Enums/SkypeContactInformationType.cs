/*
 * Numbers each kind of contact information from -1 up to 56, with Reserved members taking the
 * numbers that have no named use. OnSelfChanged and OnCallParticipantContactChanged pass sequences
 * of these to say which items changed.
 */
namespace Contracts.Skype_Connector.Enums
{
    /// <summary>
    /// From http://technet.microsoft.com/en-us/library/microsoft.rtc.collaboration.contactinformationtype_members.aspx
    /// </summary>
    public enum SkypeContactInformationType
    {
        /// <summary>
        /// Invalid is -1, outside the run that starts at 0, so default(SkypeContactInformationType)
        /// is Availability and not Invalid.
        /// </summary>
        Invalid = -1,
        Availability = 0,
        ActivityId = 1,
        LocationName = 2,
        TimeZone = 3,
        TimeZoneBias = 4,
        MeetingSubject = 5,
        MeetingLocation = 6,
        Activity = 7,
        CustomActivity = 8,
        IdleStartTime = 9,
        DisplayName = 10,
        Reserved1 = 11,
        PrimaryEmailAddress = 12,
        EmailAddresses = 13,
        Title = 14,
        Company = 15,
        Department = 16,
        Office = 17,
        HomePageUrl = 18,
        Photo = 19,
        DefaultNote = 20,
        DefaultNoteType = 21,
        PersonalNote = 22,
        OutOfficeNote = 23,
        SourceNetwork = 24,
        IconUrl = 25,
        IconStream = 26,
        ContactEndpoints = 27,
        Reserved2 = 28,
        Reserved3 = 29,
        NextCalendarStateStartTime = 30,
        Reserved4 = 31,
        CapabilityString = 32,
        Capabilities = 33,
        ContactType = 34,
        Description = 35,
        Reserved5 = 36,
        FirstName = 37,
        LastName = 38,
        Reserved6 = 39,
        Reserved7 = 40,
        Reserved8 = 41,
        Reserved9 = 42,
        Reserved10 = 43,
        /// <summary>
        /// No member uses 44, because the numbering jumps from Reserved10 (43) to CapabilityDetails
        /// (45). Casting 44 gives an unnamed value, and Enum.IsDefined returns false for it.
        /// </summary>
        CapabilityDetails = 45,
        DefaultNotePublishedTime = 46,
        CurrentCalendarState = 47,
        NextCalendarState = 48,
        AttributionString = 49,
        InstantMessageAddresses = 50,
        IsOutOfOffice = 51,
        Reserved11 = 52,
        Reserved12 = 53,
        Reserved13 = 54,
        Reserved14 = 55,
        Reserved15 = 56
    }
}
