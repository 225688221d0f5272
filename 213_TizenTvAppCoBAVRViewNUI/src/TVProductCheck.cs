/*
 * Answers product-capability questions for the TV, mostly by reading system_info feature keys.
 * Most checks cache their answer in a pair of static fields, a checked flag plus the value, so
 * their key is read once. IsLite, IsTouchEnabled and CheckZiggoDTV query on every call instead.
 * The cached sc_type feeds both color-key checks, which EnviromentCheck.IsSupportDefaultColorMode
 * uses in its decision.
 */
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Broadcast.TVService.API.Interface;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.System;
using Tizen.TV.System.Config;
using System.Runtime.CompilerServices;


namespace Tizen.Tv.App.CoBA.VRView.NUI
{
    internal class TVProductCheck
    {
        /// <summary>
        /// -1 means not yet read. If the feature key itself returns -1, it is read again on every
        /// call.
        /// </summary>
        private static int scType = -1;
        private static bool isIrrcChecked = false;
        private static bool isIrrc = false;
        private static bool isSmartMonitor = false;
        private static bool isSmartMonitorChecked = false;
        private static bool isFreestyle = false;
        private static bool isFreestyleChecked = false;
        private static bool isIwbChecked = false;
        private static bool isIwb = false;
        private static bool isLfdChecked = false;
        private static bool isLFD = false;
        private static bool isB2bChecked = false;
        private static bool isB2B = true;
        private static bool isHTVChecked = false;
        private static bool isHTV = true;
        private static bool isPenSeeChecked = false;
        private static bool isPenSee = false;
        private static bool isAot = false;
        private static bool isAotChecked = false;
        /// <summary>
        /// Not written by CheckZiggoDTV, which only returns its result.
        /// </summary>
        public static bool IsZiggoDTV { get; set; } = false;

        /// <summary>
        /// Opens an operator-spec control and a main-profile service navigation, both disposed by
        /// their using blocks. It reads the current TV mode and asks which broadcaster serves that
        /// mode. Only a positive return code together with the one broadcaster value tested here
        /// gives true. A null handle or any other result gives false.
        /// </summary>
        public static bool CheckZiggoDTV()
        {
            bool isZiggoDTV = false;
            using (IServiceOperatorSpecControl pSospecControl = TVServiceAPI.Instance().CreateServiceOperatorSpecControl())
            {
                if (pSospecControl == null)
                {
                    CommLogger.Error("pSospecControl is NULL !!");
                    return isZiggoDTV;
                }

                using (IServiceNavigation pServiceNavigation = TVServiceAPI.Instance().CreateServiceNavigation(Profile.Main, 0))
                {
                    BroadCaster connectedBroadCaster = BroadCaster.None;

                    if (pServiceNavigation == null)
                    {
                        CommLogger.Error("pServiceNavigation is NULL !!");
                        return isZiggoDTV;
                    }
                    var currentTvMode = new TvMode();
                    pServiceNavigation.GetTvMode(currentTvMode);
                    CommLogger.Error(string.Format("{0}", currentTvMode));
                    int ret = pSospecControl.GetBroadcaster(currentTvMode, ref connectedBroadCaster);
                    CommLogger.Error(string.Format("ret is: {0}, {1}", ret, connectedBroadCaster));

                    if (ret > 0)
                    {
                        if (connectedBroadCaster == BroadCaster.Ziggo)
                        {
                            CommLogger.Error("Ziggo TV!!!");
                            return true;
                        }
                    }
                }
            }

            CommLogger.Error("Not Ziggo TV!!!");
            return false;
        }

        /// <summary>
        /// Reads sc_type lazily, and both color-key checks depend on it.
        /// </summary>
        public static int GetSCTypeValue()
        {
            if (scType == -1)
            {
                scType = system_info.GetCustomInt("com.quavilor/featureconf/sc_type");
            }

            CommLogger.Debug(string.Format("sc_type: {0}", scType));
            return scType;
        }

        /// <summary>
        /// Not cached; the theme string is read and compared to "lite" on each call.
        /// </summary>
        public static bool IsLite()
        {
            var retstr = system_info.GetCustomString("com.quavilor/featureconf/uifw.theme_type");
            CommLogger.Info(retstr + " !");

            return retstr == "lite";
        }

        public static bool IsIRController()
        {
            // The checked flag is set before the query, so if the query throws, later calls return
            // the default false without retrying. The other cached checks below follow the same
            // pattern.
            if (!isIrrcChecked)
            {
                isIrrcChecked = true;
                isIrrc = system_info.GetCustomBoolean("com.quavilor/featureconf/simple_ir_rc_supported");
            }

            CommLogger.Debug(string.Format("is_irrc : {0}", isIrrc));
            return isIrrc;
        }

