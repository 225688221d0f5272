/*
 * Translates a requested input (a ParamSource plus an HDMI port and an MBR index) into the IDs,
 * display names and source types used by the TV service and SourceManager, and queries the set's
 * live state. IsCurrentSource builds on IsTVSource, which reads a reference count and then the
 * current source through the TV service. The current-service channel type is checked only after
 * IsTVSource succeeds. GetVoiceName reuses GetLauncherText for external inputs, and that lookup is
 * keyed by the ID from GetSourceIDForSourceManager. The JSON and channel-number helpers catch
 * failures, log them and return defaults instead of throwing.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.Broadcast.TVService.API.Interface;
using System.Globalization;

namespace Tizen.Tv.App.CoBA.Components.MobileBFF
{
    public static class LiveTVUtil
    {
        /// <summary>
        /// Builds the ID by concatenation. For example, HDMI with hdmiPort 2 and the default
        /// mbrIndex -1 yields "HDMI2", while mbrIndex 1 yields "HDMI2/1". AV and COMP always append
        /// the index, so the default gives "AV1/-1" or "COMP1/-1". A ParamSource without a case
        /// gives null.
        /// </summary>
        public static string GetSourceIDForSourceManager(ParamSource source, int hdmiPort = 0, int mbrIndex = -1)
        {
            switch (source)
            {
                case ParamSource.RF:
                    return "RF";
                case ParamSource.TVPlus:
                    return "TVPLUS";
                case ParamSource.AV:
                    return "AV1/" + mbrIndex;
                case ParamSource.COMP:
                    return "COMP1/" + mbrIndex;
                case ParamSource.HDMI:
                    if (mbrIndex == -1)  // HDMI w/o STB
                        return "HDMI" + hdmiPort;
                    return "HDMI" + hdmiPort + "/" + mbrIndex;
                case ParamSource.RVU:
                    return "RVU";
                default:
                    return null;
            }
        }

        /* for TV / TV Plus */
        public static bool IsTVSource()
        {
            // This is a placeholder until GetCurrentSourceInfo fills it, and every failure path
            // returns before it is read.
            Source nCurSrc = (Source)(-1);
            int nRefCount = 0;
            // Each TV service API object is created and disposed inside its own using block,
            // wrapped in a CheckDeadlock object labelled with the call name. A result other than 1
            // is logged and turns into false rather than an exception.
            using (var analytics = new CheckDeadlock("TVS: CreateReferenceCount", "IsTVSource"))
            using (IReferenceCount api = TVServiceAPI.Instance().CreateReferenceCount(Profile.PROFILE_CURRENT, 0))
            {
                int result = api.GetReferenceCount(ref nRefCount);
                if (result != 1) // EINA_TRUE
                {
                    FSLogger.Error(string.Format("Cannot get current source type from CreateReferenceCount!!! result : {0}", result));
                    return false;
                }
            }

            using (var analytics = new CheckDeadlock("TVS: GetCurrentSourceInfo", "IsTVSource"))
            using (ISourceControl api = TVServiceAPI.Instance().CreateSourceControl(Profile.PROFILE_CURRENT, 0))
            {

                int result = api.GetCurrentSourceInfo(ref nCurSrc);
                if (result != 1) // EINA_TRUE
                {
                    FSLogger.Error(string.Format("Cannot get current source type from GetCurrentSourceInfo!!! result : {0}", result));
                    return false;
                }
            }

            FSLogger.Debug(string.Format("Current Source : {0}, Refernce Count : {1}", nCurSrc, nRefCount));

            // Both conditions are required: SOURCE_VIDEO with a reference count of 0 still returns
            // false.
            if (nCurSrc == Source.SOURCE_VIDEO && nRefCount > 0)
            {
                return true;
            }

            return false;
        }

        // RF or TVPlus
        public static bool IsCurrentSource(ParamSource targetSource, int hdmiPort, int mbrIndex)
        {
            // Only RF and TVPlus can return true, and every other source ends at the final false.
            // The CheckTime scope spans the whole check.
            using (var t = new CheckTime(nameof(IsCurrentSource)))
            {
                string id = GetSourceIDForSourceManager(targetSource, hdmiPort, mbrIndex);
                if (targetSource == ParamSource.RF || targetSource == ParamSource.TVPlus)
                {
                    if (IsTVSource()) // For current Service has priority than Source.
                    {
                        try
                        {
                            var currentService = Singleton<TVServiceManager>.GetInstance().GetCurrentServiceData(Profile.PROFILE_CURRENT);
                            // A channel counts as RF unless its type is SERVICE_DVB_A or
                            // SERVICE_DVB_PLUS, so a null current service also counts as RF. For
                            // example, a SERVICE_DVB_PLUS channel gives isRFSource false: target
                            // TVPlus returns true, while target RF falls through to false.
                            bool isRFSource = !(currentService != null && currentService.GetChannelType() == ChannelType.SERVICE_DVB_A)
                                              & !(currentService != null && currentService.GetChannelType() == ChannelType.SERVICE_DVB_PLUS);
                            FSLogger.Info(string.Format("targetSource {0} / isRFSource {1}", targetSource, isRFSource));

                            if (isRFSource && targetSource == ParamSource.RF
                                || !isRFSource && targetSource == ParamSource.TVPlus)
                            {
                                return true;
                            }
                        }
                        catch (Exception e)
                        {
                            // The exception is only logged, so the method still returns false.
                            FSLogger.Error("Can't Check RF / TVPlus channel by TVService " + e.Message);
                        }
                    }
                }
                else // HDMI / Digital
                {
                }
                return false;
            }
        }

        public static bool IsPVRSupported()
        {
            int pvrFunctionEnable = 0;
            // A nonzero TV_INT_PVR_EXIST value means PVR is present, and zero means it is not.
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.TV_INT_PVR_EXIST, out pvrFunctionEnable);
            return pvrFunctionEnable != 0;
        }

        public static bool IsUSBDeviceConnected()
        {
            bool usbConnected = false;

            List<string> sourceList = null;
            SourceManager.GetInstance().GetCurrentList(out sourceList);
            FSLogger.Debug(string.Format("[Cur Source Count] {0}", sourceList.Count));
            // Stops at the first source ID starting with "USB", and an empty list gives false.
            foreach (string s in sourceList)
            {
                if (s.StartsWith("USB"))
                {
                    usbConnected = true;
                    break;
                }
            }

            return usbConnected;
        }

        public static string GetLauncherText(ParamSource source, int hdmiPort, int mbrIndex)
        {
            switch (source)
            {
                case ParamSource.RF:
                    return ResourceLiveTV.Text(ResourceLiveTV.TextType.TV_SID_EDEN_LIVE_TV);
                case ParamSource.TVPlus:
                    return ResourceLiveTV.Text(ResourceLiveTV.TextType.TV_SID_QUAVILOR_TV_PLUS);
                case ParamSource.HDMI:
                case ParamSource.AV:
                case ParamSource.COMP:
                    SourceInfo sourceInfo;
                    // The name falls back in order: the user-edited name, the detected name, the
                    // MbrManager activity name for the source type and mbrIndex, then "Unknown
                    // STB". If no SourceInfo is found, the result goes straight to "Unknown STB".
                    SourceManager.GetInstance().GetSourceInfo(GetSourceIDForSourceManager(source, hdmiPort, mbrIndex), out sourceInfo);
                    var name = sourceInfo?.EditName ?? sourceInfo?.DetectedName ?? (sourceInfo != null ?
                        Singleton<MbrManager>.GetInstance().GetActivityName(sourceInfo.SourceType, mbrIndex) : null) ?? "Unknown STB";
                    FSLogger.Error($"[STB Name] {source} {hdmiPort} / {mbrIndex} => '{name}'");
                    return name;
                case ParamSource.RVU:
                    return "DirecTV";
                default:
                    // Unhandled sources get an empty string here, whereas GetVoiceName returns
                    // null for them.
                    return "";
            }
        }

        public static string GetVoiceName(ParamSource source, int hdmiPort, int mbrIndex)
        {
            switch (source)
            {
                case ParamSource.RF:
                    return "TV_SID_CATEGORY_LIVE_TV";
                case ParamSource.TVPlus:
                    return "TV_SID_QUAVILOR_TV_PLUS";
                case ParamSource.HDMI:
                case ParamSource.RVU:
                case ParamSource.AV:
                case ParamSource.COMP:
                    // RVU therefore gets its fixed launcher name, and HDMI, AV and COMP go through
                    // the SourceManager name lookup.
                    return GetLauncherText(source, hdmiPort, mbrIndex);
                default:
                    return null;
            }
        }

        public static string GetChannelNameByTVService(string serviceID)
        {
            using (var serviceData = Singleton<TVServiceManager>.GetInstance().GetServiceData(serviceID))
            {
                if (serviceData != null)
                {
                    // The stored name is cast to string and has NUL characters trimmed from both
                    // ends. An unknown serviceID gives null, and the service data is disposed when
                    // the using block ends.
                    return ((string)serviceData.Get(ServiceDataTag.SVC_DATA_SERVICE_NAME)).Trim('\0');
                }
                return null;
            }
        }

        public static string GetChannelNameBySLive(SourceType source, int major, int minor)
        {
            return "";
        }

        /// <summary>
        /// Returns default(ClassType), which is null for reference types, when the input is null or
        /// Json.NET throws a JsonException. In that case the full input is logged. Other exception
        /// types are not caught here.
        /// </summary>
        public static ClassType DeserializeJson<ClassType>(string json)
        {
            if (json != null)
            {
                try
                {
                    return JsonConvert.DeserializeObject<ClassType>(json);
                }
                catch (JsonException e)
                {
                    FSLogger.Error(e.Message ?? "");
                    FSLogger.Error("Failed to deserialize '" + json + "'");
                }
            }

            return default(ClassType);
        }

        public static string GetJsonValue(string json, string key)
        {
            if (json != null)
            {
                try
                {
                    // The JSON is read as a flat string-to-string map. A missing key, a JSON null
                    // literal and a JsonException all yield null, so the caller cannot tell these
                    // cases apart.
                    Dictionary<string, string> jsonDic = JsonConvert.DeserializeObject<Dictionary<string, string>>(json);
                    if (jsonDic?.ContainsKey(key) == true)
                    {
                        return jsonDic[key];
                    }
                    else
                    {
                        return null;
                    }
                }
                catch (JsonException e)
                {
                    FSLogger.Debug("Json could not be deserialized: " + json);
                    FSLogger.Debug(e.Message);
                }
            }

            return null;
        }

        public static SourceType GetSourceType(ParamSource source, int hdmiPort = 0)
        {
            switch (source)
            {
                case ParamSource.RF:
                    return SourceType.TV;
                case ParamSource.AV:
                    return SourceType.AV1;
                case ParamSource.COMP:
                    return SourceType.COMPONENT1;
                case ParamSource.HDMI:
                    // HDMI maps through SourceTypeConverter using hdmiPort. TVPlus has no case and
                    // so becomes SourceType.INVALID.
                    return SourceTypeConverter.GetHdmiSourceType(hdmiPort);
                case ParamSource.RVU:
                    return SourceType.RVU;
                default:
                    return SourceType.INVALID;
            }
        }

        /// <summary>
        /// Splits at the first hyphen, otherwise at the first dot: "7-2" and "7.2" both give major
        /// 7 and minor 2, and "11" gives 11 and 0. A separator at index 0 does not count, so such
        /// input goes to the whole-number parse. Any failure, including a null chNumber, logs the
        /// exception and yields 0 and 0.
        /// </summary>
        public static void DecodeChToMajorMinor(string chNumber, out int major, out int minor)
        {
            try
            {
                var hyphenIdx = chNumber.IndexOf("-", StringComparison.InvariantCulture);
                var dotIdx = chNumber.IndexOf(".", StringComparison.InvariantCulture);
                if (hyphenIdx > 0)
                {
                    major = int.Parse(chNumber.Substring(0, hyphenIdx), NumberStyles.Any, CultureInfo.InvariantCulture);
                    minor = int.Parse(chNumber.Substring(hyphenIdx + 1), NumberStyles.Any, CultureInfo.InvariantCulture);
                }
                else if (dotIdx > 0)
                {
                    major = int.Parse(chNumber.Substring(0, dotIdx), NumberStyles.Any, CultureInfo.InvariantCulture);
                    minor = int.Parse(chNumber.Substring(dotIdx + 1), NumberStyles.Any, CultureInfo.InvariantCulture);
                }
                else
                {
                    major = int.Parse(chNumber, CultureInfo.InvariantCulture);
                    minor = 0;
                }
            }
            catch (Exception ex)
            {
                FSLogger.Error(ex);
                major = 0;
                minor = 0;
            }
            FSLogger.Debug($"chNumber[{chNumber}] --> major[{major}], minor[{minor}]");
        }

        /// <summary>
        /// For RF or TVPlus, compares the current mode with the mode the service reports for that
        /// source type. It calls SetTvMode only when the two differ and returns that call's result.
        /// It returns false for other sources, when a mode cannot be read, or when no change is
        /// needed.
        /// </summary>
        public static bool CheckAndChangeTvModeForLiveTV(ParamSource source)
        {
            /* Only RF and TVPlus are supported */
            if (source != ParamSource.RF && source != ParamSource.TVPlus) return false;

            TvMode tvModeCurr;
            if (!Singleton<TVServiceManager>.GetInstance().GetCurrentTvMode(out tvModeCurr))
            {
                FSLogger.Error("Failed to get current tvmode");
                return false;
            }

            TVSourceType tvSourceType = source == ParamSource.TVPlus ? TVSourceType.TVPLUS : source == ParamSource.RF ? TVSourceType.TV : TVSourceType.HDMI;
            TvMode tvModeNext;
            if (Singleton<TVServiceManager>.GetInstance().GetTvModeForSourceChange(tvSourceType, out tvModeNext) && tvModeCurr != tvModeNext)
            {
                FSLogger.Info($"TvMode for {source}: {tvModeNext.antennaMode}/{tvModeNext.serviceMode}");
                return Singleton<TVServiceManager>.GetInstance().SetTvMode(tvModeNext);
            }

            return false;
        }
    }
}
