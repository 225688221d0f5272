/*
 * Reads device configuration flags for the multi-view setup UI and exposes them as static
 * properties. Every getter except the HDMI guide flag reads its value once, through the platform's
 * system_info custom getters or the tuner count. It stores the result in a nullable static field
 * and returns that cached value on later calls, so a null field means "not read yet". A failed
 * read logs the exception and returns false or NONE without storing anything, so the next access
 * tries again. The HDMI guide flag is read from vconf on every access, and its field only keeps
 * the latest result.
 */
using System;

using Tizen.TV.System;
using Tizen.TV.Service.CoBA.Common;

namespace MultiViewSetupApp {
    /// <summary>
    /// CommonConfig
    /// </summary>
    /// <since_tizen> 3 </since_tizen>
    internal class CommonConfig {
        /// <summary>
        /// isMultiHDMIGuideShow
        /// </summary>
        internal static bool IsMultiHDMIGuideShow {
            // This getter has no null check, so every access calls Vconf.GetBool again and picks
            // up a changed vconf value instead of a cached one.
            get {
                try {
                    bool getValue = false;
                    Vconf.GetBool(VCONF_MULTI_HDMI_GUIDE_SHOW, out getValue);
                    FSLogger.Error(string.Format("Get IsMultiHDMIGuideShow : {0}", getValue));
                    isMultiHDMIGuideShow = getValue;
                }
                catch (Exception e) {
                    FSLogger.Error("Fail to get '" + VCONF_MULTI_HDMI_GUIDE_SHOW + "'. error " + e.Message);
                    // Assigning false here keeps the field non-null at the return, so .Value below
                    // cannot throw after a failed read.
                    isMultiHDMIGuideShow = false;
                }
                return isMultiHDMIGuideShow.Value;
            }
        }
        /// <summary>
        /// Support or not com.quavilor/featureconf/android_on_tizen.support
        /// </summary>
        public static bool IsAndroidOnTizenSupport {
            get {
                // Caching relies on the field staying null until a read succeeds: the catch path
                // returns false without assigning, so a later access retries the lookup.
                if (isAndroidOnTizenSupport is null) {
                    try {
                        isAndroidOnTizenSupport = Tizen.TV.System.Config.system_info.GetCustomBoolean(VDFMS_ANDROID_ON_TIZEN_SUPPORT);
                        FSLogger.Debug($"{VDFMS_ANDROID_ON_TIZEN_SUPPORT}:{isAndroidOnTizenSupport} -> {isAndroidOnTizenSupport}");
                    }
                    catch (Exception e) {
                        FSLogger.Error("Fail to get '" + VDFMS_ANDROID_ON_TIZEN_SUPPORT + "'. error " + e.Message);
                        return false;
                    }
                }
                return isAndroidOnTizenSupport.Value;
            }
        }
        /// <summary>
        /// IsExistTuner
        /// </summary>
        public static bool IsExistTuner {
            get {
                if (isExistTuner is null) { // NumberOfTuner의 값이 변경되지 않기 때문에 한번만 체크하도록 수정
                    try {
                        // Any count above zero, for example 1 or 2 tuners, caches true; a count of
                        // zero or below caches false.
                        int tunerCount = FSSystemProperty.NumberOfTuner;
                        if (tunerCount > 0) {
                            isExistTuner = true;
                        }
                        else {
                            isExistTuner = false;
                        }
                    }
                    catch (Exception e) {
                        FSLogger.Error("Fail to get 'NumberOfTuner'. error " + e.Message);
                        return false;
                    }
                }
                // NumberOfTuner is read again here on every access, even when the cached flag is
                // returned, only to write it to the log.
                FSLogger.Error(string.Format("NumberOfTuner : [{0}]", FSSystemProperty.NumberOfTuner));
                return isExistTuner.Value;
            }
        }
        /// <summary>
        /// Support or not com.quavilor/featureconf/knox_browser.multiview_support_activate
        /// </summary>
        public static bool IsKnoxBrowserSupportActivate {
            get {
                if (isKnoxBrowserSupportActivate is null) {
                    try {
                        // Same pattern as IsAndroidOnTizenSupport: the field is set only when
                        // GetCustomBoolean succeeds, and the result is reused afterwards.
                        isKnoxBrowserSupportActivate = Tizen.TV.System.Config.system_info.GetCustomBoolean(VDFMS_KNOX_BROWSER_MULTIVIEW_SUPPORT_ACTIVATE);
                        FSLogger.Debug($"{VDFMS_KNOX_BROWSER_MULTIVIEW_SUPPORT_ACTIVATE}:{isKnoxBrowserSupportActivate}");
                    }
                    catch (Exception e) {
                        FSLogger.Error("Fail to get '" + VDFMS_KNOX_BROWSER_MULTIVIEW_SUPPORT_ACTIVATE + "'. error " + e.Message);
                        return false;
                    }
                }
                return isKnoxBrowserSupportActivate.Value;
            }
        }

