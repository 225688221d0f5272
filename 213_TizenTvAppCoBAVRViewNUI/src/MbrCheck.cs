/*
 * Tracks, in static fields, whether the TV is showing a source driven through MBR, which activity
 * mode is active, and whether HDMI-CEC reports an active source. CheckMbrMode and
 * CheckCecHasActiveSource are the only methods that refresh this state from vconf, the Mbr API and
 * HdmiCec. The other methods read the cached values, so until the refresh methods run they return
 * the initial defaults: not MBR, MbrMinusCount, no activity info and no CEC source. ResetCecFlags
 * clears the CEC flag between refreshes.
 */
using Tizen.TV.System;
using Tizen.TV.System.Config;
using Tizen.TV.System.Mbr;
using Tizen.TV.System.Hdmicec;
using System;
using System.Linq;
using System.Text;
using System.Runtime.CompilerServices;

namespace Tizen.Tv.App.CoBA.VRView.NUI
{
    internal class MbrCheck
    {
        /// <summary>
        /// Last activity info fetched by CheckMbrMode; CheckMBRKeySupport reads its key maps.
        /// </summary>
        private static ActivityInfoUnit activityInfo = null;
        private static bool isMBRMode = false;
        private static MbrActivityMode nActiveMode = MbrActivityMode.MbrMinusCount;
        private static bool isCecHasActiveSource = false;

        /// <summary>
        /// True only in MBR mode when the cached mode is RvuBrowser or RvuSettop.
        /// </summary>
        public static bool IsMbrOttDevice()
        {
            if (IsMbrMode())
            {
                var mbrCheck = GetMbrActiveMode();
                CommLogger.Debug(string.Format(" MBR check : {0}", mbrCheck));
                if (MbrActivityMode.ActivityModeRvuBrowser == mbrCheck || MbrActivityMode.ActivityModeRvuSettop == mbrCheck)
                {
                    CommLogger.Debug("OTT device connected !!");
                    return true;
                }
                
                return false;
               
            }

            return false;

        }


        public static void ResetCecFlags()
        {
            isCecHasActiveSource = false;
        }

        /// <summary>
        /// IWB products skip the CEC query and are treated as having no active source. Otherwise
        /// only a return value of 1 counts as active.
        /// </summary>
        public static void CheckCecHasActiveSource()
        {
            if(!TVProductCheck.IsSupportIWB())
            {
                var cecRet = HdmiCec.CecHasActiveSource();
                CommLogger.Info(string.Format("CEC ActiveSource: {0}", cecRet));
                isCecHasActiveSource = (cecRet == 1) ? true : false;
            }
            else
            {
                CommLogger.Error("PENSEE product remove cec support!");
                isCecHasActiveSource = false;
            }
                     
        }

        public static bool IsCecHasActiveSource()
        {
            CommLogger.Error(string.Format("CEC has activesource: {0}", isCecHasActiveSource));
            return isCecHasActiveSource;
        }

        /// <summary>
        /// In MBR mode the condition reduces to the cached mode being RvuBrowser, RvuSettop, Cec,
        /// RcuIn or HtsIn. Any other mode, including MbrMinusCount, gives false. Outside MBR mode
        /// the answer falls back to the cached CEC active-source flag.
        /// </summary>
        public static bool IsMbrBDHts()
        {
            if (IsMbrMode())
            {
                var mbrCheck = GetMbrActiveMode();
                CommLogger.Debug(string.Format(" MBR check : {0}", mbrCheck));
                if (!(MbrActivityMode.ActivityModeRvuBrowser != mbrCheck
                    && MbrActivityMode.ActivityModeRvuSettop != mbrCheck
                    && MbrActivityMode.ActivityModeCec != mbrCheck
                    && MbrActivityMode.ActivityModeRcuIn != mbrCheck)
                    || MbrActivityMode.ActivityModeHtsIn == mbrCheck
                    )
                {
                    CommLogger.Debug("OTT device connected !!");
                    return true;
                }
                
                return false;               
            }
            else
            {
                if (IsCecHasActiveSource())
                    return true;
                return false;
            }
        }


