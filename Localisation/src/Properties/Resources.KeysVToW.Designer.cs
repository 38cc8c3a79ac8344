namespace Localisation.Properties {
    internal partial class Resources {
        
        internal static string VoiceQueueDrillDownItemState_Exceptions {
            get {
                return ResourceManager.GetString("VoiceQueueDrillDownItemState_Exceptions", resourceCulture);
            }
        }
        
        internal static string VoiceQueueDrillDownItemState_Pending {
            get {
                return ResourceManager.GetString("VoiceQueueDrillDownItemState_Pending", resourceCulture);
            }
        }
        
        internal static string WaitTimeLabel {
            get {
                return ResourceManager.GetString("WaitTimeLabel", resourceCulture);
            }
        }
        
        internal static string Warning_LineOutOfService {
            get {
                return ResourceManager.GetString("Warning_LineOutOfService", resourceCulture);
            }
        }
        
        internal static string WaterMark_SelectClass {
            get {
                return ResourceManager.GetString("WaterMark_SelectClass", resourceCulture);
            }
        }
        
        internal static string Worktime_AddTime {
            get {
                return ResourceManager.GetString("Worktime_AddTime", resourceCulture);
            }
        }
        
        internal static string Worktime_AdvancedOptionsHeader {
            get {
                return ResourceManager.GetString("Worktime_AdvancedOptionsHeader", resourceCulture);
            }
        }
        
        internal static string Worktime_CustomReason {
            get {
                return ResourceManager.GetString("Worktime_CustomReason", resourceCulture);
            }
        }
        
        internal static string Worktime_EndWorktime {
            get {
                return ResourceManager.GetString("Worktime_EndWorktime", resourceCulture);
            }
        }
        
        internal static string Worktime_GoOnWorktime {
            get {
                return ResourceManager.GetString("Worktime_GoOnWorktime", resourceCulture);
            }
        }
        
        internal static string Worktime_ManualReset {
            get {
                return ResourceManager.GetString("Worktime_ManualReset", resourceCulture);
            }
        }
        
        internal static string Worktime_SelectReason {
            get {
                return ResourceManager.GetString("Worktime_SelectReason", resourceCulture);
            }
        }
        
        internal static string WorktimeLabel {
            get {
                return ResourceManager.GetString("WorktimeLabel", resourceCulture);
            }
        }
        
        internal static string WorktimeLabel_ManualReset {
            get {
                return ResourceManager.GetString("WorktimeLabel_ManualReset", resourceCulture);
            }
        }
        
        internal static string WrapupPanel_CompleteWrapup {
            get {
                return ResourceManager.GetString("WrapupPanel_CompleteWrapup", resourceCulture);
            }
        }
        
        internal static string WrapupPanel_EnterReason {
            get {
                return ResourceManager.GetString("WrapupPanel_EnterReason", resourceCulture);
            }
        }
        
        internal static string WrapupPanel_FreeFormPadWatermark {
            get {
                return ResourceManager.GetString("WrapupPanel_FreeFormPadWatermark", resourceCulture);
            }
        }
        
        internal static string WrapupPanel_Header {
            get {
                return ResourceManager.GetString("WrapupPanel_Header", resourceCulture);
            }
        }
    }
}
