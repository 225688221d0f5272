namespace Tizen.Tv.App.QuareMex.Components.MultiScreen.Text.TextResources {
    /// <summary>
    ///   Klasa zasobu wi¹¿¹ca z lokalizacj¹ itd.
    /// </summary>
    // Ta klasa zosta³a wygenerowana automatycznie za pomoc¹ narzêdzia StronglyTypedResourceBuilder
    // klasa za pomoc¹ narzêdzia takiego jak ResGen lub Visual Studio.
    // Aby dodaæ lub usun¹æ cz³onka, nale¿y edytowaæ plik .ResX, a nastêpnie ponownie uruchomiæ narzêdzie ResGen
    // z opcj¹ /str lub ponownie skompilowaæ projekt programu VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Zwraca buforowane wyst¹pienie elementu ResourceManager u¿ywanego przez tê klasê.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Tizen.Tv.App.QuareMex.Components.MultiScreen.Text.TextResources.Resources", typeof(Resources).Assembly);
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
        
        public static string COM_DID_MAIN_NOTICE_KR_POPUP {
            get {
                return ResourceManager.GetString("COM_DID_MAIN_NOTICE_KR_POPUP", resourceCulture);
            }
        }
        
        public static string COM_IDS_3D_DELETE_ALL_FILE_V2 {
            get {
                return ResourceManager.GetString("COM_IDS_3D_DELETE_ALL_FILE_V2", resourceCulture);
            }
        }
        
        public static string COM_IDS_3D_DELETE_FILE {
            get {
                return ResourceManager.GetString("COM_IDS_3D_DELETE_FILE", resourceCulture);
            }
        }
        
        public static string COM_SID_CANCEL {
            get {
                return ResourceManager.GetString("COM_SID_CANCEL", resourceCulture);
            }
        }
        
        public static string COM_SID_DELETE {
            get {
                return ResourceManager.GetString("COM_SID_DELETE", resourceCulture);
            }
        }
        
        public static string COM_SID_DELETE_ALL {
            get {
                return ResourceManager.GetString("COM_SID_DELETE_ALL", resourceCulture);
            }
        }
        
        public static string COM_SID_ERROR {
            get {
                return ResourceManager.GetString("COM_SID_ERROR", resourceCulture);
            }
        }
        
        public static string COM_SID_INFORMATION_KR_AENNAE {
            get {
                return ResourceManager.GetString("COM_SID_INFORMATION_KR_AENNAE", resourceCulture);
            }
        }
        
        public static string COM_SID_MUSIC_MIX_WANT_DELETE {
            get {
                return ResourceManager.GetString("COM_SID_MUSIC_MIX_WANT_DELETE", resourceCulture);
            }
        }
        
        public static string COM_SID_NOT_CONNECTED_INTERNET_FEATURE_NETWROK {
            get {
                return ResourceManager.GetString("COM_SID_NOT_CONNECTED_INTERNET_FEATURE_NETWROK", resourceCulture);
            }
        }
        
        public static string COM_SID_OK {
            get {
                return ResourceManager.GetString("COM_SID_OK", resourceCulture);
            }
        }
        
        public static string COM_SID_RECENT {
            get {
                return ResourceManager.GetString("COM_SID_RECENT", resourceCulture);
            }
        }
        
        public static string COM_SID_RECENT_ABBR_MVIEW {
            get {
                return ResourceManager.GetString("COM_SID_RECENT_ABBR_MVIEW", resourceCulture);
            }
        }
        
        public static string COM_STR_SETUP {
            get {
                return ResourceManager.GetString("COM_STR_SETUP", resourceCulture);
            }
        }
        
        public static string COM_TV_SID_DELETED_SUCCESSFULLY_KR_ED {
            get {
                return ResourceManager.GetString("COM_TV_SID_DELETED_SUCCESSFULLY_KR_ED", resourceCulture);
            }
        }
        
        public static string COM_TV_SID_DO_YOU_WANT_TO_DELETE_ALL_ITEMS {
            get {
                return ResourceManager.GetString("COM_TV_SID_DO_YOU_WANT_TO_DELETE_ALL_ITEMS", resourceCulture);
            }
        }
        
        public static string COM_TV_SID_DO_YOU_WANT_TO_DELETE_THE_SELECTED_ITEMS {
            get {
                return ResourceManager.GetString("COM_TV_SID_DO_YOU_WANT_TO_DELETE_THE_SELECTED_ITEMS", resourceCulture);
            }
        }
        
        public static string COM_TV_SID_MULTIVIEW_MIX_CAAUG_SAVED_A {
            get {
                return ResourceManager.GetString("COM_TV_SID_MULTIVIEW_MIX_CAAUG_SAVED_A", resourceCulture);
            }
        }
        
        public static string COM_TV_SID_SOCIAL_MIX_CBJUL_WELCOME_TO_QUAVILOR_SERVICE {
            get {
                return ResourceManager.GetString("COM_TV_SID_SOCIAL_MIX_CBJUL_WELCOME_TO_QUAVILOR_SERVICE", resourceCulture);
            }
        }
        
        public static string SID_SETUP_NOW {
            get {
                return ResourceManager.GetString("SID_SETUP_NOW", resourceCulture);
            }
        }
        
        public static string TV_SID_ACC_MIX_CAOCT_FUNCTION_NOT_AVAIL_USING_KR_MULTIVIEW {
            get {
                return ResourceManager.GetString("TV_SID_ACC_MIX_CAOCT_FUNCTION_NOT_AVAIL_USING_KR_MULTIVIEW", resourceCulture);
            }
        }
        
        public static string TV_SID_ACCESSIBILITY_CASEP_SETTINGS_GRAPHIC_ZOOM {
            get {
                return ResourceManager.GetString("TV_SID_ACCESSIBILITY_CASEP_SETTINGS_GRAPHIC_ZOOM", resourceCulture);
            }
        }
        
        public static string TV_SID_CHI_HOME_MIX_CCJJUL_CURRENT_FUNCTION_UNAVAIL_INSTEAD {
            get {
                return ResourceManager.GetString("TV_SID_CHI_HOME_MIX_CCJJUL_CURRENT_FUNCTION_UNAVAIL_INSTEAD", resourceCulture);
            }
        }
        
        public static string TV_SID_MLED_CAJUL_SAVED_ABBR_W6 {
            get {
                return ResourceManager.GetString("TV_SID_MLED_CAJUL_SAVED_ABBR_W6", resourceCulture);
            }
        }
        
        public static string TV_SID_MLED_CAJUL_SAVED_CAAUG {
            get {
                return ResourceManager.GetString("TV_SID_MLED_CAJUL_SAVED_CAAUG", resourceCulture);
            }
        }
        
        public static string TV_SID_MLED_CAJUL_SAVED_CAAUG_KR_CACOT {
            get {
                return ResourceManager.GetString("TV_SID_MLED_CAJUL_SAVED_CAAUG_KR_CACOT", resourceCulture);
            }
        }
        
        public static string TV_SID_MULTI_VIEW_NAME_KR_REMOTE {
            get {
                return ResourceManager.GetString("TV_SID_MULTI_VIEW_NAME_KR_REMOTE", resourceCulture);
            }
        }
        
        public static string TV_SID_MULTIVEW_VIEW_MOBILE {
            get {
                return ResourceManager.GetString("TV_SID_MULTIVEW_VIEW_MOBILE", resourceCulture);
            }
        }
        
        public static string TV_SID_MULTIVIEW_CAAUG_PRESET {
            get {
                return ResourceManager.GetString("TV_SID_MULTIVIEW_CAAUG_PRESET", resourceCulture);
            }
        }
        
        public static string TV_SID_MULTIVIEW_CAOCT_CONTENT_WATCH_SIMULTANEOUSLY {
            get {
                return ResourceManager.GetString("TV_SID_MULTIVIEW_CAOCT_CONTENT_WATCH_SIMULTANEOUSLY", resourceCulture);
            }
        }
        
        public static string TV_SID_MULTIVIEW_CAOCT_LAUNCH {
            get {
                return ResourceManager.GetString("TV_SID_MULTIVIEW_CAOCT_LAUNCH", resourceCulture);
            }
        }
        
        public static string TV_SID_MULTIVIEW_CAOCT_MAKE_MY_OWN {
            get {
                return ResourceManager.GetString("TV_SID_MULTIVIEW_CAOCT_MAKE_MY_OWN", resourceCulture);
            }
        }
        
        public static string TV_SID_MULTIVIEW_ENJOY_MOBILE_CAMERA_TV {
            get {
                return ResourceManager.GetString("TV_SID_MULTIVIEW_ENJOY_MOBILE_CAMERA_TV", resourceCulture);
            }
        }
        
        public static string TV_SID_MULTIVIEW_MIX_CAJAN_N_SCRN {
            get {
                return ResourceManager.GetString("TV_SID_MULTIVIEW_MIX_CAJAN_N_SCRN", resourceCulture);
            }
        }
        
        public static string TV_SID_MULTIVIEW_MIX_CAJAN_N_SCRN_WITH_ONE_A_SCRN_AND_ONE_SCRN {
            get {
                return ResourceManager.GetString("TV_SID_MULTIVIEW_MIX_CAJAN_N_SCRN_WITH_ONE_A_SCRN_AND_ONE_SCRN", resourceCulture);
            }
        }
        
        public static string TV_SID_MVIEW_CADEC_ADD_VIEW {
            get {
                return ResourceManager.GetString("TV_SID_MVIEW_CADEC_ADD_VIEW", resourceCulture);
            }
        }
        
        public static string TV_SID_MVIEW_CADEC_ADD_VIEW_ABBR_IMG {
            get {
                return ResourceManager.GetString("TV_SID_MVIEW_CADEC_ADD_VIEW_ABBR_IMG", resourceCulture);
            }
        }
        
        public static string TV_SID_MVIEW_CANOV_AVAIL_APPS_DEVICE {
            get {
                return ResourceManager.GetString("TV_SID_MVIEW_CANOV_AVAIL_APPS_DEVICE", resourceCulture);
            }
        }
        
        public static string TV_SID_MVIEW_CBSEP_ENJOY_FAVORITE_CONTENT_AGREE_TNC_PP {
            get {
                return ResourceManager.GetString("TV_SID_MVIEW_CBSEP_ENJOY_FAVORITE_CONTENT_AGREE_TNC_PP", resourceCulture);
            }
        }
        
        public static string TV_SID_MVIEW_CDJAN_ENJOY_FAVORITE_CONTENT_QUAVILOR_ACCOUNT {
            get {
                return ResourceManager.GetString("TV_SID_MVIEW_CDJAN_ENJOY_FAVORITE_CONTENT_QUAVILOR_ACCOUNT", resourceCulture);
            }
        }
        
        public static string TV_SID_MVIEW_MIX_CANOV_APP_WATCH_RECENT_NOT_AVAIL_MSG {
            get {
                return ResourceManager.GetString("TV_SID_MVIEW_MIX_CANOV_APP_WATCH_RECENT_NOT_AVAIL_MSG", resourceCulture);
            }
        }
        
        public static string TV_SID_MVIEW_MIX_CANOV_CURRENT_FUNCTION_UNAVAIL_APP_INSTEAD {
            get {
                return ResourceManager.GetString("TV_SID_MVIEW_MIX_CANOV_CURRENT_FUNCTION_UNAVAIL_APP_INSTEAD", resourceCulture);
            }
        }
        
        public static string TV_SID_MVIEW_MIX_CBJAN_ADD_PROVIDER_CONTENT {
            get {
                return ResourceManager.GetString("TV_SID_MVIEW_MIX_CBJAN_ADD_PROVIDER_CONTENT", resourceCulture);
            }
        }
        
        public static string TV_SID_MVIEW_MIX_CCNOV_RECENT_APP_NOT_SUPPORTED_PREVIOUS_SOURCE {
            get {
                return ResourceManager.GetString("TV_SID_MVIEW_MIX_CCNOV_RECENT_APP_NOT_SUPPORTED_PREVIOUS_SOURCE", resourceCulture);
            }
        }
        
        public static string TV_SID_SETTINGS_CCJUL_MAGNIFICATION {
            get {
                return ResourceManager.GetString("TV_SID_SETTINGS_CCJUL_MAGNIFICATION", resourceCulture);
            }
        }
        
        public static string TV_SID_THEWALL_WALL {
            get {
                return ResourceManager.GetString("TV_SID_THEWALL_WALL", resourceCulture);
            }
        }
    }
}
