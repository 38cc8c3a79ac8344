namespace Localisation.Properties {
    internal partial class Resources {
        
        internal static string CallActionForwardedBusyCallMarkupLabel {
            get {
                return ResourceManager.GetString("CallActionForwardedBusyCallMarkupLabel", resourceCulture);
            }
        }
        
        internal static string CallActionForwardedCallLabel {
            get {
                return ResourceManager.GetString("CallActionForwardedCallLabel", resourceCulture);
            }
        }
        
        internal static string CallActionForwardedCallMarkupLabel {
            get {
                return ResourceManager.GetString("CallActionForwardedCallMarkupLabel", resourceCulture);
            }
        }
        
        internal static string CallActionForwardedNoAnswerCallLabel {
            get {
                return ResourceManager.GetString("CallActionForwardedNoAnswerCallLabel", resourceCulture);
            }
        }
        
        internal static string CallActionForwardedNoAnswerCallMarkupLabel {
            get {
                return ResourceManager.GetString("CallActionForwardedNoAnswerCallMarkupLabel", resourceCulture);
            }
        }
        
        internal static string CallActionParkedCallLabel {
            get {
                return ResourceManager.GetString("CallActionParkedCallLabel", resourceCulture);
            }
        }
        
        internal static string CallActionParkedCallMarkupLabel {
            get {
                return ResourceManager.GetString("CallActionParkedCallMarkupLabel", resourceCulture);
            }
        }
        
        internal static string CallActionQueueLabel {
            get {
                return ResourceManager.GetString("CallActionQueueLabel", resourceCulture);
            }
        }
        
        internal static string CallActionQueueMarkupLabel {
            get {
                return ResourceManager.GetString("CallActionQueueMarkupLabel", resourceCulture);
            }
        }
        
        internal static string CallActionRecalledCallLabel {
            get {
                return ResourceManager.GetString("CallActionRecalledCallLabel", resourceCulture);
            }
        }
        
        internal static string CallActionRecalledCallMarkupLabel {
            get {
                return ResourceManager.GetString("CallActionRecalledCallMarkupLabel", resourceCulture);
            }
        }
        
        internal static string CallActionTransferredCallLabel {
            get {
                return ResourceManager.GetString("CallActionTransferredCallLabel", resourceCulture);
            }
        }
        
        internal static string CallActionTransferredCallMarkupLabel {
            get {
                return ResourceManager.GetString("CallActionTransferredCallMarkupLabel", resourceCulture);
            }
        }
        
        internal static string CallActionTransferredToLabel {
            get {
                return ResourceManager.GetString("CallActionTransferredToLabel", resourceCulture);
            }
        }
        
        internal static string CallActionTransferredToMarkupLabel {
            get {
                return ResourceManager.GetString("CallActionTransferredToMarkupLabel", resourceCulture);
            }
        }
        
        internal static string Callback_AMLabel {
            get {
                return ResourceManager.GetString("Callback_AMLabel", resourceCulture);
            }
        }
        
        internal static string Callback_AtLabel {
            get {
                return ResourceManager.GetString("Callback_AtLabel", resourceCulture);
            }
        }
        
        internal static string Callback_CallbackLabel {
            get {
                return ResourceManager.GetString("Callback_CallbackLabel", resourceCulture);
            }
        }
        
        internal static string Callback_CallbackResultsLabel {
            get {
                return ResourceManager.GetString("Callback_CallbackResultsLabel", resourceCulture);
            }
        }
        
        internal static string Callback_CallDealtWithLabel {
            get {
                return ResourceManager.GetString("Callback_CallDealtWithLabel", resourceCulture);
            }
        }
        
        internal static string Callback_CompletedCallLabel {
            get {
                return ResourceManager.GetString("Callback_CompletedCallLabel", resourceCulture);
            }
        }
        
        internal static string Callback_DateFormat {
            get {
                return ResourceManager.GetString("Callback_DateFormat", resourceCulture);
            }
        }
        
        internal static string Callback_DayOfWeekLabel {
            get {
                return ResourceManager.GetString("Callback_DayOfWeekLabel", resourceCulture);
            }
        }
        
        internal static string Callback_DialLabel {
            get {
                return ResourceManager.GetString("Callback_DialLabel", resourceCulture);
            }
        }
        
        internal static string Callback_DoNotTryAgainLabel {
            get {
                return ResourceManager.GetString("Callback_DoNotTryAgainLabel", resourceCulture);
            }
        }
        
        internal static string Callback_FromLabel {
            get {
                return ResourceManager.GetString("Callback_FromLabel", resourceCulture);
            }
        }
        
        internal static string Callback_IncompleteCallLabel {
            get {
                return ResourceManager.GetString("Callback_IncompleteCallLabel", resourceCulture);
            }
        }
        
        internal static string Callback_LineBusyLabel {
            get {
                return ResourceManager.GetString("Callback_LineBusyLabel", resourceCulture);
            }
        }
        
        internal static string Callback_NextTodayLabel {
            get {
                return ResourceManager.GetString("Callback_NextTodayLabel", resourceCulture);
            }
        }
        
        internal static string Callback_NoAnswerLabel {
            get {
                return ResourceManager.GetString("Callback_NoAnswerLabel", resourceCulture);
            }
        }
        
        internal static string Callback_PlayMessageLabel {
            get {
                return ResourceManager.GetString("Callback_PlayMessageLabel", resourceCulture);
            }
        }
        
        internal static string Callback_PMLabel {
            get {
                return ResourceManager.GetString("Callback_PMLabel", resourceCulture);
            }
        }
        
        internal static string Callback_ReplayMessageLabel {
            get {
                return ResourceManager.GetString("Callback_ReplayMessageLabel", resourceCulture);
            }
        }
        
        internal static string Callback_ResolveLabel {
            get {
                return ResourceManager.GetString("Callback_ResolveLabel", resourceCulture);
            }
        }
        
        internal static string Callback_ScheduleCallLabel {
            get {
                return ResourceManager.GetString("Callback_ScheduleCallLabel", resourceCulture);
            }
        }
        
        internal static string Callback_TodayLabel {
            get {
                return ResourceManager.GetString("Callback_TodayLabel", resourceCulture);
            }
        }
        
        internal static string Callback_TomorrowLabel {
            get {
                return ResourceManager.GetString("Callback_TomorrowLabel", resourceCulture);
            }
        }
        
        internal static string Callback_TransferCallLabel {
            get {
                return ResourceManager.GetString("Callback_TransferCallLabel", resourceCulture);
            }
        }
        
        internal static string Callback_TransferLabel {
            get {
                return ResourceManager.GetString("Callback_TransferLabel", resourceCulture);
            }
        }
        
        internal static string Callback_TryAgainLabel {
            get {
                return ResourceManager.GetString("Callback_TryAgainLabel", resourceCulture);
            }
        }
        
        internal static string CallbackResolution_AgentAbandoned {
            get {
                return ResourceManager.GetString("CallbackResolution_AgentAbandoned", resourceCulture);
            }
        }
        
        internal static string CallbackResolution_ArrivedInQueue {
            get {
                return ResourceManager.GetString("CallbackResolution_ArrivedInQueue", resourceCulture);
            }
        }
        
        internal static string CallbackResolution_Callback {
            get {
                return ResourceManager.GetString("CallbackResolution_Callback", resourceCulture);
            }
        }
        
        internal static string CallbackResolution_CallbackAt {
            get {
                return ResourceManager.GetString("CallbackResolution_CallbackAt", resourceCulture);
            }
        }
        
        internal static string CallbackResolution_Cancelled {
            get {
                return ResourceManager.GetString("CallbackResolution_Cancelled", resourceCulture);
            }
        }
        
        internal static string CallbackResolution_Engaged {
            get {
                return ResourceManager.GetString("CallbackResolution_Engaged", resourceCulture);
            }
        }
        
        internal static string CallbackResolution_Established {
            get {
                return ResourceManager.GetString("CallbackResolution_Established", resourceCulture);
            }
        }
        
        internal static string CallbackResolution_Lodged {
            get {
                return ResourceManager.GetString("CallbackResolution_Lodged", resourceCulture);
            }
        }
        
        internal static string CallbackResolution_NoAnswer {
            get {
                return ResourceManager.GetString("CallbackResolution_NoAnswer", resourceCulture);
            }
        }
        
        internal static string CallbackResolution_NoResult {
            get {
                return ResourceManager.GetString("CallbackResolution_NoResult", resourceCulture);
            }
        }
        
        internal static string CallbackResolution_Recall {
            get {
                return ResourceManager.GetString("CallbackResolution_Recall", resourceCulture);
            }
        }
        
        internal static string CallbackResolution_Redirect {
            get {
                return ResourceManager.GetString("CallbackResolution_Redirect", resourceCulture);
            }
        }
        
        internal static string CallbackResolution_Transferred {
            get {
                return ResourceManager.GetString("CallbackResolution_Transferred", resourceCulture);
            }
        }
        
        internal static string CallbackResolution_Truncated {
            get {
                return ResourceManager.GetString("CallbackResolution_Truncated", resourceCulture);
            }
        }
        
        internal static string CallBarIsTopmost {
            get {
                return ResourceManager.GetString("CallBarIsTopmost", resourceCulture);
            }
        }
        
        internal static string CallBarText {
            get {
                return ResourceManager.GetString("CallBarText", resourceCulture);
            }
        }
        
        internal static string CallbarTitle {
            get {
                return ResourceManager.GetString("CallbarTitle", resourceCulture);
            }
        }
        
        internal static string CallCountDisplay_Call {
            get {
                return ResourceManager.GetString("CallCountDisplay_Call", resourceCulture);
            }
        }
        
        internal static string CallCountDisplay_Chat {
            get {
                return ResourceManager.GetString("CallCountDisplay_Chat", resourceCulture);
            }
        }
        
        internal static string CallCountDisplay_Email {
            get {
                return ResourceManager.GetString("CallCountDisplay_Email", resourceCulture);
            }
        }
        
        internal static string CallCountDisplay_Fax {
            get {
                return ResourceManager.GetString("CallCountDisplay_Fax", resourceCulture);
            }
        }
        
        internal static string CallCountDisplay_Sms {
            get {
                return ResourceManager.GetString("CallCountDisplay_Sms", resourceCulture);
            }
        }
        
        internal static string CallCountToday_Call {
            get {
                return ResourceManager.GetString("CallCountToday_Call", resourceCulture);
            }
        }
        
        internal static string CallerIdBlockedString {
            get {
                return ResourceManager.GetString("CallerIdBlockedString", resourceCulture);
            }
        }
        
        internal static string CallerUnknownString {
            get {
                return ResourceManager.GetString("CallerUnknownString", resourceCulture);
            }
        }
        
        internal static string CallForwarding_CantFwdToExternal {
            get {
                return ResourceManager.GetString("CallForwarding_CantFwdToExternal", resourceCulture);
            }
        }
        
        internal static string CallForwarding_CustomOption {
            get {
                return ResourceManager.GetString("CallForwarding_CustomOption", resourceCulture);
            }
        }
        
        internal static string CallForwarding_Forward {
            get {
                return ResourceManager.GetString("CallForwarding_Forward", resourceCulture);
            }
        }
        
        internal static string CallForwarding_Header {
            get {
                return ResourceManager.GetString("CallForwarding_Header", resourceCulture);
            }
        }
        
        internal static string CallForwarding_HomeOption {
            get {
                return ResourceManager.GetString("CallForwarding_HomeOption", resourceCulture);
            }
        }
        
        internal static string CallForwarding_Intro {
            get {
                return ResourceManager.GetString("CallForwarding_Intro", resourceCulture);
            }
        }
        
        internal static string CallForwarding_IntroOther {
            get {
                return ResourceManager.GetString("CallForwarding_IntroOther", resourceCulture);
            }
        }
        
        internal static string CallForwarding_MobileOption {
            get {
                return ResourceManager.GetString("CallForwarding_MobileOption", resourceCulture);
            }
        }
        
        internal static string CallForwarding_NumberWatermark {
            get {
                return ResourceManager.GetString("CallForwarding_NumberWatermark", resourceCulture);
            }
        }
        
        internal static string CallForwarding_VoiceMailOption {
            get {
                return ResourceManager.GetString("CallForwarding_VoiceMailOption", resourceCulture);
            }
        }
        
        internal static string CallGroup_Connected {
            get {
                return ResourceManager.GetString("CallGroup_Connected", resourceCulture);
            }
        }
        
        internal static string CallGroup_Held {
            get {
                return ResourceManager.GetString("CallGroup_Held", resourceCulture);
            }
        }
        
        internal static string CallHistoryItemState_Deleted {
            get {
                return ResourceManager.GetString("CallHistoryItemState_Deleted", resourceCulture);
            }
        }
        
        internal static string CallHistoryItemState_Finished {
            get {
                return ResourceManager.GetString("CallHistoryItemState_Finished", resourceCulture);
            }
        }
        
        internal static string CallHistoryItemState_Missed {
            get {
                return ResourceManager.GetString("CallHistoryItemState_Missed", resourceCulture);
            }
        }
        
        internal static string CallHistoryItemState_Pending {
            get {
                return ResourceManager.GetString("CallHistoryItemState_Pending", resourceCulture);
            }
        }
        
        internal static string CallHistoryPanel_Channel {
            get {
                return ResourceManager.GetString("CallHistoryPanel_Channel", resourceCulture);
            }
        }
        
        internal static string CallHistoryPanel_CLIDType {
            get {
                return ResourceManager.GetString("CallHistoryPanel_CLIDType", resourceCulture);
            }
        }
        
        internal static string CallHistoryPanel_CompleteCallResolutionActionLabel {
            get {
                return ResourceManager.GetString("CallHistoryPanel_CompleteCallResolutionActionLabel", resourceCulture);
            }
        }
        
        internal static string CallHistoryPanel_ContactName {
            get {
                return ResourceManager.GetString("CallHistoryPanel_ContactName", resourceCulture);
            }
        }
        
        internal static string CallHistoryPanel_Date {
            get {
                return ResourceManager.GetString("CallHistoryPanel_Date", resourceCulture);
            }
        }
        
        internal static string CallHistoryPanel_DeleteCallHistoryActionLabel {
            get {
                return ResourceManager.GetString("CallHistoryPanel_DeleteCallHistoryActionLabel", resourceCulture);
            }
        }
        
        internal static string CallHistoryPanel_Duration {
            get {
                return ResourceManager.GetString("CallHistoryPanel_Duration", resourceCulture);
            }
        }
        
        internal static string CallHistoryPanel_Info {
            get {
                return ResourceManager.GetString("CallHistoryPanel_Info", resourceCulture);
            }
        }
        
        internal static string CallHistoryPanel_InteractionInfo {
            get {
                return ResourceManager.GetString("CallHistoryPanel_InteractionInfo", resourceCulture);
            }
        }
        
        internal static string CallHistoryPanel_Mailbox {
            get {
                return ResourceManager.GetString("CallHistoryPanel_Mailbox", resourceCulture);
            }
        }
        
        internal static string CallHistoryPanel_MarkAsReadActionLabel {
            get {
                return ResourceManager.GetString("CallHistoryPanel_MarkAsReadActionLabel", resourceCulture);
            }
        }
        
        internal static string CallHistoryPanel_PlayActionLabel {
            get {
                return ResourceManager.GetString("CallHistoryPanel_PlayActionLabel", resourceCulture);
            }
        }
        
        internal static string CallHistoryPanel_Queue {
            get {
                return ResourceManager.GetString("CallHistoryPanel_Queue", resourceCulture);
            }
        }
        
        internal static string CallHistoryPanel_Time {
            get {
                return ResourceManager.GetString("CallHistoryPanel_Time", resourceCulture);
            }
        }
        
        internal static string CallHistoryPanel_Timestamp {
            get {
                return ResourceManager.GetString("CallHistoryPanel_Timestamp", resourceCulture);
            }
        }
        
        internal static string CallHistoryPanel_ViewAndWrapupActionLabel {
            get {
                return ResourceManager.GetString("CallHistoryPanel_ViewAndWrapupActionLabel", resourceCulture);
            }
        }
        
        internal static string CallHistoryPanel_ViewCallInformationActionLabel {
            get {
                return ResourceManager.GetString("CallHistoryPanel_ViewCallInformationActionLabel", resourceCulture);
            }
        }
        
        internal static string CallInformationNotes_ArrivalTime {
            get {
                return ResourceManager.GetString("CallInformationNotes_ArrivalTime", resourceCulture);
            }
        }
        
        internal static string CallInformationNotes_CallDuration {
            get {
                return ResourceManager.GetString("CallInformationNotes_CallDuration", resourceCulture);
            }
        }
        
        internal static string CallInformationNotes_CallerLineId {
            get {
                return ResourceManager.GetString("CallInformationNotes_CallerLineId", resourceCulture);
            }
        }
        
        internal static string CallInformationNotes_CallPath {
            get {
                return ResourceManager.GetString("CallInformationNotes_CallPath", resourceCulture);
            }
        }
        
        internal static string CallInformationNotes_CBHistoryTitle {
            get {
                return ResourceManager.GetString("CallInformationNotes_CBHistoryTitle", resourceCulture);
            }
        }
        
        internal static string CallInformationNotes_CBHistoryTodayTitle {
            get {
                return ResourceManager.GetString("CallInformationNotes_CBHistoryTodayTitle", resourceCulture);
            }
        }
        
        internal static string CallInformationNotes_CBHistoryTodayWithAgentName {
            get {
                return ResourceManager.GetString("CallInformationNotes_CBHistoryTodayWithAgentName", resourceCulture);
            }
        }
        
        internal static string CallInformationNotes_CBHistoryTodayWithAgentNameAndResolution {
            get {
                return ResourceManager.GetString("CallInformationNotes_CBHistoryTodayWithAgentNameAndResolution", resourceCulture);
            }
        }
        
        internal static string CallInformationNotes_CBHistoryTodayWithoutAgentName {
            get {
                return ResourceManager.GetString("CallInformationNotes_CBHistoryTodayWithoutAgentName", resourceCulture);
            }
        }
        
        internal static string CallInformationNotes_CBHistoryTodayWithQueue {
            get {
                return ResourceManager.GetString("CallInformationNotes_CBHistoryTodayWithQueue", resourceCulture);
            }
        }
        
        internal static string CallInformationNotes_CBHistoryTodayWithResolution {
            get {
                return ResourceManager.GetString("CallInformationNotes_CBHistoryTodayWithResolution", resourceCulture);
            }
        }
        
        internal static string CallInformationNotes_CBHistoryWithAgentName {
            get {
                return ResourceManager.GetString("CallInformationNotes_CBHistoryWithAgentName", resourceCulture);
            }
        }
        
        internal static string CallInformationNotes_CBHistoryWithAgentNameAndResolution {
            get {
                return ResourceManager.GetString("CallInformationNotes_CBHistoryWithAgentNameAndResolution", resourceCulture);
            }
        }
        
        internal static string CallInformationNotes_CBHistoryWithQueue {
            get {
                return ResourceManager.GetString("CallInformationNotes_CBHistoryWithQueue", resourceCulture);
            }
        }
        
        internal static string CallInformationNotes_CBHistoryWithResolution {
            get {
                return ResourceManager.GetString("CallInformationNotes_CBHistoryWithResolution", resourceCulture);
            }
        }
        
        internal static string CallInformationNotes_CliQuery_Data {
            get {
                return ResourceManager.GetString("CallInformationNotes_CliQuery_Data", resourceCulture);
            }
        }
        
        internal static string CallInformationNotes_CliQuery_Name {
            get {
                return ResourceManager.GetString("CallInformationNotes_CliQuery_Name", resourceCulture);
            }
        }
        
        internal static string CallInformationNotes_CliQuery_Number {
            get {
                return ResourceManager.GetString("CallInformationNotes_CliQuery_Number", resourceCulture);
            }
        }
        
        internal static string CallInformationNotes_LastCalledAgentTitle {
            get {
                return ResourceManager.GetString("CallInformationNotes_LastCalledAgentTitle", resourceCulture);
            }
        }
        
        internal static string CallInformationNotes_LastCalledAgentTodayTitle {
            get {
                return ResourceManager.GetString("CallInformationNotes_LastCalledAgentTodayTitle", resourceCulture);
            }
        }
        
        internal static string CallInformationNotes_LastCalledAgentTodayWithoutAgentName {
            get {
                return ResourceManager.GetString("CallInformationNotes_LastCalledAgentTodayWithoutAgentName", resourceCulture);
            }
        }
        
        internal static string CallInformationNotes_LastCalledAgentTodayWithoutQueue {
            get {
                return ResourceManager.GetString("CallInformationNotes_LastCalledAgentTodayWithoutQueue", resourceCulture);
            }
        }
        
        internal static string CallInformationNotes_LastCalledAgentTodayWithQueue {
            get {
                return ResourceManager.GetString("CallInformationNotes_LastCalledAgentTodayWithQueue", resourceCulture);
            }
        }
        
        internal static string CallInformationNotes_LastCalledAgentWithoutAgentName {
            get {
                return ResourceManager.GetString("CallInformationNotes_LastCalledAgentWithoutAgentName", resourceCulture);
            }
        }
        
        internal static string CallInformationNotes_LastCalledAgentWithoutQueue {
            get {
                return ResourceManager.GetString("CallInformationNotes_LastCalledAgentWithoutQueue", resourceCulture);
            }
        }
        
        internal static string CallInformationNotes_LastCalledAgentWithQueue {
            get {
                return ResourceManager.GetString("CallInformationNotes_LastCalledAgentWithQueue", resourceCulture);
            }
        }
        
        internal static string CallInformationNotes_OtherPartyCompany {
            get {
                return ResourceManager.GetString("CallInformationNotes_OtherPartyCompany", resourceCulture);
            }
        }
        
        internal static string CallInformationNotes_OtherPartyCompanyWithDepartment {
            get {
                return ResourceManager.GetString("CallInformationNotes_OtherPartyCompanyWithDepartment", resourceCulture);
            }
        }
        
        internal static string CallInformationNotes_OtherPartyJobTitle {
            get {
                return ResourceManager.GetString("CallInformationNotes_OtherPartyJobTitle", resourceCulture);
            }
        }
        
        internal static string CallInformationNotes_OtherPartyName {
            get {
                return ResourceManager.GetString("CallInformationNotes_OtherPartyName", resourceCulture);
            }
        }
        
        internal static string CallInformationNotes_OtherPartyNotes {
            get {
                return ResourceManager.GetString("CallInformationNotes_OtherPartyNotes", resourceCulture);
            }
        }
        
        internal static string CallInformationNotes_TextCallbackItem {
            get {
                return ResourceManager.GetString("CallInformationNotes_TextCallbackItem", resourceCulture);
            }
        }
        
        internal static string CallInformationNotes_Today {
            get {
                return ResourceManager.GetString("CallInformationNotes_Today", resourceCulture);
            }
        }
        
        internal static string CallInformationNotes_TransferredTo {
            get {
                return ResourceManager.GetString("CallInformationNotes_TransferredTo", resourceCulture);
            }
        }
        
        internal static string CallState_Busy {
            get {
                return ResourceManager.GetString("CallState_Busy", resourceCulture);
            }
        }
        
        internal static string CallState_Conferenced {
            get {
                return ResourceManager.GetString("CallState_Conferenced", resourceCulture);
            }
        }
        
        internal static string CallState_Connected {
            get {
                return ResourceManager.GetString("CallState_Connected", resourceCulture);
            }
        }
        
        internal static string CallState_Dialing {
            get {
                return ResourceManager.GetString("CallState_Dialing", resourceCulture);
            }
        }
        
        internal static string CallState_Dialtone {
            get {
                return ResourceManager.GetString("CallState_Dialtone", resourceCulture);
            }
        }
        
        internal static string CallState_Disconnected {
            get {
                return ResourceManager.GetString("CallState_Disconnected", resourceCulture);
            }
        }
        
        internal static string CallState_Holding {
            get {
                return ResourceManager.GetString("CallState_Holding", resourceCulture);
            }
        }
        
        internal static string CallState_Idle {
            get {
                return ResourceManager.GetString("CallState_Idle", resourceCulture);
            }
        }
        
        internal static string CallState_Offering {
            get {
                return ResourceManager.GetString("CallState_Offering", resourceCulture);
            }
        }
        
        internal static string CallState_OnHold {
            get {
                return ResourceManager.GetString("CallState_OnHold", resourceCulture);
            }
        }
        
        internal static string CallState_OnHoldPendConf {
            get {
                return ResourceManager.GetString("CallState_OnHoldPendConf", resourceCulture);
            }
        }
        
        internal static string CallState_OnHoldPendTransfer {
            get {
                return ResourceManager.GetString("CallState_OnHoldPendTransfer", resourceCulture);
            }
        }
        
        internal static string CallState_Ringback {
            get {
                return ResourceManager.GetString("CallState_Ringback", resourceCulture);
            }
        }
        
        internal static string CallState_Unknown {
            get {
                return ResourceManager.GetString("CallState_Unknown", resourceCulture);
            }
        }
        
        internal static string CallStateTextPark {
            get {
                return ResourceManager.GetString("CallStateTextPark", resourceCulture);
            }
        }
        
        internal static string CallStateTextParkFor {
            get {
                return ResourceManager.GetString("CallStateTextParkFor", resourceCulture);
            }
        }
        
        internal static string CallStateTextTransferred {
            get {
                return ResourceManager.GetString("CallStateTextTransferred", resourceCulture);
            }
        }
        
        internal static string CancelButtonLabel {
            get {
                return ResourceManager.GetString("CancelButtonLabel", resourceCulture);
            }
        }
        
        internal static string CancelContactCallForward_Action {
            get {
                return ResourceManager.GetString("CancelContactCallForward_Action", resourceCulture);
            }
        }
        
        internal static string CancelForward_Action {
            get {
                return ResourceManager.GetString("CancelForward_Action", resourceCulture);
            }
        }
        
        internal static string ChangeButtonLabel {
            get {
                return ResourceManager.GetString("ChangeButtonLabel", resourceCulture);
            }
        }
        
        internal static string ChangeMyAvailability_DialogTitle {
            get {
                return ResourceManager.GetString("ChangeMyAvailability_DialogTitle", resourceCulture);
            }
        }
        
        internal static string ChangePasscode_Admin {
            get {
                return ResourceManager.GetString("ChangePasscode_Admin", resourceCulture);
            }
        }
        
        internal static string ChangePasscode_Change {
            get {
                return ResourceManager.GetString("ChangePasscode_Change", resourceCulture);
            }
        }
        
        internal static string ChangePasscode_Error {
            get {
                return ResourceManager.GetString("ChangePasscode_Error", resourceCulture);
            }
        }
        
        internal static string ChangePasscode_IncorrectPasscode {
            get {
                return ResourceManager.GetString("ChangePasscode_IncorrectPasscode", resourceCulture);
            }
        }
        
        internal static string ChangePasscode_Successful {
            get {
                return ResourceManager.GetString("ChangePasscode_Successful", resourceCulture);
            }
        }
        
        internal static string ChangePasscode_Title {
            get {
                return ResourceManager.GetString("ChangePasscode_Title", resourceCulture);
            }
        }
        
        internal static string ChangePasscode_Twice {
            get {
                return ResourceManager.GetString("ChangePasscode_Twice", resourceCulture);
            }
        }
        
        internal static string ChangePasscode_ValidationAgentId {
            get {
                return ResourceManager.GetString("ChangePasscode_ValidationAgentId", resourceCulture);
            }
        }
        
        internal static string ChangePasscode_ValidationDoNotMatching {
            get {
                return ResourceManager.GetString("ChangePasscode_ValidationDoNotMatching", resourceCulture);
            }
        }
        
        internal static string ChangePasscode_ValidationLength {
            get {
                return ResourceManager.GetString("ChangePasscode_ValidationLength", resourceCulture);
            }
        }
        
        internal static string ChangePasscode_ValidationMustBeDifferent {
            get {
                return ResourceManager.GetString("ChangePasscode_ValidationMustBeDifferent", resourceCulture);
            }
        }
        
        internal static string ChangePasscode_ValidationMustBeNumeric {
            get {
                return ResourceManager.GetString("ChangePasscode_ValidationMustBeNumeric", resourceCulture);
            }
        }
        
        internal static string ChangePasscode_ValidationRepeated {
            get {
                return ResourceManager.GetString("ChangePasscode_ValidationRepeated", resourceCulture);
            }
        }
        
        internal static string ChangePasscode_ValidationSequence {
            get {
                return ResourceManager.GetString("ChangePasscode_ValidationSequence", resourceCulture);
            }
        }
        
        internal static string ChangePasscode_WatermarkConfirm {
            get {
                return ResourceManager.GetString("ChangePasscode_WatermarkConfirm", resourceCulture);
            }
        }
        
        internal static string ChangePasscode_WatermarkCurrent {
            get {
                return ResourceManager.GetString("ChangePasscode_WatermarkCurrent", resourceCulture);
            }
        }
        
        internal static string ChangePasscode_WatermarkNew {
            get {
                return ResourceManager.GetString("ChangePasscode_WatermarkNew", resourceCulture);
            }
        }
        
        internal static string ChangePrimeLine_CurrentLine {
            get {
                return ResourceManager.GetString("ChangePrimeLine_CurrentLine", resourceCulture);
            }
        }
        
        internal static string ChangeQueueModeDialog_ConfigureWarning {
            get {
                return ResourceManager.GetString("ChangeQueueModeDialog_ConfigureWarning", resourceCulture);
            }
        }
        
        internal static string ChangeQueueModeDialog_OkButton {
            get {
                return ResourceManager.GetString("ChangeQueueModeDialog_OkButton", resourceCulture);
            }
        }
        
        internal static string ChangeQueueModeDialog_SelectQueueMode {
            get {
                return ResourceManager.GetString("ChangeQueueModeDialog_SelectQueueMode", resourceCulture);
            }
        }
        
        internal static string ChangeQueueModeDialog_Title {
            get {
                return ResourceManager.GetString("ChangeQueueModeDialog_Title", resourceCulture);
            }
        }
        
        internal static string ChatQueueDrillDownItemState_Calls {
            get {
                return ResourceManager.GetString("ChatQueueDrillDownItemState_Calls", resourceCulture);
            }
        }
        
        internal static string ChatQueueDrillDownItemState_Exceptions {
            get {
                return ResourceManager.GetString("ChatQueueDrillDownItemState_Exceptions", resourceCulture);
            }
        }
        
        internal static string ClickToDownloadMessagePart {
            get {
                return ResourceManager.GetString("ClickToDownloadMessagePart", resourceCulture);
            }
        }
        
        internal static string ClickToDownloadMessagePrefix {
            get {
                return ResourceManager.GetString("ClickToDownloadMessagePrefix", resourceCulture);
            }
        }
        
        internal static string ClientStatisticAvailableAgents {
            get {
                return ResourceManager.GetString("ClientStatisticAvailableAgents", resourceCulture);
            }
        }
        
        internal static string ClientStatisticAverageHandleTime {
            get {
                return ResourceManager.GetString("ClientStatisticAverageHandleTime", resourceCulture);
            }
        }
        
        internal static string ClientStatisticAverageTalkTime {
            get {
                return ResourceManager.GetString("ClientStatisticAverageTalkTime", resourceCulture);
            }
        }
        
        internal static string ClientStatisticCallVolume {
            get {
                return ResourceManager.GetString("ClientStatisticCallVolume", resourceCulture);
            }
        }
        
        internal static string ClientStatisticNumberOfAbandons {
            get {
                return ResourceManager.GetString("ClientStatisticNumberOfAbandons", resourceCulture);
            }
        }
        
        internal static string ClientStatisticServiceLevel {
            get {
                return ResourceManager.GetString("ClientStatisticServiceLevel", resourceCulture);
            }
        }
        
        internal static string CloseButtonLabel {
            get {
                return ResourceManager.GetString("CloseButtonLabel", resourceCulture);
            }
        }
        
        internal static string CloseCallNotificationLabel {
            get {
                return ResourceManager.GetString("CloseCallNotificationLabel", resourceCulture);
            }
        }
        
        internal static string CloseNotificationLabel {
            get {
                return ResourceManager.GetString("CloseNotificationLabel", resourceCulture);
            }
        }
        
        internal static string ColumnConfiguration_ConfigureColumnActionLabel {
            get {
                return ResourceManager.GetString("ColumnConfiguration_ConfigureColumnActionLabel", resourceCulture);
            }
        }
        
        internal static string ColumnConfiguration_Description {
            get {
                return ResourceManager.GetString("ColumnConfiguration_Description", resourceCulture);
            }
        }
        
        internal static string ColumnConfiguration_ErrorNoColumnsSelected {
            get {
                return ResourceManager.GetString("ColumnConfiguration_ErrorNoColumnsSelected", resourceCulture);
            }
        }
        
        internal static string ColumnConfiguration_HideColumnActionLabel {
            get {
                return ResourceManager.GetString("ColumnConfiguration_HideColumnActionLabel", resourceCulture);
            }
        }
    }
}