        public static bool IsAOTModel()
        {
            if (!isAotChecked)
            {
                isAotChecked = true;
                isAot = system_info.GetCustomBoolean("com.quavilor/featureconf/android_on_tizen.support");
            }

            CommLogger.Debug(string.Format("AOT Tv Model: {0}", isAot));
            return isAot;
        }

        /// <summary>
        /// Uses a system_info key rather than a custom feature string.
        /// </summary>
        public static bool IsPenSeeProduct()
        {
            if (!isPenSeeChecked)
            {
                isPenSeeChecked = true;
                isPenSee = system_info.GetBoolean(SystemInfoKeye.DaThyrfSupportPensee);
            }

            CommLogger.Debug(string.Format("is pensee status: {0}", isPenSee));
            return isPenSee;
        }

        public static bool IsB2BSupport()
        {
            if (!isB2bChecked)
            {
                isB2bChecked = true;
                isB2B = system_info.GetCustomBoolean("com.quavilor/featureconf/ep.eden_for_b2btv.support");
            }

            CommLogger.Debug(string.Format("B2B support: {0}", isB2B));
            return isB2B;
        }

        public static bool IsHTV()
        {
            if (!isHTVChecked)
            {
                isHTVChecked = true;
                isHTV = system_info.GetCustomBoolean("com.quavilor/featureconf/hospitality_tv_supported");
            }

            CommLogger.Debug(string.Format("HTV support: {0}", isHTV));
            return isHTV;
        }

        /// <summary>
        /// Together with IsSupportIWB, disables mouse support in EnviromentCheck.IsSupportMouse.
        /// </summary>
        public static bool IsSupportLFDProduct()
        {
            if (!isLfdChecked)
            {
                isLfdChecked = true;
                isLFD = system_info.GetCustomBoolean("com.quavilor/featureconf/function_osd.use_signage_ui_style");
            }

            CommLogger.Debug(string.Format("LFD product: {0}", isLFD));
            return isLFD;
        }

        /// <summary>
        /// Read by EnviromentCheck.IsSupportMouse and MbrCheck.CheckCecHasActiveSource, so a true
        /// value both disables mouse support and skips the CEC query.
        /// </summary>
        public static bool IsSupportIWB()
        {
            if (!isIwbChecked)
            {
                isIwbChecked = true;
                isIwb = system_info.GetCustomBoolean("com.quavilor/featureconf/iwb_support");
            }

            CommLogger.Debug(string.Format("LFD product: {0}", isIwb));
            return isIwb;
        }

        /// <summary>
        /// The read must succeed and the value must be true; a failed read counts as disabled.
        /// </summary>
        public static bool IsTouchEnabled()
        {

            var ret = Vconf.GetBool("db/menu/system/touch_control/touch_enable", out bool touchEnabled);
            if ((ret == 0) && (touchEnabled == true))
            {
                CommLogger.Error("VCONF_TOUCH_ENABLED ");
                return true;
            }

            return false;
        }

        /// <summary>
        /// Only sc_type 8 or 11 counts. This set and the one in HasCombinedColorKey do not overlap,
        /// so a product has at most one kind of color key.
        /// </summary>
        public static bool HasSeparatedColorKey()
        {
            var type = GetSCTypeValue();
            if (type == 8 || type == 11)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// sc_type 10, 13, 14 or 15 counts. Example: 13 gives true here and false in
        /// HasSeparatedColorKey, which lets IsSupportDefaultColorMode go on to its later checks.
        /// </summary>
        public static bool HasCombinedColorKey()
        {
            var type = GetSCTypeValue();
            if (type == 10
                || type == 13
                || type == 14
                || type == 15)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Consulted by EnviromentCheck.IsSupportTTX, where a true value turns teletext support
        /// off.
        /// </summary>
        public static bool IsFreestyle()
        {
            if (!isFreestyleChecked)
            {
                isFreestyleChecked = true;
                isFreestyle = system_info.GetCustomBoolean("com.quavilor/featureconf/luxo.lighthome_support");
            }

            CommLogger.Debug(string.Format("is_freestyle : {0}", isFreestyle));
            return isFreestyle;
        }

        /// <summary>
        /// Like IsFreestyle, a true value makes EnviromentCheck.IsSupportTTX return false without
        /// querying its key.
        /// </summary>
        public static bool IsSmartMonitor()
        {
            if (!isSmartMonitorChecked)
            {
                isSmartMonitorChecked = true;
                isSmartMonitor = system_info.GetCustomBoolean("com.quavilor/featureconf/product.smart_monitor_feature_support");
            }

            CommLogger.Debug(string.Format("is_smartMonitor : {0}", isSmartMonitor));
            return isSmartMonitor;
        }

    }
}
