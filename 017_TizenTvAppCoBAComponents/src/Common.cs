/*
 * Reads device feature flags and the multiview state for the components, and asks the BPI instance
 * to pause while multiview is on in the sidebar package. Each feature property reads its
 * system_info key once and keeps the result in a nullable static field. A failed read returns a
 * default without filling that field, so the next access tries again. IsSupportAirplayApp combines
 * three of these flags. RequestPauseByMVState combines IsHomeSidebar with IsMultiViewOff, which
 * parses the multiscreen vconf JSON afresh on every call.
 */
using System;
using Newtonsoft.Json.Linq;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.DownloadableApplications;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.System;

namespace Tizen.Tv.App.CoBA.Components
{
    public static class Common
    {
        /// <summary>
        /// Mirrors the integer read from the apps-support-position key; AppSupportPosition casts
        /// that integer straight to this enum, so a value outside 0 to 3 becomes an unnamed enum
        /// value rather than an error.
        /// </summary>
        public enum AppsSupportPosition
        {
            NONE = 0, ALL = 1, LEFT = 2, RIGHT = 3
        }

        #region Get feature information
        private static bool? isHomeSidebar = null;

        private static readonly string VDFMS_ANDROID_ON_TIZEN_SUPPORT = "com.quavilor/featureconf/android_on_tizen.support";
        private static bool? isAndroidOnTizenSupport;

        private static readonly string VDFMS_MULTIVIEW_APPS_SUPPORT_POSITION = "com.quavilor/featureconf/multiview.apps_support_position";
        private static AppsSupportPosition? appsSupportPosition;

        private static readonly string VDFMS_MULTIVIEW_DUALSOUND_SUPPORT = "com.quavilor/featureconf/multiview.dualsound";
        private static bool? isDualSoundSupport;
        #endregion

        #region Public API
        /// <summary>
        /// Does nothing unless the running package is the home sidebar and multiview is not off,
        /// for example when mode is "on" in the vconf JSON; the pause is queued, not performed
        /// inline.
        /// </summary>
        public static void RequestPauseByMVState(Component component)
        {
            if (IsHomeSidebar)
            {
                FSLogger.Error("[MVP] RequestPauseByMVState compId:[" + component.ID + "]");
                if (!IsMultiViewOff())
                {
                    FSLogger.Error("[MVP] Request Pause !!!");
                    // The pause runs later on the event manager at default priority; the callback
                    // ignores the wrapped component and only calls Pause on the BPI factory
                    // instance.
                    FSEventManager.Send(new FSEventManager.FunctionCallback<FSEventManager.Object>((o) =>
                    {
                        Tizen.TV.Service.CoBA.BPI.BPIFactory.GetInstance().Pause();
                    }), new FSEventManager.Object(component), FSEventManager.Priority.DEFAULT);
                }
            }
        }

        /// <summary>
        /// Returns true only when the vconf JSON parses and its "mode" field equals "off"; a null
        /// string, malformed JSON, a missing "mode" field (whose ToString call throws and is caught
        /// below) or any read error all give false.
        /// </summary>
        public static bool IsMultiViewOff()
        {
            FSLogger.Error("[MVP] m_IsMultiViewOff");
            try
            {
                string str_info = Vconf.GetString("memory/multiscreen/info");
                if (str_info == null)
                {
                    FSLogger.Error("[MVP] Fail to get memory/multiscreen/info");
                    return false;
                }

                // The inner catch covers parse and field errors, while the outer one covers the
                // vconf read, so the two failures are logged with different messages.
                try
                {
                    JObject info = JObject.Parse(str_info);
                    var mode = info["mode"].ToString();
                    FSLogger.Error("[MVP] mode : " +mode);
                    if (mode != null && mode.Equals("off"))
                    {
                        return true;
                    }
                }
                catch (Exception ex)
                {
                    FSLogger.Error("[MVP] Fail to parse json. error " + ex.Message);
                }
            }
            catch (Exception ex)
            {
                FSLogger.Error("[MVP] Fail to get memory/multiscreen/info. error " + ex.Message);
            }
            return false;
        }
        #endregion

