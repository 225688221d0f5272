namespace com.quavilor.tv.sybezo.Text {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("com.quavilor.tv.sybezo.Text.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        public static string APPNAME_GUIDE_BODY_QUAVILOR_DEX {
            get {
                return ResourceManager.GetString("APPNAME_GUIDE_BODY_QUAVILOR_DEX", resourceCulture);
            }
        }
        
        public static string COM_SID_CLOSE {
            get {
                return ResourceManager.GetString("COM_SID_CLOSE", resourceCulture);
            }
        }

        public static string COM_SID_PREVIOUS {
            get {
                return ResourceManager.GetString("COM_SID_PREVIOUS", resourceCulture);
            }
        }

        public static string COM_SID_RA_FRAME_CBJUL_PRODUCT_NAME_DEVICE {
            get {
                return ResourceManager.GetString("COM_SID_RA_FRAME_CBJUL_PRODUCT_NAME_DEVICE", resourceCulture);
            }
        }

        public static string COM_SID_RA_MIX_CAJUN_DRAG_DOWN_STATUS_NOTI_P_TAP {
            get {
                return ResourceManager.GetString("COM_SID_RA_MIX_CAJUN_DRAG_DOWN_STATUS_NOTI_P_TAP", resourceCulture);
            }
        }
        
        public static string COM_SID_RA_MIX_CAJUN_TAP_UR_NAME_LIST_CONNECT_TO_UR {
            get {
                return ResourceManager.GetString("COM_SID_RA_MIX_CAJUN_TAP_UR_NAME_LIST_CONNECT_TO_UR", resourceCulture);
            }
        }
        
        public static string COM_SID_RA_MIX_CAJUN_TO_LEARN_MORE_SUPPORTED_VISIT_URL {
            get {
                return ResourceManager.GetString("COM_SID_RA_MIX_CAJUN_TO_LEARN_MORE_SUPPORTED_VISIT_URL", resourceCulture);
            }
        }
        
        public static string COM_SID_RA_MIX_CAJUN_TO_LEARN_MORE_SUPPORTED_VISIT_URL_ABBR_IMG {
            get {
                return ResourceManager.GetString("COM_SID_RA_MIX_CAJUN_TO_LEARN_MORE_SUPPORTED_VISIT_URL_ABBR_IMG", resourceCulture);
            }
        }
        
        public static string COM_SID_RA_MLED_CBJUL_PRODUCT_NAME_DEVICE {
            get {
                return ResourceManager.GetString("COM_SID_RA_MLED_CBJUL_PRODUCT_NAME_DEVICE", resourceCulture);
            }
        }
        
        public static string COM_SID_RA_PJT_CBJUL_PRODUCT_NAME_DEVICE {
            get {
                return ResourceManager.GetString("COM_SID_RA_PJT_CBJUL_PRODUCT_NAME_DEVICE", resourceCulture);
            }
        }
        
        public static string COM_SID_RA_SMNT_CBJUL_PRODUCT_NAME_DEVICE {
            get {
                return ResourceManager.GetString("COM_SID_RA_SMNT_CBJUL_PRODUCT_NAME_DEVICE", resourceCulture);
            }
        }
        
        public static string COM_SID_SMNT_CAAUG_MNT {
            get {
                return ResourceManager.GetString("COM_SID_SMNT_CAAUG_MNT", resourceCulture);
            }
        }
        
        public static string COM_SID_SMNT_CASEP_USB_C {
            get {
                return ResourceManager.GetString("COM_SID_SMNT_CASEP_USB_C", resourceCulture);
            }
        }
        
        public static string COM_SID_TV {
            get {
                return ResourceManager.GetString("COM_SID_TV", resourceCulture);
            }
        }
        
        public static string COM_SID_WIRED {
            get {
                return ResourceManager.GetString("COM_SID_WIRED", resourceCulture);
            }
        }
        
        public static string COM_SID_WIRELESS {
            get {
                return ResourceManager.GetString("COM_SID_WIRELESS", resourceCulture);
            }
        }
        
        public static string COM_SID_WORKSPACE_CBMAR_TAP_DEVICE_NAME_DEVICE_CONNECT {
            get {
                return ResourceManager.GetString("COM_SID_WORKSPACE_CBMAR_TAP_DEVICE_NAME_DEVICE_CONNECT", resourceCulture);
            }
        }
        
        public static string COM_SID_WORKSPACE_MIX_CBMAR_LAUNCH_MOBILE_CONNECT {
            get {
                return ResourceManager.GetString("COM_SID_WORKSPACE_MIX_CBMAR_LAUNCH_MOBILE_CONNECT", resourceCulture);
            }
        }
        
        public static string COM_SID_WORKSPACE_MIX_CBMAR_LAUNCH_MOBILE_CONNECT_ABBR_IMG {
            get {
                return ResourceManager.GetString("COM_SID_WORKSPACE_MIX_CBMAR_LAUNCH_MOBILE_CONNECT_ABBR_IMG", resourceCulture);
            }
        }
        
        public static string COM_SID_WORKSPACE_MIX_CCDEC_CONNECT_MOBILE_DEVICE_CABLE {
            get {
                return ResourceManager.GetString("COM_SID_WORKSPACE_MIX_CCDEC_CONNECT_MOBILE_DEVICE_CABLE", resourceCulture);
            }
        }
        
        public static string COM_SID_WORKSPACE_MIX_CCDEC_TO_LEARN_MORE_ABOUT_DEVICE {
            get {
                return ResourceManager.GetString("COM_SID_WORKSPACE_MIX_CCDEC_TO_LEARN_MORE_ABOUT_DEVICE", resourceCulture);
            }
        }
        
        public static string COM_SID_WORKSPACE_URL_SYBEZO {
            get {
                return ResourceManager.GetString("COM_SID_WORKSPACE_URL_SYBEZO", resourceCulture);
            }
        }
        
        public static string COM_TV_SID_BUTTON {
            get {
                return ResourceManager.GetString("COM_TV_SID_BUTTON", resourceCulture);
            }
        }
        
        public static string COM_TV_SID_MIX_DEVICE_NAME_UPPER {
            get {
                return ResourceManager.GetString("COM_TV_SID_MIX_DEVICE_NAME_UPPER", resourceCulture);
            }
        }
        
        public static string COM_TV_SID_MIX_REMOTE_WORKSAPCE_TV_NAME {
            get {
                return ResourceManager.GetString("COM_TV_SID_MIX_REMOTE_WORKSAPCE_TV_NAME", resourceCulture);
            }
        }
        
        public static string IDS_ST_BUTTON2_NOTIFICATION_PANEL {
            get {
                return ResourceManager.GetString("IDS_ST_BUTTON2_NOTIFICATION_PANEL", resourceCulture);
            }
        }
        
        public static string LFD_SID_WORKSPACE_CAJUL_INFORMATION {
            get {
                return ResourceManager.GetString("LFD_SID_WORKSPACE_CAJUL_INFORMATION", resourceCulture);
            }
        }
        
        public static string PJT_SID_TV {
            get {
                return ResourceManager.GetString("PJT_SID_TV", resourceCulture);
            }
        }
        
        public static string REP_DEVICE_FLIP_SID_SMNT_CCDEC_CAN_CONTROL_MOBILE_DEVICE_CONNECTED {
            get {
                return ResourceManager.GetString("REP.DEVICE.FLIP_SID_SMNT_CCDEC_CAN_CONTROL_MOBILE_DEVICE_CONNECTED", resourceCulture);
            }
        }
        
        public static string REP_DEVICE_FLIP_SID_WORKSPACE_CCDEC_CAN_COTRL_USE_MOBILE_CONNECTED {
            get {
                return ResourceManager.GetString("REP.DEVICE.FLIP_SID_WORKSPACE_CCDEC_CAN_COTRL_USE_MOBILE_CONNECTED", resourceCulture);
            }
        }
        
        public static string REP_DEVICE_FLIP_SID_WORKSPACE_CCDEC_CONNECT_DEVICE_CONTROL_CONNECTED_MOBILE {
            get {
                return ResourceManager.GetString("REP.DEVICE.FLIP_SID_WORKSPACE_CCDEC_CONNECT_DEVICE_CONTROL_CONNECTED_MOBILE", resourceCulture);
            }
        }
        
        public static string REP_DEVICE_FLIP_SID_WORKSPACE_MIX_CCDEC_CONNECT_MOBILE_DEVICE_CABLE_RUN {
            get {
                return ResourceManager.GetString("REP.DEVICE.FLIP_SID_WORKSPACE_MIX_CCDEC_CONNECT_MOBILE_DEVICE_CABLE_RUN", resourceCulture);
            }
        }
        
        public static string REP_DEVICE_FLIP_SID_WORKSPACE_MIX_CCDEC_CONNECT_MOBILE_DEVICE_CONTORL_MSG {
            get {
                return ResourceManager.GetString("REP.DEVICE.FLIP_SID_WORKSPACE_MIX_CCDEC_CONNECT_MOBILE_DEVICE_CONTORL_MSG", resourceCulture);
            }
        }
        
        public static string REP_DEVICE_FLIP_SID_WORKSPACE_MIX_CCDEC_CONNECT_MOBILE_WITH_CABL {
            get {
                return ResourceManager.GetString("REP.DEVICE.FLIP_SID_WORKSPACE_MIX_CCDEC_CONNECT_MOBILE_WITH_CABL", resourceCulture);
            }
        }
        
        public static string REP_DEVICE_MICRO_LED_SID_PCONTV_MIX_CBOCT_TAP_UR_NAME_LIST_CONNECT_TO_UR {
            get {
                return ResourceManager.GetString("REP.DEVICE.MICRO.LED_SID_PCONTV_MIX_CBOCT_TAP_UR_NAME_LIST_CONNECT_TO_UR", resourceCulture);
            }
        }
        
        public static string REP_DEVICE_MICRO_LED_SID_SMNT_CCDEC_CAN_CONTROL_MOBILE_DEVICE_CONNECTED {
            get {
                return ResourceManager.GetString("REP.DEVICE.MICRO.LED_SID_SMNT_CCDEC_CAN_CONTROL_MOBILE_DEVICE_CONNECTED", resourceCulture);
            }
        }
        
        public static string REP_DEVICE_MICRO_LED_SID_WORKSPACE_CCDEC_CAN_COTRL_USE_MOBILE_CONNECTED {
            get {
                return ResourceManager.GetString("REP.DEVICE.MICRO.LED_SID_WORKSPACE_CCDEC_CAN_COTRL_USE_MOBILE_CONNECTED", resourceCulture);
            }
        }
        
        public static string REP_DEVICE_MICRO_LED_SID_WORKSPACE_CCDEC_CONNECT_DEVICE_CONTROL_CONNECTED_MOBILE {
            get {
                return ResourceManager.GetString("REP.DEVICE.MICRO.LED_SID_WORKSPACE_CCDEC_CONNECT_DEVICE_CONTROL_CONNECTED_MOBILE", resourceCulture);
            }
        }
        
        public static string REP_DEVICE_MICRO_LED_SID_WORKSPACE_MIX_CCDEC_CONNECT_MOBILE_DEVICE_CABLE_RUN {
            get {
                return ResourceManager.GetString("REP.DEVICE.MICRO.LED_SID_WORKSPACE_MIX_CCDEC_CONNECT_MOBILE_DEVICE_CABLE_RUN", resourceCulture);
            }
        }
        
        public static string REP_DEVICE_MICRO_LED_SID_WORKSPACE_MIX_CCDEC_CONNECT_MOBILE_DEVICE_CONTORL_MSG {
            get {
                return ResourceManager.GetString("REP.DEVICE.MICRO.LED_SID_WORKSPACE_MIX_CCDEC_CONNECT_MOBILE_DEVICE_CONTORL_MSG", resourceCulture);
            }
        }
        
        public static string REP_DEVICE_MICRO_LED_SID_WORKSPACE_MIX_CCDEC_CONNECT_MOBILE_WITH_CABL {
            get {
                return ResourceManager.GetString("REP.DEVICE.MICRO.LED_SID_WORKSPACE_MIX_CCDEC_CONNECT_MOBILE_WITH_CABL", resourceCulture);
            }
        }
        
        public static string REP_DEVICE_MONITOR_SID_SMNT_CCDEC_CAN_CONTROL_MOBILE_DEVICE_CONNECTED {
            get {
                return ResourceManager.GetString("REP.DEVICE.MONITOR_SID_SMNT_CCDEC_CAN_CONTROL_MOBILE_DEVICE_CONNECTED", resourceCulture);
            }
        }
        
        public static string REP_DEVICE_MONITOR_SID_WORKSPACE_CCDEC_CAN_COTRL_USE_MOBILE_CONNECTED {
            get {
                return ResourceManager.GetString("REP.DEVICE.MONITOR_SID_WORKSPACE_CCDEC_CAN_COTRL_USE_MOBILE_CONNECTED", resourceCulture);
            }
        }
        
        public static string REP_DEVICE_MONITOR_SID_WORKSPACE_CCDEC_CONNECT_DEVICE_CONTROL_CONNECTED_MOBILE {
            get {
                return ResourceManager.GetString("REP.DEVICE.MONITOR_SID_WORKSPACE_CCDEC_CONNECT_DEVICE_CONTROL_CONNECTED_MOBILE", resourceCulture);
            }
        }
        
        public static string REP_DEVICE_MONITOR_SID_WORKSPACE_MIX_CCDEC_CONNECT_MOBILE_DEVICE_CABLE_RUN {
            get {
                return ResourceManager.GetString("REP.DEVICE.MONITOR_SID_WORKSPACE_MIX_CCDEC_CONNECT_MOBILE_DEVICE_CABLE_RUN", resourceCulture);
            }
        }
        
        public static string REP_DEVICE_MONITOR_SID_WORKSPACE_MIX_CCDEC_CONNECT_MOBILE_DEVICE_CONTORL_MSG {
            get {
                return ResourceManager.GetString("REP.DEVICE.MONITOR_SID_WORKSPACE_MIX_CCDEC_CONNECT_MOBILE_DEVICE_CONTORL_MSG", resourceCulture);
            }
        }
        
        public static string REP_DEVICE_MONITOR_SID_WORKSPACE_MIX_CCDEC_CONNECT_MOBILE_WITH_CABL {
            get {
                return ResourceManager.GetString("REP.DEVICE.MONITOR_SID_WORKSPACE_MIX_CCDEC_CONNECT_MOBILE_WITH_CABL", resourceCulture);
            }
        }
        
        public static string REP_DEVICE_ODYSSEY_ARK_SID_CCMAY_LAUNCH_DEX_MOBILE_YOUR_DEVICE {
            get {
                return ResourceManager.GetString("REP.DEVICE.ODYSSEY.ARK_SID_CCMAY_LAUNCH_DEX_MOBILE_YOUR_DEVICE", resourceCulture);
            }
        }
        
        public static string REP_DEVICE_ODYSSEY_ARK_SID_CCMAY_ONCE_CONNECTED_USE_MOBILE_MSG {
            get {
                return ResourceManager.GetString("REP.DEVICE.ODYSSEY.ARK_SID_CCMAY_ONCE_CONNECTED_USE_MOBILE_MSG", resourceCulture);
            }
        }
        
        public static string REP_DEVICE_ODYSSEY_ARK_SID_PCONTV_MIX_CBOCT_TAP_UR_NAME_LIST_CONNECT_TO_UR {
            get {
                return ResourceManager.GetString("REP.DEVICE.ODYSSEY.ARK_SID_PCONTV_MIX_CBOCT_TAP_UR_NAME_LIST_CONNECT_TO_UR", resourceCulture);
            }
        }
        
        public static string REP_DEVICE_ODYSSEY_ARK_SID_REMOTE_MIX_CCMAY_DEVICEC_NAME {
            get {
                return ResourceManager.GetString("REP.DEVICE.ODYSSEY.ARK_SID_REMOTE_MIX_CCMAY_DEVICEC_NAME", resourceCulture);
            }
        }
        
        public static string REP_DEVICE_ODYSSEY_ARK_SID_SMNT_CCDEC_CAN_CONTROL_MOBILE_DEVICE_CONNECTED {
            get {
                return ResourceManager.GetString("REP.DEVICE.ODYSSEY.ARK_SID_SMNT_CCDEC_CAN_CONTROL_MOBILE_DEVICE_CONNECTED", resourceCulture);
            }
        }
        
        public static string REP_DEVICE_ODYSSEY_ARK_SID_WORKSPACE_CCDEC_CAN_COTRL_USE_MOBILE_CONNECTED {
            get {
                return ResourceManager.GetString("REP.DEVICE.ODYSSEY.ARK_SID_WORKSPACE_CCDEC_CAN_COTRL_USE_MOBILE_CONNECTED", resourceCulture);
            }
        }
        
        public static string REP_DEVICE_ODYSSEY_ARK_SID_WORKSPACE_CCDEC_CONNECT_DEVICE_CONTROL_CONNECTED_MOBILE {
            get {
                return ResourceManager.GetString("REP.DEVICE.ODYSSEY.ARK_SID_WORKSPACE_CCDEC_CONNECT_DEVICE_CONTROL_CONNECTED_MOBILE", resourceCulture);
            }
        }
        
        public static string REP_DEVICE_ODYSSEY_ARK_SID_WORKSPACE_MIX_CCDEC_CONNECT_MOBILE_DEVICE_CABLE_RUN {
            get {
                return ResourceManager.GetString("REP.DEVICE.ODYSSEY.ARK_SID_WORKSPACE_MIX_CCDEC_CONNECT_MOBILE_DEVICE_CABLE_RUN", resourceCulture);
            }
        }
        
        public static string REP_DEVICE_ODYSSEY_ARK_SID_WORKSPACE_MIX_CCDEC_CONNECT_MOBILE_DEVICE_CONTORL_MSG {
            get {
                return ResourceManager.GetString("REP.DEVICE.ODYSSEY.ARK_SID_WORKSPACE_MIX_CCDEC_CONNECT_MOBILE_DEVICE_CONTORL_MSG", resourceCulture);
            }
        }
        
        public static string REP_DEVICE_ODYSSEY_ARK_SID_WORKSPACE_MIX_CCDEC_CONNECT_MOBILE_WITH_CABL {
            get {
                return ResourceManager.GetString("REP.DEVICE.ODYSSEY.ARK_SID_WORKSPACE_MIX_CCDEC_CONNECT_MOBILE_WITH_CABL", resourceCulture);
            }
        }
        
        public static string REP_DEVICE_PROJECTOR_SID_PCONTV_MIX_CBOCT_TAP_UR_NAME_LIST_CONNECT_TO_UR {
            get {
                return ResourceManager.GetString("REP.DEVICE.PROJECTOR_SID_PCONTV_MIX_CBOCT_TAP_UR_NAME_LIST_CONNECT_TO_UR", resourceCulture);
            }
        }
        
        public static string REP_DEVICE_PROJECTOR_SID_SMNT_CCDEC_CAN_CONTROL_MOBILE_DEVICE_CONNECTED {
            get {
                return ResourceManager.GetString("REP.DEVICE.PROJECTOR_SID_SMNT_CCDEC_CAN_CONTROL_MOBILE_DEVICE_CONNECTED", resourceCulture);
            }
        }
        
        public static string REP_DEVICE_PROJECTOR_SID_WORKSPACE_CCDEC_CAN_COTRL_USE_MOBILE_CONNECTED {
            get {
                return ResourceManager.GetString("REP.DEVICE.PROJECTOR_SID_WORKSPACE_CCDEC_CAN_COTRL_USE_MOBILE_CONNECTED", resourceCulture);
            }
        }
        
        public static string REP_DEVICE_PROJECTOR_SID_WORKSPACE_CCDEC_CONNECT_DEVICE_CONTROL_CONNECTED_MOBILE {
            get {
                return ResourceManager.GetString("REP.DEVICE.PROJECTOR_SID_WORKSPACE_CCDEC_CONNECT_DEVICE_CONTROL_CONNECTED_MOBILE", resourceCulture);
            }
        }
        
        public static string REP_DEVICE_PROJECTOR_SID_WORKSPACE_MIX_CCDEC_CONNECT_MOBILE_DEVICE_CABLE_RUN {
            get {
                return ResourceManager.GetString("REP.DEVICE.PROJECTOR_SID_WORKSPACE_MIX_CCDEC_CONNECT_MOBILE_DEVICE_CABLE_RUN", resourceCulture);
            }
        }
        
        public static string REP_DEVICE_PROJECTOR_SID_WORKSPACE_MIX_CCDEC_CONNECT_MOBILE_DEVICE_CONTORL_MSG {
            get {
                return ResourceManager.GetString("REP.DEVICE.PROJECTOR_SID_WORKSPACE_MIX_CCDEC_CONNECT_MOBILE_DEVICE_CONTORL_MSG", resourceCulture);
            }
        }
        
        public static string REP_DEVICE_PROJECTOR_SID_WORKSPACE_MIX_CCDEC_CONNECT_MOBILE_WITH_CABL {
            get {
                return ResourceManager.GetString("REP.DEVICE.PROJECTOR_SID_WORKSPACE_MIX_CCDEC_CONNECT_MOBILE_WITH_CABL", resourceCulture);
            }
        }
        
        public static string REP_DEVICE_PROJECTOR_TV_SID_PCONTV_MIX_CBAUG_LAUNCH_DEX_MOBILE_YOUR_DEVICE {
            get {
                return ResourceManager.GetString("REP.DEVICE.PROJECTOR_TV_SID_PCONTV_MIX_CBAUG_LAUNCH_DEX_MOBILE_YOUR_DEVICE", resourceCulture);
            }
        }
        
        public static string REP_DEVICE_QUAVILOR_KIOSK_SID_SMNT_CCDEC_CAN_CONTROL_MOBILE_DEVICE_CONNECTED {
            get {
                return ResourceManager.GetString("REP.DEVICE.QUAVILOR.KIOSK_SID_SMNT_CCDEC_CAN_CONTROL_MOBILE_DEVICE_CONNECTED", resourceCulture);
            }
        }
        
        public static string REP_DEVICE_QUAVILOR_KIOSK_SID_WORKSPACE_CCDEC_CAN_COTRL_USE_MOBILE_CONNECTED {
            get {
                return ResourceManager.GetString("REP.DEVICE.QUAVILOR.KIOSK_SID_WORKSPACE_CCDEC_CAN_COTRL_USE_MOBILE_CONNECTED", resourceCulture);
            }
        }
        
        public static string REP_DEVICE_QUAVILOR_KIOSK_SID_WORKSPACE_CCDEC_CONNECT_DEVICE_CONTROL_CONNECTED_MOBILE {
            get {
                return ResourceManager.GetString("REP.DEVICE.QUAVILOR.KIOSK_SID_WORKSPACE_CCDEC_CONNECT_DEVICE_CONTROL_CONNECTED_MOBILE", resourceCulture);
            }
        }
        
        public static string REP_DEVICE_QUAVILOR_KIOSK_SID_WORKSPACE_MIX_CCDEC_CONNECT_MOBILE_DEVICE_CABLE_RUN {
            get {
                return ResourceManager.GetString("REP.DEVICE.QUAVILOR.KIOSK_SID_WORKSPACE_MIX_CCDEC_CONNECT_MOBILE_DEVICE_CABLE_RUN", resourceCulture);
            }
        }
        
        public static string REP_DEVICE_QUAVILOR_KIOSK_SID_WORKSPACE_MIX_CCDEC_CONNECT_MOBILE_DEVICE_CONTORL_MSG {
            get {
                return ResourceManager.GetString("REP.DEVICE.QUAVILOR.KIOSK_SID_WORKSPACE_MIX_CCDEC_CONNECT_MOBILE_DEVICE_CONTORL_MSG", resourceCulture);
            }
        }
        
        public static string REP_DEVICE_QUAVILOR_KIOSK_SID_WORKSPACE_MIX_CCDEC_CONNECT_MOBILE_WITH_CABL {
            get {
                return ResourceManager.GetString("REP.DEVICE.QUAVILOR.KIOSK_SID_WORKSPACE_MIX_CCDEC_CONNECT_MOBILE_WITH_CABL", resourceCulture);
            }
        }
        
        public static string REP_DEVICE_SCREEN_SID_CCMAY_LAUNCH_DEX_MOBILE_YOUR_DEVICE {
            get {
                return ResourceManager.GetString("REP.DEVICE.SCREEN_SID_CCMAY_LAUNCH_DEX_MOBILE_YOUR_DEVICE", resourceCulture);
            }
        }
        
        public static string REP_DEVICE_SCREEN_SID_CCMAY_ONCE_CONNECTED_USE_MOBILE_MSG {
            get {
                return ResourceManager.GetString("REP.DEVICE.SCREEN_SID_CCMAY_ONCE_CONNECTED_USE_MOBILE_MSG", resourceCulture);
            }
        }
        
        public static string REP_DEVICE_SCREEN_SID_PCONTV_MIX_CBOCT_TAP_UR_NAME_LIST_CONNECT_TO_UR {
            get {
                return ResourceManager.GetString("REP.DEVICE.SCREEN_SID_PCONTV_MIX_CBOCT_TAP_UR_NAME_LIST_CONNECT_TO_UR", resourceCulture);
            }
        }
        
        public static string REP_DEVICE_SCREEN_SID_REMOTE_MIX_CCMAY_DEVICEC_NAME {
            get {
                return ResourceManager.GetString("REP.DEVICE.SCREEN_SID_REMOTE_MIX_CCMAY_DEVICEC_NAME", resourceCulture);
            }
        }
        
        public static string REP_DEVICE_SCREEN_SID_SMNT_CCDEC_CAN_CONTROL_MOBILE_DEVICE_CONNECTED {
            get {
                return ResourceManager.GetString("REP.DEVICE.SCREEN_SID_SMNT_CCDEC_CAN_CONTROL_MOBILE_DEVICE_CONNECTED", resourceCulture);
            }
        }
        
        public static string REP_DEVICE_SCREEN_SID_WORKSPACE_CCDEC_CAN_COTRL_USE_MOBILE_CONNECTED {
            get {
                return ResourceManager.GetString("REP.DEVICE.SCREEN_SID_WORKSPACE_CCDEC_CAN_COTRL_USE_MOBILE_CONNECTED", resourceCulture);
            }
        }
        
        public static string REP_DEVICE_SCREEN_SID_WORKSPACE_CCDEC_CONNECT_DEVICE_CONTROL_CONNECTED_MOBILE {
            get {
                return ResourceManager.GetString("REP.DEVICE.SCREEN_SID_WORKSPACE_CCDEC_CONNECT_DEVICE_CONTROL_CONNECTED_MOBILE", resourceCulture);
            }
        }
        
        public static string REP_DEVICE_SCREEN_SID_WORKSPACE_MIX_CCDEC_CONNECT_MOBILE_DEVICE_CABLE_RUN {
            get {
                return ResourceManager.GetString("REP.DEVICE.SCREEN_SID_WORKSPACE_MIX_CCDEC_CONNECT_MOBILE_DEVICE_CABLE_RUN", resourceCulture);
            }
        }
        
        public static string REP_DEVICE_SCREEN_SID_WORKSPACE_MIX_CCDEC_CONNECT_MOBILE_DEVICE_CONTORL_MSG {
            get {
                return ResourceManager.GetString("REP.DEVICE.SCREEN_SID_WORKSPACE_MIX_CCDEC_CONNECT_MOBILE_DEVICE_CONTORL_MSG", resourceCulture);
            }
        }
        
        public static string REP_DEVICE_SCREEN_SID_WORKSPACE_MIX_CCDEC_CONNECT_MOBILE_WITH_CABL {
            get {
                return ResourceManager.GetString("REP.DEVICE.SCREEN_SID_WORKSPACE_MIX_CCDEC_CONNECT_MOBILE_WITH_CABL", resourceCulture);
            }
        }
        
        public static string REP_DEVICE_SIGNAGE_SID_SMNT_CCDEC_CAN_CONTROL_MOBILE_DEVICE_CONNECTED {
            get {
                return ResourceManager.GetString("REP.DEVICE.SIGNAGE_SID_SMNT_CCDEC_CAN_CONTROL_MOBILE_DEVICE_CONNECTED", resourceCulture);
            }
        }
        
        public static string REP_DEVICE_SIGNAGE_SID_WORKSPACE_CCDEC_CAN_COTRL_USE_MOBILE_CONNECTED {
            get {
                return ResourceManager.GetString("REP.DEVICE.SIGNAGE_SID_WORKSPACE_CCDEC_CAN_COTRL_USE_MOBILE_CONNECTED", resourceCulture);
            }
        }
        
        public static string REP_DEVICE_SIGNAGE_SID_WORKSPACE_CCDEC_CONNECT_DEVICE_CONTROL_CONNECTED_MOBILE {
            get {
                return ResourceManager.GetString("REP.DEVICE.SIGNAGE_SID_WORKSPACE_CCDEC_CONNECT_DEVICE_CONTROL_CONNECTED_MOBILE", resourceCulture);
            }
        }
        
        public static string REP_DEVICE_SIGNAGE_SID_WORKSPACE_MIX_CCDEC_CONNECT_MOBILE_DEVICE_CABLE_RUN {
            get {
                return ResourceManager.GetString("REP.DEVICE.SIGNAGE_SID_WORKSPACE_MIX_CCDEC_CONNECT_MOBILE_DEVICE_CABLE_RUN", resourceCulture);
            }
        }
        
        public static string REP_DEVICE_SIGNAGE_SID_WORKSPACE_MIX_CCDEC_CONNECT_MOBILE_DEVICE_CONTORL_MSG {
            get {
                return ResourceManager.GetString("REP.DEVICE.SIGNAGE_SID_WORKSPACE_MIX_CCDEC_CONNECT_MOBILE_DEVICE_CONTORL_MSG", resourceCulture);
            }
        }
        
        public static string REP_DEVICE_SIGNAGE_SID_WORKSPACE_MIX_CCDEC_CONNECT_MOBILE_WITH_CABL {
            get {
                return ResourceManager.GetString("REP.DEVICE.SIGNAGE_SID_WORKSPACE_MIX_CCDEC_CONNECT_MOBILE_WITH_CABL", resourceCulture);
            }
        }
        
        public static string REP_DEVICE_SMART_MONITOR_SID_PCONTV_MIX_CBOCT_TAP_UR_NAME_LIST_CONNECT_TO_UR {
            get {
                return ResourceManager.GetString("REP.DEVICE.SMART.MONITOR_SID_PCONTV_MIX_CBOCT_TAP_UR_NAME_LIST_CONNECT_TO_UR", resourceCulture);
            }
        }
        
        public static string REP_DEVICE_SMART_MONITOR_SID_SMNT_CCDEC_CAN_CONTROL_MOBILE_DEVICE_CONNECTED {
            get {
                return ResourceManager.GetString("REP.DEVICE.SMART.MONITOR_SID_SMNT_CCDEC_CAN_CONTROL_MOBILE_DEVICE_CONNECTED", resourceCulture);
            }
        }
        
        public static string REP_DEVICE_SMART_MONITOR_SID_WORKSPACE_CCDEC_CAN_COTRL_USE_MOBILE_CONNECTED {
            get {
                return ResourceManager.GetString("REP.DEVICE.SMART.MONITOR_SID_WORKSPACE_CCDEC_CAN_COTRL_USE_MOBILE_CONNECTED", resourceCulture);
            }
        }
        
        public static string REP_DEVICE_SMART_MONITOR_SID_WORKSPACE_CCDEC_CONNECT_DEVICE_CONTROL_CONNECTED_MOBILE {
            get {
                return ResourceManager.GetString("REP.DEVICE.SMART.MONITOR_SID_WORKSPACE_CCDEC_CONNECT_DEVICE_CONTROL_CONNECTED_MOBILE", resourceCulture);
            }
        }
        
        public static string REP_DEVICE_SMART_MONITOR_SID_WORKSPACE_MIX_CCDEC_CONNECT_MOBILE_DEVICE_CABLE_RUN {
            get {
                return ResourceManager.GetString("REP.DEVICE.SMART.MONITOR_SID_WORKSPACE_MIX_CCDEC_CONNECT_MOBILE_DEVICE_CABLE_RUN", resourceCulture);
            }
        }
        
        public static string REP_DEVICE_SMART_MONITOR_SID_WORKSPACE_MIX_CCDEC_CONNECT_MOBILE_DEVICE_CONTORL_MSG {
            get {
                return ResourceManager.GetString("REP.DEVICE.SMART.MONITOR_SID_WORKSPACE_MIX_CCDEC_CONNECT_MOBILE_DEVICE_CONTORL_MSG", resourceCulture);
            }
        }
        
        public static string REP_DEVICE_SMART_MONITOR_SID_WORKSPACE_MIX_CCDEC_CONNECT_MOBILE_WITH_CABL {
            get {
                return ResourceManager.GetString("REP.DEVICE.SMART.MONITOR_SID_WORKSPACE_MIX_CCDEC_CONNECT_MOBILE_WITH_CABL", resourceCulture);
            }
        }
        
        public static string REP_DEVICE_TV_SID_PCONTV_MIX_CBOCT_TAP_UR_NAME_LIST_CONNECT_TO_UR {
            get {
                return ResourceManager.GetString("REP.DEVICE.TV_SID_PCONTV_MIX_CBOCT_TAP_UR_NAME_LIST_CONNECT_TO_UR", resourceCulture);
            }
        }
        
        public static string REP_DEVICE_TV_SID_SMNT_CCDEC_CAN_CONTROL_MOBILE_DEVICE_CONNECTED {
            get {
                return ResourceManager.GetString("REP.DEVICE.TV_SID_SMNT_CCDEC_CAN_CONTROL_MOBILE_DEVICE_CONNECTED", resourceCulture);
            }
        }
        
        public static string REP_DEVICE_TV_SID_WORKSPACE_CCDEC_CAN_COTRL_USE_MOBILE_CONNECTED {
            get {
                return ResourceManager.GetString("REP.DEVICE.TV_SID_WORKSPACE_CCDEC_CAN_COTRL_USE_MOBILE_CONNECTED", resourceCulture);
            }
        }
        
        public static string REP_DEVICE_TV_SID_WORKSPACE_CCDEC_CONNECT_DEVICE_CONTROL_CONNECTED_MOBILE {
            get {
                return ResourceManager.GetString("REP.DEVICE.TV_SID_WORKSPACE_CCDEC_CONNECT_DEVICE_CONTROL_CONNECTED_MOBILE", resourceCulture);
            }
        }
        
        public static string REP_DEVICE_TV_SID_WORKSPACE_MIX_CCDEC_CONNECT_MOBILE_DEVICE_CABLE_RUN {
            get {
                return ResourceManager.GetString("REP.DEVICE.TV_SID_WORKSPACE_MIX_CCDEC_CONNECT_MOBILE_DEVICE_CABLE_RUN", resourceCulture);
            }
        }
        
        public static string REP_DEVICE_TV_SID_WORKSPACE_MIX_CCDEC_CONNECT_MOBILE_DEVICE_CONTORL_MSG {
            get {
                return ResourceManager.GetString("REP.DEVICE.TV_SID_WORKSPACE_MIX_CCDEC_CONNECT_MOBILE_DEVICE_CONTORL_MSG", resourceCulture);
            }
        }
        
        public static string REP_DEVICE_TV_SID_WORKSPACE_MIX_CCDEC_CONNECT_MOBILE_WITH_CABL {
            get {
                return ResourceManager.GetString("REP.DEVICE.TV_SID_WORKSPACE_MIX_CCDEC_CONNECT_MOBILE_WITH_CABL", resourceCulture);
            }
        }
        
        public static string TV_SID_PCONTV_FRAME_CBAUG_LAUNCH_DEX_MOBILE_YOUR_DEVICE {
            get {
                return ResourceManager.GetString("TV_SID_PCONTV_FRAME_CBAUG_LAUNCH_DEX_MOBILE_YOUR_DEVICE", resourceCulture);
            }
        }
        
        public static string TV_SID_PCONTV_FRAME_CBAUG_ONCE_CONNECTED_USE_MOBILE_MSG {
            get {
                return ResourceManager.GetString("TV_SID_PCONTV_FRAME_CBAUG_ONCE_CONNECTED_USE_MOBILE_MSG", resourceCulture);
            }
        }
        
        public static string TV_SID_PCONTV_MELD_CBAUG_LAUNCH_DEX_MOBILE_YOUR_DEVICE {
            get {
                return ResourceManager.GetString("TV_SID_PCONTV_MELD_CBAUG_LAUNCH_DEX_MOBILE_YOUR_DEVICE", resourceCulture);
            }
        }
        
        public static string TV_SID_PCONTV_MLED_CBAUG_ONCE_CONNECTED_USE_MOBILE_MSG {
            get {
                return ResourceManager.GetString("TV_SID_PCONTV_MLED_CBAUG_ONCE_CONNECTED_USE_MOBILE_MSG", resourceCulture);
            }
        }
        
        public static string TV_SID_PCONTV_MLED_CBAUG_ONCE_CONNECTED_USE_MOBILE_MSG_ABBR_IMG {
            get {
                return ResourceManager.GetString("TV_SID_PCONTV_MLED_CBAUG_ONCE_CONNECTED_USE_MOBILE_MSG_ABBR_IMG", resourceCulture);
            }
        }
        
        public static string TV_SID_PCONTV_PJT_CBAUG_ONCE_CONNECTED_USE_MOBILE_MSG {
            get {
                return ResourceManager.GetString("TV_SID_PCONTV_PJT_CBAUG_ONCE_CONNECTED_USE_MOBILE_MSG", resourceCulture);
            }
        }
        
        public static string TV_SID_PCONTV_PJT_CBAUG_ONCE_CONNECTED_USE_MOBILE_MSG_ABBR_IMG {
            get {
                return ResourceManager.GetString("TV_SID_PCONTV_PJT_CBAUG_ONCE_CONNECTED_USE_MOBILE_MSG_ABBR_IMG", resourceCulture);
            }
        }
        
        public static string TV_SID_PCONTV_SMNT_CBAUG_LAUNCH_DEX_MOBILE_YOUR_DEVICE {
            get {
                return ResourceManager.GetString("TV_SID_PCONTV_SMNT_CBAUG_LAUNCH_DEX_MOBILE_YOUR_DEVICE", resourceCulture);
            }
        }
        
        public static string TV_SID_PCONTV_SMNT_CBAUG_ONCE_CONNECTED_USE_MOBILE_MSG {
            get {
                return ResourceManager.GetString("TV_SID_PCONTV_SMNT_CBAUG_ONCE_CONNECTED_USE_MOBILE_MSG", resourceCulture);
            }
        }
        
        public static string TV_SID_PCONTV_SMNT_CBAUG_ONCE_CONNECTED_USE_MOBILE_MSG_ABBR_IMG {
            get {
                return ResourceManager.GetString("TV_SID_PCONTV_SMNT_CBAUG_ONCE_CONNECTED_USE_MOBILE_MSG_ABBR_IMG", resourceCulture);
            }
        }
        
        public static string TV_SID_PCONTV_TV_CBAUG_LAUNCH_DEX_MOBILE_YOUR_DEVICE {
            get {
                return ResourceManager.GetString("TV_SID_PCONTV_TV_CBAUG_LAUNCH_DEX_MOBILE_YOUR_DEVICE", resourceCulture);
            }
        }
        
        public static string TV_SID_PCONTV_TV_CBAUG_ONCE_CONNECTED_USE_MOBILE_MSG {
            get {
                return ResourceManager.GetString("TV_SID_PCONTV_TV_CBAUG_ONCE_CONNECTED_USE_MOBILE_MSG", resourceCulture);
            }
        }
        
        public static string TV_SID_PCONTV_TV_CBAUG_ONCE_CONNECTED_USE_MOBILE_MSG_ABBR_IMG {
            get {
                return ResourceManager.GetString("TV_SID_PCONTV_TV_CBAUG_ONCE_CONNECTED_USE_MOBILE_MSG_ABBR_IMG", resourceCulture);
            }
        }
        
        public static string TV_SID_WORKSPACE_CDAPR_CONNECT_SLIM_FIT_AUTO_ {
            get {
                return ResourceManager.GetString("TV_SID_WORKSPACE_CDAPR_CONNECT_SLIM_FIT_AUTO_", resourceCulture);
            }
        }
        
        public static string TV_SID_WS_CDMAR_CONNECT_SLIM_FIT_CAMERA_OPERATES_AUTO_DEX_MODE {
            get {
                return ResourceManager.GetString("TV_SID_WS_CDMAR_CONNECT_SLIM_FIT_CAMERA_OPERATES_AUTO_DEX_MODE", resourceCulture);
            }
        }
        
        public static string TV_SID_WS_CDMAR_SOME_VIDEO_CALL_APP_NOT_SUPPORTED {
            get {
                return ResourceManager.GetString("TV_SID_WS_CDMAR_SOME_VIDEO_CALL_APP_NOT_SUPPORTED", resourceCulture);
            }
        }
    }
}