        /// <summary>
        /// Getting feature value (android_min_resource)
        /// 
        /// NONE -> 미지원 nothing to do
        /// FHD -> 1080p 이하 지원 서비스에서 Full HD 까지만 사용 멀티뷰에서 Full HD 까지 지원(8K -> 4K)
        /// UHD -> 4k 지원 서비스에서 Full HD 지원 멀티뷰에서 원본 화질 지원(8K -> 8K)
        /// </summary>
        public enum MVAndroidAppMinResource : int {
            /// <summary>
            /// The numbers are fixed so that the integer from GetCustomInt maps directly: 0 is
            /// NONE, 1 is FHD and 2 is UHD.
            /// </summary>
            NONE = 0,
            FHD,
            UHD
        }
        internal static MVAndroidAppMinResource AndroidAppMinResource {
            get {
                if (androidAppMinResource is null) {
                    try {
                        // The integer is cast straight to the enum, and C# does not check such
                        // casts, so a value such as 3 is stored as an undeclared member rather
                        // than rejected.
                        androidAppMinResource = (MVAndroidAppMinResource)Tizen.TV.System.Config.system_info.GetCustomInt(VDFMS_MULTIVIEW_ANDROID_APP_MIN_RESOURCE);
                    }
                    catch (Exception e) {
                        FSLogger.Error("[MVP] Fail to get '" + VDFMS_MULTIVIEW_ANDROID_APP_MIN_RESOURCE + "'. error " + e.Message);
                        // NONE returned on failure is not stored, so the cache stays null and the
                        // next access reads the key again.
                        return MVAndroidAppMinResource.NONE;
                    }
                }
                // This log runs on every access, including when the cached value is returned.
                FSLogger.Error("[MVP] " + VDFMS_MULTIVIEW_ANDROID_APP_MIN_RESOURCE + " is " + androidAppMinResource.ToString());
                return androidAppMinResource.Value;
            }
        }

        /// <summary>
        /// Support or not com.quavilor/featureconf/remoteaccess.cloud_service_support
        /// 
        /// Remote Access 적용시 확인이 필요한 부분 추가
        /// </summary>
        public static bool IsRemoteaccessCloudServieSupport {
            get {
                if (isRemoteaccessCloudServieSupport is null) {
                    try {
                        // The field is set only when the read succeeds; a failed read returns
                        // false without caching it.
                        isRemoteaccessCloudServieSupport = Tizen.TV.System.Config.system_info.GetCustomBoolean(VDFMS_REMOTEACCES_CLOUD_SERVICE_SUPPORT);
                        FSLogger.Debug($"{VDFMS_REMOTEACCES_CLOUD_SERVICE_SUPPORT}:{isRemoteaccessCloudServieSupport}");
                    }
                    catch (Exception e) {
                        FSLogger.Error("Fail to get '" + VDFMS_REMOTEACCES_CLOUD_SERVICE_SUPPORT + "'. error " + e.Message);
                        return false;
                    }
                }
                return isRemoteaccessCloudServieSupport.Value;
            }
        }

        /// <summary>
        /// Support or not feature <camera_module_supported>
        /// 
        /// Camera application 다중 실행 관련 사항 적용
        /// </summary>
        public static bool IsCameraModuleSupported {
            get {
                if (isCameraModuleSupported is null) {
                    try {
                        // Same caching rule as the other flags: the first successful read is kept
                        // for the life of the process.
                        isCameraModuleSupported = Tizen.TV.System.Config.system_info.GetCustomBoolean(VDFMS_CAMERA_MODULE_SUPPORTED);
                        FSLogger.Debug($"{VDFMS_CAMERA_MODULE_SUPPORTED}:{isCameraModuleSupported}");
                    }
                    catch (Exception e) {
                        FSLogger.Error("Fail to get '" + VDFMS_CAMERA_MODULE_SUPPORTED + "'. error " + e.Message);
                        return false;
                    }
                }
                return isCameraModuleSupported.Value;
            }
        }

        private static readonly string VCONF_MULTI_HDMI_GUIDE_SHOW = "db/multiscreen/multi_hdmi_guide_show";
        /// <summary>
        /// This field holds only the most recent vconf result, because the getter overwrites it on
        /// every call rather than using it as a cache.
        /// </summary>
        private static bool? isMultiHDMIGuideShow = null;

        private static readonly string VDFMS_ANDROID_ON_TIZEN_SUPPORT = "com.quavilor/featureconf/android_on_tizen.support";
        private static bool? isAndroidOnTizenSupport = null;

        /// <summary>
        /// No key constant goes with this cache, because its value comes from
        /// FSSystemProperty.NumberOfTuner.
        /// </summary>
        private static bool? isExistTuner = null;

        private static readonly string VDFMS_KNOX_BROWSER_MULTIVIEW_SUPPORT_ACTIVATE = "com.quavilor/featureconf/knox_browser.multiview_support_activate";
        private static bool? isKnoxBrowserSupportActivate = null;

        private static readonly string VDFMS_MULTIVIEW_ANDROID_APP_MIN_RESOURCE = "com.quavilor/featureconf/multiview.android_min_resource";
        /// <summary>
        /// The enum is nullable so that a cached NONE (0), which is a valid answer, can be told
        /// apart from a value that has not been read yet.
        /// </summary>
        private static MVAndroidAppMinResource? androidAppMinResource = null;

        private static readonly string VDFMS_REMOTEACCES_CLOUD_SERVICE_SUPPORT = "com.quavilor/featureconf/remoteaccess.cloud_service_support";
        private static bool? isRemoteaccessCloudServieSupport = null;

        private static readonly string VDFMS_CAMERA_MODULE_SUPPORTED = "com.quavilor/featureconf/camera_module_supported";
        private static bool? isCameraModuleSupported = null;
    }
}