        #region API features

        /// <summary>
        /// Compares DB.PACKAGE_NAME with the sidebar app id on first access and caches the answer
        /// for the life of the process.
        /// </summary>
        public static bool IsHomeSidebar
        {
            get
            {
                if (isHomeSidebar == null)
                {
                    isHomeSidebar = DB.PACKAGE_NAME == Globals.HOME_SIDEBAR_APPID;
                }
                return (bool)isHomeSidebar;
            }
        }

        /// <summary>
        /// Android on tizen support
        /// </summary>
        public static bool IsAndroidOnTizenSupport
        {
            get
            {
                // The cache is filled only on success; if the system_info read throws, false is
                // returned and the next access queries again.
                if (null == isAndroidOnTizenSupport)
                {
                    try
                    {
                        isAndroidOnTizenSupport = Tizen.TV.System.Config.system_info.GetCustomBoolean(VDFMS_ANDROID_ON_TIZEN_SUPPORT);
                        FSLogger.Debug($"{VDFMS_ANDROID_ON_TIZEN_SUPPORT}:{isAndroidOnTizenSupport} -> {isAndroidOnTizenSupport}");
                    }
                    catch (Exception e)
                    {
                        FSLogger.Error("Fail to get '" + VDFMS_ANDROID_ON_TIZEN_SUPPORT + "'. error " + e.Message);
                        return false;
                    }
                }

                return (bool)isAndroidOnTizenSupport;
            }
        }

        internal static AppsSupportPosition AppSupportPosition
        {
            get
            {
                if (null == appsSupportPosition)
                {
                    try
                    {
                        // On success the value is cached, and the log line below then runs on
                        // every access, including cached ones.
                        appsSupportPosition = (AppsSupportPosition)Tizen.TV.System.Config.system_info.GetCustomInt(VDFMS_MULTIVIEW_APPS_SUPPORT_POSITION);
                    }
                    catch (Exception e)
                    {
                        FSLogger.Error("[MVP] Fail to get '" + VDFMS_MULTIVIEW_APPS_SUPPORT_POSITION + "'. error " + e.Message);
                        return AppsSupportPosition.NONE;
                    }
                }

                FSLogger.Error("[MVP] " + VDFMS_MULTIVIEW_APPS_SUPPORT_POSITION + " is " + appsSupportPosition.ToString());
                return (AppsSupportPosition)appsSupportPosition;
            }
        }

        internal static bool IsDualSoundSupport
        {
            get
            {
                // Same caching rule as the other flags: the value is stored only when
                // GetCustomBoolean succeeds, so a failure gives false now and a retry later.
                if (null == isDualSoundSupport)
                {
                    try
                    {
                        isDualSoundSupport = Tizen.TV.System.Config.system_info.GetCustomBoolean(VDFMS_MULTIVIEW_DUALSOUND_SUPPORT);
                    }
                    catch (Exception e)
                    {
                        FSLogger.Error("[MVP] Fail to get '" + VDFMS_MULTIVIEW_DUALSOUND_SUPPORT + "'. error " + e.Message);
                        return false;
                    }
                }

                FSLogger.Error($"[MVP] {VDFMS_MULTIVIEW_DUALSOUND_SUPPORT} is {isDualSoundSupport}");
                return (bool)isDualSoundSupport;
            }
        }

        internal static bool IsSupportAirplayApp
        {
            get
            {
                // True only when the position is not LEFT, dual sound is supported and Android on
                // Tizen is not. For example, RIGHT, true and false give true. Because &&
                // short-circuits, a LEFT position skips the other two reads.
                return (AppSupportPosition != AppsSupportPosition.LEFT && IsDualSoundSupport && !IsAndroidOnTizenSupport);
            }
        }
        #endregion
    }
}
