/*
 * Turns a requested live TV source into either a launch of the TV viewer app or a direct
 * SourceManager switch, and sends set-top-box key presses over MBR. ChangeSource picks the path.
 * RF, TVPlus, AV, COMP and RVU go through ChangeSourceWithLastServiceID, which looks up a
 * remembered service ID for RF and TVPlus and then calls ChangeSourceAndServiceID to build a
 * string payload and launch the viewer. Any other source is switched in place through
 * SourceManager. LaunchApp does not launch while the device power state is neither Normal nor
 * CriticalLow, or while ambient mode is on. The MBR methods wrap each blocking Mbr call in
 * FSTimeoutCall.Run and treat a timeout as a failure.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.Service.CoBA.Core.Util;
using Tizen.TV.System.Manager;
using Tizen.TV.System.Mbr;
using Tizen.Applications;

namespace Tizen.Tv.App.CoBA.Components.MobileBFF
{
    /// <summary>
    /// Launch Helper of LiveTV
    /// ・Launch TV Source
    /// </summary>
    public static class LaunchHelper
    {
        /// <summary>
        /// Builds the payload for org.tizen.tv-viewer and launches it. For RF and TVPlus, the name
        /// and icon come from ResourceLiveTV and mbrIndex is the not-used value. For AV, COMP and
        /// HDMI, the name, icon and mbrIndex are filled in afterwards from SourceManager's
        /// SourceInfo. RVU only logs, so the viewer is still launched but without a change_source
        /// key. A null serviceID leaves out change_source_with_svcid.
        /// </summary>
        public static void ChangeSourceAndServiceID(ParamSource source, int hdmiPort, int mbrIndex, string serviceID,
                                                    bool noChannelBannerOption = false, string action = null)
        {
            FSLogger.Error(string.Format("Changing Source / Channel >>>>> {0}.{1} (serviceID {2})", source, hdmiPort, serviceID));
            var payload = new Dictionary<string, string>();
            // Item1 supplies sourceName and Item2 supplies sourceIcon.
            Tuple<string, string> sourceInfo = null;
            // Set for external inputs, whose name, icon and MBR index are read from SourceManager
            // after the switch.
            var isSettingRequired = false;

            switch (source)
            {
                case ParamSource.RF:
                    // RF and TVPlus share change_source = TV. They differ only in the argument to
                    // the mode check and in the name/icon resource.
                    LiveTVUtil.CheckAndChangeTvModeForLiveTV(source);
                    sourceInfo = ResourceLiveTV.GetLiveTVSourceResource();
                    payload.Add("change_source", ((long)SourceType.TV).ToString());
                    payload.Add("sourceName", sourceInfo.Item1);
                    payload.Add("sourceIcon", sourceInfo.Item2);
                    payload.Add("mbrIndex", Convert.ToInt32(SourceMbrActivityIndex.MBR_ACTIVITY_INDEX_NOT_USE).ToString(CultureInfo.InvariantCulture));
                    // noChannelBanner is sent only for the two tuner sources; the flag has no
                    // effect for external inputs.
                    if (noChannelBannerOption)
                    {
                        payload.Add("noChannelBanner", "1");
                    }
                    break;
                case ParamSource.TVPlus:
                    LiveTVUtil.CheckAndChangeTvModeForLiveTV(source);
                    sourceInfo = ResourceLiveTV.GetTVPlusSourceResource();
                    payload.Add("change_source", ((long)SourceType.TV).ToString());
                    payload.Add("sourceName", sourceInfo.Item1);
                    payload.Add("sourceIcon", sourceInfo.Item2);
                    payload.Add("mbrIndex", Convert.ToInt32(SourceMbrActivityIndex.MBR_ACTIVITY_INDEX_NOT_USE).ToString(CultureInfo.InvariantCulture));
                    if (noChannelBannerOption)
                    {
                        payload.Add("noChannelBanner", "1");
                    }
                    break;
                case ParamSource.AV:
                    isSettingRequired = true;
                    payload.Add("change_source", ((long)SourceType.AV1).ToString());
                    break;
                case ParamSource.COMP:
                    isSettingRequired = true;
                    payload.Add("change_source", ((long)SourceType.Component1).ToString());
                    break;
                case ParamSource.HDMI:
                    isSettingRequired = true;
                    // The HDMI port selects the SourceType, so each port produces its own
                    // change_source value.
                    var hdmisourceType = SourceTypeConverter.GetHdmiSourceType(hdmiPort);
                    payload.Add("change_source", ((long)hdmisourceType).ToString());
                    break;
                case ParamSource.RVU:
                    FSLogger.Error("Changing RVU source isn't currently supported. (Not Implemented yet)");
                    break;
            }

            if (isSettingRequired)
            {
                var srcMngr = SourceManager.GetInstance();
                SourceInfo srcInfo;
                // The ID is built from source, port and MBR index, and a null ID is passed as an
                // empty string. An ID that is not found leaves srcInfo null, which only logs an
                // error while the viewer is still launched.
                srcMngr.GetSourceInfo(LiveTVUtil.GetSourceIDForSourceManager(source, hdmiPort, mbrIndex) ?? "", out srcInfo);

                if (srcInfo != null)
                {
                    bool powerSync = false;

                    // The name and icon keys are added only when SourceInfo carries them;
                    // otherwise the viewer receives neither key for this source.
                    if (srcInfo.EditName != null)
                    {
                        payload.Add("sourceName", srcInfo.EditName);
                    }

                    if (srcInfo.IconPath != null)
                    {
                        payload.Add("sourceIcon", srcInfo.IconPath);
                    }

                    // Power sync is considered only for HDMI inputs whose MBR activity index is
                    // zero or above.
                    if (source == ParamSource.HDMI && (int)srcInfo.MbrActivityIndex >= 0)
                    {
                        //if MBR need on to set up, it will power sync(device power on).
                        powerSync = (action != "Power" || srcInfo.PowerState != SourcePowerState.ON);
                        // Example: action "Power" with PowerState ON gives powerSync false, so
                        // Powersync is skipped. Any other action, or a device that is not ON,
                        // calls Powersync.
                        if (powerSync)
                        {
                            MbrManager.Powersync(Convert.ToInt32(srcInfo.SourceType));
                        }
                    }

                    FSLogger.Info(string.Format("Set mbrIndex:{0} SourceType:{1} PowerSync:{2}", srcInfo.MbrActivityIndex, srcInfo.SourceType, powerSync));
                    // mbrIndex here comes from SourceInfo, not from the mbrIndex argument; that
                    // argument only helps select the source ID.
                    payload.Add("mbrIndex", Convert.ToInt32(srcInfo.MbrActivityIndex).ToString(CultureInfo.InvariantCulture));
                }
                else
                {
                    FSLogger.Error("Can't find out SourceInfo for '" + LiveTVUtil.GetSourceIDForSourceManager(source, hdmiPort, mbrIndex) + "'");
                }
            }

            if (serviceID != null)
            {
                payload.Add("change_source_with_svcid", serviceID);
            }

            // Passes this package's name under the relocate-below key. This key is added for every
            // source.
            payload.Add("__K_RELOCATE_BELOW", DB.PACKAGE_NAME);
            AppLauncher.LaunchApp("org.tizen.tv-viewer", payload, false);
        }

        /// <summary>
        /// Fetches the service ID to restore for RF and TVPlus, then hands off to
        /// ChangeSourceAndServiceID. Every other source keeps a null service ID, so no channel is
        /// forced.
        /// </summary>
        public static void ChangeSourceWithLastServiceID(ParamSource source, int hdmiPort, int mbrIndex, bool noChannelBannerOption, string action)
        {
            string serviceID = null;
            try
            {
                if (source == ParamSource.TVPlus || source == ParamSource.RF)
                {
                    // Parses the ParamSource name case-insensitively as a TVSourceType, so the two
                    // enums must share these names. If parsing or the lookup throws, the exception
                    // is logged and the change still goes ahead with a null service ID.
                    var tvSourceType = (TVSourceType)Enum.Parse(typeof(TVSourceType), source.ToString(), true);
                    Singleton<TVServiceManager>.GetInstance().GetTVServiceIDForSourceChange(tvSourceType, out serviceID);
                }
            }
            catch (Exception)
            {
                FSLogger.Error(string.Format("Invalid Source Type: [{0}]", source));
            }

            ChangeSourceAndServiceID(source, hdmiPort, mbrIndex, serviceID, noChannelBannerOption, action);
        }
        
        /// <summary>
        /// Chooses between launching the viewer and switching silently through SourceManager. Any
        /// exception from either path is logged and swallowed, so the caller gets no failure
        /// signal.
        /// </summary>
        public static void ChangeSource(ParamSource source, int hdmiPort, int mbrIndex, bool noChannelBannerOption = false, string action = null)
        {
            try
            {
                switch (source)
                {
                    case ParamSource.RF:
                    case ParamSource.TVPlus:
                    case ParamSource.AV:
                    case ParamSource.COMP:
                    case ParamSource.RVU:
                    {
                        ChangeSourceWithLastServiceID(source, hdmiPort, mbrIndex, noChannelBannerOption, action);
                        break;
                    }

                    // Sources not listed above, HDMI among them, switch in place through
                    // SourceManager. No payload, banner option or power sync applies on this path.
                    default:
                    {
                        var sourceId = LiveTVUtil.GetSourceIDForSourceManager(source, hdmiPort, mbrIndex);
                        SourceManager.GetInstance().ChangeSource(sourceId, null);
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                FSLogger.Error(string.Format("Can't change source {0}.{1}", source, hdmiPort));
                FSLogger.Exception(ex);
            }
        }

        /// <summary>
        /// Launches an app with an optional payload, subject to the power and ambient checks. A
        /// null appPkgName passes both checks and then does nothing.
        /// </summary>
        public static void LaunchApp(string appPkgName, Dictionary<string, string> payLoad = null)
        {
            FSLogger.Error("Launching App >>>>> " + appPkgName);

            var deviceState = Deviced.DevicePowerGetState();
            // CriticalLow is accepted alongside Normal. Every other power state returns without
            // launching.
            if (deviceState != PowerState.Normal && deviceState != PowerState.CriticalLow)
            {
                FSLogger.Error(string.Format("devicedPowerState is not Normal. current devicedPowerState:{0}", deviceState));
                return;
            }

            AmbientMode ambientMode;
            // The using block times only the ambient-mode query; disposing the CheckTime ends the
            // measured span.
            using (new CheckTime("Deviced.GetAmbientMode"))
            {
                ambientMode = Deviced.GetAmbientMode();
            }
            if (ambientMode == AmbientMode.ON)
            {
                FSLogger.Error(string.Format("Don't launch {0} because of AmbientMode = {1}", appPkgName, ambientMode));
                return;
            }

            //for Channel List
            if (appPkgName != null)
            {
                // The channel-list operation is launched without the relocate key. For any other
                // target, a payload is created if none was given and the key is added.
                if (appPkgName != "http://quavilor.com/tv/appcontrol/operation/channel-list")
                {
                    if (payLoad == null)
                    {
                        payLoad = new Dictionary<string, string>();
                    }
                    // Adds to the caller's dictionary, so a payload passed in is modified in
                    // place.
                    payLoad.Add("__K_RELOCATE_BELOW", DB.PACKAGE_NAME);
                }

                AppLauncher.LaunchApp(appPkgName, payLoad, false);
            }
        }

        /// <summary>
        /// Goes through LaunchApp, so the same power and ambient checks apply. The caller's package
        /// ID is sent as callerid along with the type/value pair.
        /// </summary>
        public static void LaunchRvu(string type, string value)
        {
            var launchPayload = new Dictionary<string, string>();
            launchPayload.Add("callerid", Application.Current.ApplicationInfo.PackageId);
            launchPayload.Add("shef_type", type);
            launchPayload.Add("shef_value", value);
            LaunchHelper.LaunchApp("org.tizen.RVUCApp", launchPayload);
        }
        
        /// <summary>
        /// Reads MBR activity info for a source under a timeout. Returns null on timeout, and also
        /// when the call throws, which is logged only at debug level.
        /// </summary>
        public static ActivityInfoUnit GetMbrActivityInfoBySourceForStb(SourceType source)
        {
            ActivityInfoUnit infoUnit = null;
            bool isAliveMbrJob;
            try
            {
                // The lambda assigns infoUnit from inside the timed call. A false result means it
                // did not finish in time, so any value it wrote is discarded.
                isAliveMbrJob = FSTimeoutCall.Run<object>(o =>
                {
                    Mbr.GetActivityInfoBySource(((int)source), out infoUnit);
                }, null, 0x1388);
                if (!isAliveMbrJob)
                {
                    FSLogger.Error(string.Format("Timeout MBR GetActivityInfoBySourceForStb => source: {0}", source));
                    infoUnit = null;
                }
            }
            catch (Exception)
            {
                FSLogger.Debug("FAILED to get MBR Activity Info => source :" + source);
            }
            return infoUnit;
        }

        /// <summary>
        /// Sends one key to the device of the source's MBR activity, choosing the first or second
        /// device type by activity mode.
        /// </summary>
        private static void SendFunctionKey(SourceType source, MbrKeyIndex keyIndex)
        {
            var infoUnit = GetMbrActivityInfoBySourceForStb(source);
            if (infoUnit == null)
            {
                FSLogger.Error("[STB send function key] FAILED to get MbrActivityInfo.");
                return;
            }

            var isAliveMbrJob = FSTimeoutCall.Run<object>(o =>
            {
                MbrDeviceType deviceType;
                // activityMode FIRST selects firstDeviceType; any other mode selects
                // secondDeviceType.
                if (infoUnit.activityMode == MbrActivityMode.FIRST)
                {
                    deviceType = infoUnit.firstDeviceType;
                }
                else
                {
                    deviceType = infoUnit.secondDeviceType;
                }
                FSLogger.Error(string.Format (@" 5550100000 keyIndex {0}  deviceType {1}", keyIndex, deviceType));
                Mbr.SendKeyIndex(keyIndex, deviceType, false);
            }, null, 0x1388);
            if (!isAliveMbrJob)
            {
                FSLogger.Error("Timeout MBR SendKeyIndex");
            }
            else
            {
                FSLogger.Error(string.Format("[STB send function key] Success ( {0} , {1} )", source, keyIndex));
            }
        }

        /// <summary>
        /// Public entry for SendFunctionKey; it only adds a log line before the call.
        /// </summary>
        public static void my_SendSTBFunctionKey(SourceType source, MbrKeyIndex keyIndex)
        {
            FSLogger.Error(@"  5550100000 Just before call"); 
            LaunchHelper.SendFunctionKey(source, keyIndex);
        }
        /// <summary>
        /// Maps an action name to an MBR key and sends it to the device behind sInfo. hdmiPort,
        /// mbrIndex and isChannelKey are only logged or used for the logged source ID and type; the
        /// key goes to sInfo.SourceType's device.
        /// </summary>
        public static void LaunchMbrRequest(ParamSource source, int hdmiPort, int mbrIndex, bool isChannelKey, string action, SourceInfo sInfo)
        {
            FSLogger.Error(string.Format(@"5550100000  source {0} hdmiPort {1}  mbrIndex {2}  isChannelKey {3}  action {4} ",
                source, hdmiPort, mbrIndex, isChannelKey, action));

            string targetSourceID = LiveTVUtil.GetSourceIDForSourceManager(source, hdmiPort, mbrIndex);
            FSLogger.Error(@" 5550100000 targetSourceID " + targetSourceID + ")");

            SourceType sourceType = LiveTVUtil.GetSourceType(source, hdmiPort);
            FSLogger.Error(string.Format(@"5550100000 sourceType {0}",sourceType));

            FSLogger.Error(@" 5550100000 targetSourceID " + targetSourceID);
            // Action is upper-cased before the lookup, so it matches only MbrFunctionKeyList
            // values written in upper case.
            action=action.ToUpperInvariant();
            FSLogger.Error(@" 5550100000 action " + action);


            if(LiveTVFunctions.MbrFunctionKeyList.ContainsValue(action))
            {
               // Reverse lookup: the first entry whose value equals the action supplies the key.
               // ContainsValue above ensures a match exists.
               MbrKeyIndex mbrKeyIndex = LiveTVFunctions.MbrFunctionKeyList.FirstOrDefault(x => x.Value == action).Key;
                FSLogger.Error(string.Format("  5550100000 mbrKeyIndex --- {0}",mbrKeyIndex));
                var infoUnit = GetMbrActivityInfoBySourceForStb(sInfo.SourceType);
                if (infoUnit == null)
                {
                    FSLogger.Error("5550100000  [STB send function key] FAILED to get MbrActivityInfo.");
                    return;
                }

                var isAliveMbrJob = FSTimeoutCall.Run<object>(o =>
                {
                    MbrDeviceType deviceType;                 
                    // Unlike SendFunctionKey, the activity mode is not checked here, and
                    // firstDeviceType is always used.
                    deviceType = infoUnit.firstDeviceType;
                    FSLogger.Error(string.Format(@"5550100000 mbrKeyIndex {0} deviceType {1}", mbrKeyIndex, deviceType));
                    Mbr.SendKeyIndex(mbrKeyIndex, deviceType, false);
                }, null, 0x1388);
                if (!isAliveMbrJob)
                {
                    FSLogger.Error("5550100000  Timeout MBR SendKeyIndex");
                }
                else
                {
                    FSLogger.Error(" 5550100000 LAST ERROR");
                }

            }
            else
            {
                FSLogger.Error(" 5550100000 " + action + " is invalid not Mbr function name");
            }

        }
    }
}