        /// <summary>
        /// Requires Mbr support, cached activity info and a non-negative keycode. It then accepts
        /// the key if either the first or the second supported-key map marks it. An exception from
        /// the lookup is logged and the key is reported as unsupported. A keycode of -1 never
        /// reaches the maps and also gives false.
        /// </summary>
        public static bool CheckMBRKeySupport(int keycode)
        {
            try
            {
                if (Mbr.IsSupported() && activityInfo != null)
                {
                    if (keycode >= 0)
                    {
                        if (activityInfo.supportedKeyMapForFirst[keycode] || activityInfo.supportedKeyMapForSecond[keycode])
                        {
                            CommLogger.Error(string.Format("KeyCode : {0} supported!!", keycode));
                            return true;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                CommLogger.Error(e.Message);
            }
            CommLogger.Error(string.Format("KeyCode: {0} Not support!!", keycode));
            return false;
        }


        /// <summary>
        /// The test flag overrides everything. One hard-coded current app id forces false even when
        /// the cached flag says MBR mode.
        /// </summary>
        public static bool IsMbrMode()
        {
            if (ResourceDef.TestMbr)
            {
                return true;
            }
            if ("com.quavilor.tv.csfs" == CheckApi.CurrentFullAppId)
            {
                return false;
            }

            return isMBRMode;

        }
        public static MbrActivityMode GetMbrActiveMode()
        {
            return nActiveMode;
        }

        public static ActivityInfoUnit GetMbrActiveInfo()
        {
            return activityInfo;
        }

        /// <summary>
        /// Rebuilds the MBR state from defaults in a fixed order. The IP-control flag can set MBR
        /// mode but lets the checks continue. An RVU current source sets MBR mode and returns at
        /// once, leaving the mode at MbrMinusCount. Otherwise the activity index decides whether
        /// activity info is fetched.
        /// </summary>
        public static void CheckMbrMode()
        {
            if (ResourceDef.TestMbr)
            {
                isMBRMode = true;
                nActiveMode = ResourceDef.TestMbrActive;
                CommLogger.Error(string.Format("=====>>> {0}, {1}", isMBRMode, nActiveMode));
                return;
            }

            isMBRMode = false;
            nActiveMode = MbrActivityMode.MbrMinusCount;

            string isIpValue = Vconf.GetString("db/mvpd_list/is_ipcontrol");
            CommLogger.Error("isIpValue : " + isIpValue);

            if (isIpValue != null && isIpValue == "IP")
            {
                isMBRMode = true;
                CommLogger.Error(string.Format("=====>>> {0}, {1}", isMBRMode, nActiveMode));
            }

            string isRvuValue = Vconf.GetString("memory/eden/source/current_source");
            CommLogger.Error("isRvuValue : " + isRvuValue);
            if (isRvuValue != null && isRvuValue.Contains("\"source_type\":\"rvu\""))
            {
                isMBRMode = true;
                CommLogger.Error(string.Format("=====>>> {0}, {1}", isMBRMode, nActiveMode));
                return;
            }

            MbrActivityIndex activityIndex = Mbr.GetActivityIndex();
            CommLogger.Error(string.Format("Current Activity Index: {0}", activityIndex));

            if (activityIndex == MbrActivityIndex.MbrMinusCount)
            {
                CommLogger.Error("Mbr Get Invalid Activity Index!!");
            }
           
            // Activity info is fetched when the index is valid or IP control already set MBR mode.
            // An HtsOut activity clears MBR mode and returns, so it overrides the IP flag. Any
            // other mode, null info or an exception leaves MBR mode set. Example: IP control on,
            // an invalid index and activity HtsOut give isMBRMode false with nActiveMode HtsOut.
            if (activityIndex != MbrActivityIndex.MbrMinusCount || isMBRMode)
            {
                try
                {
                    // Cleared first so a failed fetch does not leave the previous activity's key
                    // maps in place.
                    activityInfo = null;
                    Mbr.GetCurrentActivityInfo(out activityInfo);
                    if (activityInfo != null)
                    {
                        CommLogger.Error(string.Format("ACTIVITY_MODE_HTS_OUT : {0} , MBR check : {1}",MbrActivityMode.ActivityModeHtsOut, activityInfo.activityMode));
                        nActiveMode = activityInfo.activityMode;
                        if (MbrActivityMode.ActivityModeHtsOut == activityInfo.activityMode)
                        {
                            isMBRMode = false;
                            CommLogger.Error(string.Format("=====>>> {0}, {1}", isMBRMode, nActiveMode));
                            return;
                        }
                    }
                }
                catch (Exception e)
                {
                    CommLogger.Error(String.Format("Cannot get Activity Info - Exception: {0}", e));
                }

                isMBRMode = true;
            }

            CommLogger.Error(string.Format("=====>>> {0}, {1}", isMBRMode, nActiveMode));
        }


    }
}
