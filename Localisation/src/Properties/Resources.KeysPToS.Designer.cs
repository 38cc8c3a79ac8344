namespace Localisation.Properties {
    
    
    internal partial class Resources {
        
        internal static string PhoneNumberType_Other {
            get {
                return ResourceManager.GetString("PhoneNumberType_Other", resourceCulture);
            }
        }
        
        internal static string PhoneNumberType_Pager {
            get {
                return ResourceManager.GetString("PhoneNumberType_Pager", resourceCulture);
            }
        }
        
        internal static string PhoneNumberType_Skype {
            get {
                return ResourceManager.GetString("PhoneNumberType_Skype", resourceCulture);
            }
        }
        
        internal static string PhoneNumberType_Xmpp {
            get {
                return ResourceManager.GetString("PhoneNumberType_Xmpp", resourceCulture);
            }
        }
        
        internal static string Preference_AdvancedOptionsTitle {
            get {
                return ResourceManager.GetString("Preference_AdvancedOptionsTitle", resourceCulture);
            }
        }
        
        internal static string Preference_AfterSecond {
            get {
                return ResourceManager.GetString("Preference_AfterSecond", resourceCulture);
            }
        }
        
        internal static string Preference_AutomaticDelivery {
            get {
                return ResourceManager.GetString("Preference_AutomaticDelivery", resourceCulture);
            }
        }
        
        internal static string Preference_BlindTransferExplanation {
            get {
                return ResourceManager.GetString("Preference_BlindTransferExplanation", resourceCulture);
            }
        }
        
        internal static string Preference_BlindTransferLabel {
            get {
                return ResourceManager.GetString("Preference_BlindTransferLabel", resourceCulture);
            }
        }
        
        internal static string Preference_BlindTransferModeTitle {
            get {
                return ResourceManager.GetString("Preference_BlindTransferModeTitle", resourceCulture);
            }
        }
        
        internal static string Preference_Console_PlayAfterDelay {
            get {
                return ResourceManager.GetString("Preference_Console_PlayAfterDelay", resourceCulture);
            }
        }
        
        internal static string Preference_Console_PlayImmediately {
            get {
                return ResourceManager.GetString("Preference_Console_PlayImmediately", resourceCulture);
            }
        }
        
        internal static string Preference_Console_PlaySoundLabel {
            get {
                return ResourceManager.GetString("Preference_Console_PlaySoundLabel", resourceCulture);
            }
        }
        
        internal static string Preference_Console_PopDelaySeconds {
            get {
                return ResourceManager.GetString("Preference_Console_PopDelaySeconds", resourceCulture);
            }
        }
        
        internal static string Preference_Console_PopupNotification {
            get {
                return ResourceManager.GetString("Preference_Console_PopupNotification", resourceCulture);
            }
        }
        
        internal static string Preference_Console_SoundDelaySeconds {
            get {
                return ResourceManager.GetString("Preference_Console_SoundDelaySeconds", resourceCulture);
            }
        }
        
        internal static string Preference_Console_SoundNotification {
            get {
                return ResourceManager.GetString("Preference_Console_SoundNotification", resourceCulture);
            }
        }
        
        internal static string Preference_DefaultTransferOptionsTitle {
            get {
                return ResourceManager.GetString("Preference_DefaultTransferOptionsTitle", resourceCulture);
            }
        }
        
        internal static string Preference_LoggingLevelLabel {
            get {
                return ResourceManager.GetString("Preference_LoggingLevelLabel", resourceCulture);
            }
        }
        
        internal static string Preference_NonSafeTransferExplanation {
            get {
                return ResourceManager.GetString("Preference_NonSafeTransferExplanation", resourceCulture);
            }
        }
        
        internal static string Preference_NonSafeTransferLabel {
            get {
                return ResourceManager.GetString("Preference_NonSafeTransferLabel", resourceCulture);
            }
        }
        
        internal static string Preference_NotificationOptionsTitle {
            get {
                return ResourceManager.GetString("Preference_NotificationOptionsTitle", resourceCulture);
            }
        }
        
        internal static string Preference_PopConsoleForIncomingCall {
            get {
                return ResourceManager.GetString("Preference_PopConsoleForIncomingCall", resourceCulture);
            }
        }
        
        internal static string Preference_PopConsoleOnChatCall {
            get {
                return ResourceManager.GetString("Preference_PopConsoleOnChatCall", resourceCulture);
            }
        }
        
        internal static string Preference_SafeTransferExplanation {
            get {
                return ResourceManager.GetString("Preference_SafeTransferExplanation", resourceCulture);
            }
        }
        
        internal static string Preference_SafeTransferLabel {
            get {
                return ResourceManager.GetString("Preference_SafeTransferLabel", resourceCulture);
            }
        }
        
        internal static string Preference_SupervisedTransferExplanation {
            get {
                return ResourceManager.GetString("Preference_SupervisedTransferExplanation", resourceCulture);
            }
        }
        
        internal static string Preference_SupervisedTransferLabel {
            get {
                return ResourceManager.GetString("Preference_SupervisedTransferLabel", resourceCulture);
            }
        }
        
        internal static string Preference_TransferCallImmediately {
            get {
                return ResourceManager.GetString("Preference_TransferCallImmediately", resourceCulture);
            }
        }
        
        internal static string Preference_TransferModeExplanation {
            get {
                return ResourceManager.GetString("Preference_TransferModeExplanation", resourceCulture);
            }
        }
        
        internal static string Preference_TransferWithNotes {
            get {
                return ResourceManager.GetString("Preference_TransferWithNotes", resourceCulture);
            }
        }
        
        internal static string PreferenceLabel {
            get {
                return ResourceManager.GetString("PreferenceLabel", resourceCulture);
            }
        }
        
        internal static string Preferences_AddQueueLabel {
            get {
                return ResourceManager.GetString("Preferences_AddQueueLabel", resourceCulture);
            }
        }
        
        internal static string Preferences_AgentAlerts {
            get {
                return ResourceManager.GetString("Preferences_AgentAlerts", resourceCulture);
            }
        }
        
        internal static string Preferences_AlertsNotifications {
            get {
                return ResourceManager.GetString("Preferences_AlertsNotifications", resourceCulture);
            }
        }
        
        internal static string Preferences_ChangePasscodeSelector {
            get {
                return ResourceManager.GetString("Preferences_ChangePasscodeSelector", resourceCulture);
            }
        }
        
        internal static string Preferences_ChangePassword {
            get {
                return ResourceManager.GetString("Preferences_ChangePassword", resourceCulture);
            }
        }
        
        internal static string Preferences_ChangePrimeLine {
            get {
                return ResourceManager.GetString("Preferences_ChangePrimeLine", resourceCulture);
            }
        }
        
        internal static string Preferences_ChangePrimeLineSelector {
            get {
                return ResourceManager.GetString("Preferences_ChangePrimeLineSelector", resourceCulture);
            }
        }
        
        internal static string Preferences_ChatDisplayName_FirstLast {
            get {
                return ResourceManager.GetString("Preferences_ChatDisplayName_FirstLast", resourceCulture);
            }
        }
        
        internal static string Preferences_ChatDisplayName_FirstOnly {
            get {
                return ResourceManager.GetString("Preferences_ChatDisplayName_FirstOnly", resourceCulture);
            }
        }
        
        internal static string Preferences_ChatDisplayName_LastOnly {
            get {
                return ResourceManager.GetString("Preferences_ChatDisplayName_LastOnly", resourceCulture);
            }
        }
        
        internal static string Preferences_ChatDisplayName_SubText {
            get {
                return ResourceManager.GetString("Preferences_ChatDisplayName_SubText", resourceCulture);
            }
        }
        
        internal static string Preferences_ChatDisplayName_Title {
            get {
                return ResourceManager.GetString("Preferences_ChatDisplayName_Title", resourceCulture);
            }
        }
        
        internal static string Preferences_Console_PlaySoundLabel {
            get {
                return ResourceManager.GetString("Preferences_Console_PlaySoundLabel", resourceCulture);
            }
        }
        
        internal static string Preferences_Console_PopAfterDelay {
            get {
                return ResourceManager.GetString("Preferences_Console_PopAfterDelay", resourceCulture);
            }
        }
        
        internal static string Preferences_Console_PopForCallsWaiting {
            get {
                return ResourceManager.GetString("Preferences_Console_PopForCallsWaiting", resourceCulture);
            }
        }
        
        internal static string Preferences_Console_PopImmediately {
            get {
                return ResourceManager.GetString("Preferences_Console_PopImmediately", resourceCulture);
            }
        }
        
        internal static string Preferences_Console_PopOnCallInQueueLabel {
            get {
                return ResourceManager.GetString("Preferences_Console_PopOnCallInQueueLabel", resourceCulture);
            }
        }
        
        internal static string Preferences_Console_PopOnCallLabel {
            get {
                return ResourceManager.GetString("Preferences_Console_PopOnCallLabel", resourceCulture);
            }
        }
        
        internal static string Preferences_ConsoleNotifications {
            get {
                return ResourceManager.GetString("Preferences_ConsoleNotifications", resourceCulture);
            }
        }
        
        internal static string Preferences_ContactsAndGroups {
            get {
                return ResourceManager.GetString("Preferences_ContactsAndGroups", resourceCulture);
            }
        }
        
        internal static string Preferences_ContactsAndGroupsSelector {
            get {
                return ResourceManager.GetString("Preferences_ContactsAndGroupsSelector", resourceCulture);
            }
        }
        
        internal static string Preferences_DefaultSoundName {
            get {
                return ResourceManager.GetString("Preferences_DefaultSoundName", resourceCulture);
            }
        }
        
        internal static string Preferences_DefaultSoundSelector {
            get {
                return ResourceManager.GetString("Preferences_DefaultSoundSelector", resourceCulture);
            }
        }
        
        internal static string Preferences_DoNotAutoSwitch {
            get {
                return ResourceManager.GetString("Preferences_DoNotAutoSwitch", resourceCulture);
            }
        }
        
        internal static string Preferences_DoNotAutoSwitch_Description {
            get {
                return ResourceManager.GetString("Preferences_DoNotAutoSwitch_Description", resourceCulture);
            }
        }
        
        internal static string Preferences_DontPlaySound {
            get {
                return ResourceManager.GetString("Preferences_DontPlaySound", resourceCulture);
            }
        }
        
        internal static string Preferences_DontPopConsole {
            get {
                return ResourceManager.GetString("Preferences_DontPopConsole", resourceCulture);
            }
        }
        
        internal static string Preferences_FilterAgentsView {
            get {
                return ResourceManager.GetString("Preferences_FilterAgentsView", resourceCulture);
            }
        }
        
        internal static string Preferences_FilterAgentsView_ZeroResultsWarning {
            get {
                return ResourceManager.GetString("Preferences_FilterAgentsView_ZeroResultsWarning", resourceCulture);
            }
        }
        
        internal static string Preferences_FilterViewsSelector {
            get {
                return ResourceManager.GetString("Preferences_FilterViewsSelector", resourceCulture);
            }
        }
        
        internal static string Preferences_GeneralOptions {
            get {
                return ResourceManager.GetString("Preferences_GeneralOptions", resourceCulture);
            }
        }
        
        internal static string Preferences_GeneralOptionsSelector {
            get {
                return ResourceManager.GetString("Preferences_GeneralOptionsSelector", resourceCulture);
            }
        }
        
        internal static string Preferences_GlobalHotKeysOptions {
            get {
                return ResourceManager.GetString("Preferences_GlobalHotKeysOptions", resourceCulture);
            }
        }
        
        internal static string Preferences_GlobalHotKeysOptionsSelector {
            get {
                return ResourceManager.GetString("Preferences_GlobalHotKeysOptionsSelector", resourceCulture);
            }
        }
        
        internal static string Preferences_Immediately {
            get {
                return ResourceManager.GetString("Preferences_Immediately", resourceCulture);
            }
        }
        
        internal static string Preferences_IndividualQueueTones {
            get {
                return ResourceManager.GetString("Preferences_IndividualQueueTones", resourceCulture);
            }
        }
        
        internal static string Preferences_InfoPanel {
            get {
                return ResourceManager.GetString("Preferences_InfoPanel", resourceCulture);
            }
        }
        
        internal static string Preferences_InfoPanel_Description {
            get {
                return ResourceManager.GetString("Preferences_InfoPanel_Description", resourceCulture);
            }
        }
        
        internal static string Preferences_LoginOptions {
            get {
                return ResourceManager.GetString("Preferences_LoginOptions", resourceCulture);
            }
        }
        
        internal static string Preferences_LoginOptionsSelector {
            get {
                return ResourceManager.GetString("Preferences_LoginOptionsSelector", resourceCulture);
            }
        }
        
        internal static string Preferences_Notifications {
            get {
                return ResourceManager.GetString("Preferences_Notifications", resourceCulture);
            }
        }
        
        internal static string Preferences_NotificationsSelector {
            get {
                return ResourceManager.GetString("Preferences_NotificationsSelector", resourceCulture);
            }
        }
        
        internal static string Preferences_OperatorQueueSound {
            get {
                return ResourceManager.GetString("Preferences_OperatorQueueSound", resourceCulture);
            }
        }
        
        internal static string Preferences_PhoneCalls {
            get {
                return ResourceManager.GetString("Preferences_PhoneCalls", resourceCulture);
            }
        }
        
        internal static string Preferences_PlaySoundLabel {
            get {
                return ResourceManager.GetString("Preferences_PlaySoundLabel", resourceCulture);
            }
        }
        
        internal static string Preferences_PresenceOptions_Title {
            get {
                return ResourceManager.GetString("Preferences_PresenceOptions_Title", resourceCulture);
            }
        }
        
        internal static string Preferences_PresenceOptionsLabel {
            get {
                return ResourceManager.GetString("Preferences_PresenceOptionsLabel", resourceCulture);
            }
        }
        
        internal static string Preferences_PresenceTimer_10min {
            get {
                return ResourceManager.GetString("Preferences_PresenceTimer_10min", resourceCulture);
            }
        }
        
        internal static string Preferences_PresenceTimer_15min {
            get {
                return ResourceManager.GetString("Preferences_PresenceTimer_15min", resourceCulture);
            }
        }
        
        internal static string Preferences_PresenceTimer_1min {
            get {
                return ResourceManager.GetString("Preferences_PresenceTimer_1min", resourceCulture);
            }
        }
        
        internal static string Preferences_PresenceTimer_2min {
            get {
                return ResourceManager.GetString("Preferences_PresenceTimer_2min", resourceCulture);
            }
        }
        
        internal static string Preferences_PresenceTimer_30min {
            get {
                return ResourceManager.GetString("Preferences_PresenceTimer_30min", resourceCulture);
            }
        }
        
        internal static string Preferences_PresenceTimer_30sec {
            get {
                return ResourceManager.GetString("Preferences_PresenceTimer_30sec", resourceCulture);
            }
        }
        
        internal static string Preferences_PresenceTimer_5min {
            get {
                return ResourceManager.GetString("Preferences_PresenceTimer_5min", resourceCulture);
            }
        }
        
        internal static string Preferences_PresenceTimer_60min {
            get {
                return ResourceManager.GetString("Preferences_PresenceTimer_60min", resourceCulture);
            }
        }
        
        internal static string Preferences_PresenceTimer_Never {
            get {
                return ResourceManager.GetString("Preferences_PresenceTimer_Never", resourceCulture);
            }
        }
        
        internal static string Preferences_QueueAlerts {
            get {
                return ResourceManager.GetString("Preferences_QueueAlerts", resourceCulture);
            }
        }
        
        internal static string Preferences_QueueSoundSelector {
            get {
                return ResourceManager.GetString("Preferences_QueueSoundSelector", resourceCulture);
            }
        }
        
        internal static string Preferences_RemoveLabel {
            get {
                return ResourceManager.GetString("Preferences_RemoveLabel", resourceCulture);
            }
        }
        
        internal static string Preferences_ResetOptions {
            get {
                return ResourceManager.GetString("Preferences_ResetOptions", resourceCulture);
            }
        }
        
        internal static string Preferences_ResetOptionsLabel {
            get {
                return ResourceManager.GetString("Preferences_ResetOptionsLabel", resourceCulture);
            }
        }
        
        internal static string Preferences_ResetOptionsSelector {
            get {
                return ResourceManager.GetString("Preferences_ResetOptionsSelector", resourceCulture);
            }
        }
        
        internal static string Preferences_ResetOptionsWarningLabel {
            get {
                return ResourceManager.GetString("Preferences_ResetOptionsWarningLabel", resourceCulture);
            }
        }
        
        internal static string Preferences_SelectQueue {
            get {
                return ResourceManager.GetString("Preferences_SelectQueue", resourceCulture);
            }
        }
        
        internal static string Preferences_ShowShowQueryUrl {
            get {
                return ResourceManager.GetString("Preferences_ShowShowQueryUrl", resourceCulture);
            }
        }
        
        internal static string Preferences_SignOutOptions {
            get {
                return ResourceManager.GetString("Preferences_SignOutOptions", resourceCulture);
            }
        }
        
        internal static string Preferences_Sound {
            get {
                return ResourceManager.GetString("Preferences_Sound", resourceCulture);
            }
        }
        
        internal static string Preferences_SoundNoneOption {
            get {
                return ResourceManager.GetString("Preferences_SoundNoneOption", resourceCulture);
            }
        }
        
        internal static string Preferences_SoundNotifications {
            get {
                return ResourceManager.GetString("Preferences_SoundNotifications", resourceCulture);
            }
        }
        
        internal static string Preferences_SoundNotificationsDescription {
            get {
                return ResourceManager.GetString("Preferences_SoundNotificationsDescription", resourceCulture);
            }
        }
        
        internal static string Preferences_SwitchOnOffering {
            get {
                return ResourceManager.GetString("Preferences_SwitchOnOffering", resourceCulture);
            }
        }
        
        internal static string Preferences_SwitchOnOffering_Description {
            get {
                return ResourceManager.GetString("Preferences_SwitchOnOffering_Description", resourceCulture);
            }
        }
        
        internal static string Preferences_SwitchWhenConnected {
            get {
                return ResourceManager.GetString("Preferences_SwitchWhenConnected", resourceCulture);
            }
        }
        
        internal static string Preferences_SwitchWhenConnected_Description {
            get {
                return ResourceManager.GetString("Preferences_SwitchWhenConnected_Description", resourceCulture);
            }
        }
        
        internal static string Preferences_TransferOptions {
            get {
                return ResourceManager.GetString("Preferences_TransferOptions", resourceCulture);
            }
        }
        
        internal static string PreferencesSaveFailed {
            get {
                return ResourceManager.GetString("PreferencesSaveFailed", resourceCulture);
            }
        }
        
        internal static string PreferencesWindowTitle {
            get {
                return ResourceManager.GetString("PreferencesWindowTitle", resourceCulture);
            }
        }
        
        internal static string PresenceProfile_BusinessTravel {
            get {
                return ResourceManager.GetString("PresenceProfile_BusinessTravel", resourceCulture);
            }
        }
        
        internal static string PresenceProfile_Conference {
            get {
                return ResourceManager.GetString("PresenceProfile_Conference", resourceCulture);
            }
        }
        
        internal static string PresenceProfile_ConferenceCall {
            get {
                return ResourceManager.GetString("PresenceProfile_ConferenceCall", resourceCulture);
            }
        }
        
        internal static string PresenceProfile_DoNotDisturb {
            get {
                return ResourceManager.GetString("PresenceProfile_DoNotDisturb", resourceCulture);
            }
        }
        
        internal static string PresenceProfile_InAMeeting {
            get {
                return ResourceManager.GetString("PresenceProfile_InAMeeting", resourceCulture);
            }
        }
        
        internal static string PresenceProfile_InTheOffice {
            get {
                return ResourceManager.GetString("PresenceProfile_InTheOffice", resourceCulture);
            }
        }
        
        internal static string PresenceProfile_Lunch {
            get {
                return ResourceManager.GetString("PresenceProfile_Lunch", resourceCulture);
            }
        }
        
        internal static string PresenceProfile_Mobile {
            get {
                return ResourceManager.GetString("PresenceProfile_Mobile", resourceCulture);
            }
        }
        
        internal static string PresenceProfile_OutOfOffice {
            get {
                return ResourceManager.GetString("PresenceProfile_OutOfOffice", resourceCulture);
            }
        }
        
        internal static string PresenceProfile_OutOfOfficeSick {
            get {
                return ResourceManager.GetString("PresenceProfile_OutOfOfficeSick", resourceCulture);
            }
        }
        
        internal static string PresenceProfile_OutOfOfficeVacation {
            get {
                return ResourceManager.GetString("PresenceProfile_OutOfOfficeVacation", resourceCulture);
            }
        }
        
        internal static string PresenceProfile_Training {
            get {
                return ResourceManager.GetString("PresenceProfile_Training", resourceCulture);
            }
        }
        
        internal static string ProductKeyWatermark {
            get {
                return ResourceManager.GetString("ProductKeyWatermark", resourceCulture);
            }
        }
        
        internal static string QueryDataLabel {
            get {
                return ResourceManager.GetString("QueryDataLabel", resourceCulture);
            }
        }
        
        internal static string QueueAlert_ButtonMainText {
            get {
                return ResourceManager.GetString("QueueAlert_ButtonMainText", resourceCulture);
            }
        }
        
        internal static string QueueAlert_MultipleAlertInfoText {
            get {
                return ResourceManager.GetString("QueueAlert_MultipleAlertInfoText", resourceCulture);
            }
        }
        
        internal static string QueueAlert_Queue_AverageHandleTime {
            get {
                return ResourceManager.GetString("QueueAlert_Queue_AverageHandleTime", resourceCulture);
            }
        }
        
        internal static string QueueAlert_Queue_CallsToPrimeAgentsRatio {
            get {
                return ResourceManager.GetString("QueueAlert_Queue_CallsToPrimeAgentsRatio", resourceCulture);
            }
        }
        
        internal static string QueueAlert_Queue_CallVolume {
            get {
                return ResourceManager.GetString("QueueAlert_Queue_CallVolume", resourceCulture);
            }
        }
        
        internal static string QueueAlert_Queue_LongestWaitTime {
            get {
                return ResourceManager.GetString("QueueAlert_Queue_LongestWaitTime", resourceCulture);
            }
        }
        
        internal static string QueueAlert_Queue_NumberOfAvailableAgents {
            get {
                return ResourceManager.GetString("QueueAlert_Queue_NumberOfAvailableAgents", resourceCulture);
            }
        }
        
        internal static string QueueAlert_Queue_ServiceLevel {
            get {
                return ResourceManager.GetString("QueueAlert_Queue_ServiceLevel", resourceCulture);
            }
        }
        
        internal static string QueueCallsCheckBoxLabel {
            get {
                return ResourceManager.GetString("QueueCallsCheckBoxLabel", resourceCulture);
            }
        }
        
        internal static string QueueContactCard_AvailableAgents {
            get {
                return ResourceManager.GetString("QueueContactCard_AvailableAgents", resourceCulture);
            }
        }
        
        internal static string QueueContactCard_CallsWaiting {
            get {
                return ResourceManager.GetString("QueueContactCard_CallsWaiting", resourceCulture);
            }
        }
        
        internal static string QueueContactCard_IdleAgents {
            get {
                return ResourceManager.GetString("QueueContactCard_IdleAgents", resourceCulture);
            }
        }
        
        internal static string QueueContactCard_LongestWaitTime {
            get {
                return ResourceManager.GetString("QueueContactCard_LongestWaitTime", resourceCulture);
            }
        }
        
        internal static string QueueContactCard_Mode {
            get {
                return ResourceManager.GetString("QueueContactCard_Mode", resourceCulture);
            }
        }
        
        internal static string QueueDrillDown_AgentsInQueueHeader {
            get {
                return ResourceManager.GetString("QueueDrillDown_AgentsInQueueHeader", resourceCulture);
            }
        }
        
        internal static string QueueDrillDown_CallsInQueueHeader {
            get {
                return ResourceManager.GetString("QueueDrillDown_CallsInQueueHeader", resourceCulture);
            }
        }
        
        internal static string QueueDrillDown_Destination {
            get {
                return ResourceManager.GetString("QueueDrillDown_Destination", resourceCulture);
            }
        }
        
        internal static string QueueDrillDown_HandleTimeHeader {
            get {
                return ResourceManager.GetString("QueueDrillDown_HandleTimeHeader", resourceCulture);
            }
        }
        
        internal static string QueueDrillDown_NameHeader {
            get {
                return ResourceManager.GetString("QueueDrillDown_NameHeader", resourceCulture);
            }
        }
        
        internal static string QueueDrillDown_NumberHeader {
            get {
                return ResourceManager.GetString("QueueDrillDown_NumberHeader", resourceCulture);
            }
        }
        
        internal static string QueueDrillDown_QueueStatsHeader {
            get {
                return ResourceManager.GetString("QueueDrillDown_QueueStatsHeader", resourceCulture);
            }
        }
        
        internal static string QueueDrillDown_ScheduledDateHeader {
            get {
                return ResourceManager.GetString("QueueDrillDown_ScheduledDateHeader", resourceCulture);
            }
        }
        
        internal static string QueueDrillDown_ScheduledTimeHeader {
            get {
                return ResourceManager.GetString("QueueDrillDown_ScheduledTimeHeader", resourceCulture);
            }
        }
        
        internal static string QueueDrillDown_TextHeader {
            get {
                return ResourceManager.GetString("QueueDrillDown_TextHeader", resourceCulture);
            }
        }
        
        internal static string QueueDrillDown_WaitTimeHeader {
            get {
                return ResourceManager.GetString("QueueDrillDown_WaitTimeHeader", resourceCulture);
            }
        }
        
        internal static string QueueDrillDownAgentItem_AfterCallWork {
            get {
                return ResourceManager.GetString("QueueDrillDownAgentItem_AfterCallWork", resourceCulture);
            }
        }
        
        internal static string QueueDrillDownAgentItemState_Backup {
            get {
                return ResourceManager.GetString("QueueDrillDownAgentItemState_Backup", resourceCulture);
            }
        }
        
        internal static string QueueDrillDownAgentItemState_Break {
            get {
                return ResourceManager.GetString("QueueDrillDownAgentItemState_Break", resourceCulture);
            }
        }
        
        internal static string QueueDrillDownAgentItemState_Demand {
            get {
                return ResourceManager.GetString("QueueDrillDownAgentItemState_Demand", resourceCulture);
            }
        }
        
        internal static string QueueDrillDownAgentItemState_PrimaryAndDelay {
            get {
                return ResourceManager.GetString("QueueDrillDownAgentItemState_PrimaryAndDelay", resourceCulture);
            }
        }
        
        internal static string QueueDrillDownAgentItemState_Unknown {
            get {
                return ResourceManager.GetString("QueueDrillDownAgentItemState_Unknown", resourceCulture);
            }
        }
        
        internal static string QueueDrillDownAgentItemState_Worktime {
            get {
                return ResourceManager.GetString("QueueDrillDownAgentItemState_Worktime", resourceCulture);
            }
        }
        
        internal static string QueueDrillDownAgentItemStyle_CallDetails {
            get {
                return ResourceManager.GetString("QueueDrillDownAgentItemStyle_CallDetails", resourceCulture);
            }
        }
        
        internal static string QueueDrillDownAgentItemStyle_Duration {
            get {
                return ResourceManager.GetString("QueueDrillDownAgentItemStyle_Duration", resourceCulture);
            }
        }
        
        internal static string QueueDrillDownAgentItemStyle_Name {
            get {
                return ResourceManager.GetString("QueueDrillDownAgentItemStyle_Name", resourceCulture);
            }
        }
        
        internal static string QueueHistoryItemState_Abandoned {
            get {
                return ResourceManager.GetString("QueueHistoryItemState_Abandoned", resourceCulture);
            }
        }
        
        internal static string QueueLabel {
            get {
                return ResourceManager.GetString("QueueLabel", resourceCulture);
            }
        }
        
        internal static string QueueList_SelectQueuesAction {
            get {
                return ResourceManager.GetString("QueueList_SelectQueuesAction", resourceCulture);
            }
        }
        
        internal static string QueuePanelAction_ChangeQueueMode {
            get {
                return ResourceManager.GetString("QueuePanelAction_ChangeQueueMode", resourceCulture);
            }
        }
        
        internal static string QueuePanelAction_RequestCallFromQueue {
            get {
                return ResourceManager.GetString("QueuePanelAction_RequestCallFromQueue", resourceCulture);
            }
        }
        
        internal static string QueuePanelAction_ReturnToSchedule {
            get {
                return ResourceManager.GetString("QueuePanelAction_ReturnToSchedule", resourceCulture);
            }
        }
        
        internal static string QueuePanelAction_ViewDetails {
            get {
                return ResourceManager.GetString("QueuePanelAction_ViewDetails", resourceCulture);
            }
        }
        
        internal static string QueuesPanel_AverageHandleTime {
            get {
                return ResourceManager.GetString("QueuesPanel_AverageHandleTime", resourceCulture);
            }
        }
        
        internal static string QueuesPanel_AverageSpeedToAnswer {
            get {
                return ResourceManager.GetString("QueuesPanel_AverageSpeedToAnswer", resourceCulture);
            }
        }
        
        internal static string QueuesPanel_Header {
            get {
                return ResourceManager.GetString("QueuesPanel_Header", resourceCulture);
            }
        }
        
        internal static string QueuesPanel_LongestWait {
            get {
                return ResourceManager.GetString("QueuesPanel_LongestWait", resourceCulture);
            }
        }
        
        internal static string QueuesPanel_NumberOfAbandonsToday {
            get {
                return ResourceManager.GetString("QueuesPanel_NumberOfAbandonsToday", resourceCulture);
            }
        }
        
        internal static string QueuesPanel_NumberOfAvailableAgents {
            get {
                return ResourceManager.GetString("QueuesPanel_NumberOfAvailableAgents", resourceCulture);
            }
        }
        
        internal static string QueuesPanel_NumberOfCalls {
            get {
                return ResourceManager.GetString("QueuesPanel_NumberOfCalls", resourceCulture);
            }
        }
        
        internal static string QueuesPanel_NumberOfCallsToday {
            get {
                return ResourceManager.GetString("QueuesPanel_NumberOfCallsToday", resourceCulture);
            }
        }
        
        internal static string QueuesPanel_NumberOfIdleAgents {
            get {
                return ResourceManager.GetString("QueuesPanel_NumberOfIdleAgents", resourceCulture);
            }
        }
        
        internal static string QueuesPanel_OutOfService {
            get {
                return ResourceManager.GetString("QueuesPanel_OutOfService", resourceCulture);
            }
        }
        
        internal static string QueuesPanel_QueueDisplayName {
            get {
                return ResourceManager.GetString("QueuesPanel_QueueDisplayName", resourceCulture);
            }
        }
        
        internal static string QueuesPanel_ServiceLevel {
            get {
                return ResourceManager.GetString("QueuesPanel_ServiceLevel", resourceCulture);
            }
        }
        
        internal static string QueuesPanel_Undefined_Mode {
            get {
                return ResourceManager.GetString("QueuesPanel_Undefined_Mode", resourceCulture);
            }
        }
        
        internal static string QuitLabel {
            get {
                return ResourceManager.GetString("QuitLabel", resourceCulture);
            }
        }
        
        internal static string RecentTransferDestinationsListHeader {
            get {
                return ResourceManager.GetString("RecentTransferDestinationsListHeader", resourceCulture);
            }
        }
        
        internal static string RecentTransferDestinationsListNewCallHeader {
            get {
                return ResourceManager.GetString("RecentTransferDestinationsListNewCallHeader", resourceCulture);
            }
        }
        
        internal static string RecentTransferDestinationsListQueueCallsHeader {
            get {
                return ResourceManager.GetString("RecentTransferDestinationsListQueueCallsHeader", resourceCulture);
            }
        }
        
        internal static string RegisterLabel {
            get {
                return ResourceManager.GetString("RegisterLabel", resourceCulture);
            }
        }
        
        internal static string RelatedInteractionsPage_Header {
            get {
                return ResourceManager.GetString("RelatedInteractionsPage_Header", resourceCulture);
            }
        }
        
        internal static string RememberMeLabel {
            get {
                return ResourceManager.GetString("RememberMeLabel", resourceCulture);
            }
        }
        
        internal static string ResetAlertLabel {
            get {
                return ResourceManager.GetString("ResetAlertLabel", resourceCulture);
            }
        }
        
        internal static string ResetButtonLabel {
            get {
                return ResourceManager.GetString("ResetButtonLabel", resourceCulture);
            }
        }
        
        internal static string SaveButtonLabel {
            get {
                return ResourceManager.GetString("SaveButtonLabel", resourceCulture);
            }
        }
        
        internal static string SaveToFileDialog_AllFilesFilter {
            get {
                return ResourceManager.GetString("SaveToFileDialog_AllFilesFilter", resourceCulture);
            }
        }
        
        internal static string SaveToFileDialog_ErrorMessage {
            get {
                return ResourceManager.GetString("SaveToFileDialog_ErrorMessage", resourceCulture);
            }
        }
    }
}
