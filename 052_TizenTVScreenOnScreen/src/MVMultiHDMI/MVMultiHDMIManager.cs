/*
 * Tracks which apps are on top of the multiview screens, as read from a vconf key holding JSON,
 * and derives two things from that list: the PBP status and which sub viewer instances are in use.
 * Callers ask it which viewer app ID to launch for a source and whether another HDMI source still
 * fits. They also switch PBP / multi-HDMI mode through the TV service, which then receives a
 * screen order string. The constructor builds one SubInstanceInfo per sub type, reads the key once
 * and registers for changes. Each change replaces topAppInfoList and reruns UpdatePBPStatus and
 * then UpdateSubInstanceMap. Only the Source overload of GetTVViewerAppID takes a lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Broadcast.TVService.API.Interface;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.ScreenOnScreen.Common;
using Tizen.TV.ScreenOnScreen.MVLaunchData;
using static Tizen.TV.ScreenOnScreen.MVMultiHDMI.MVMultiHDMIConstants;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System;

namespace Tizen.TV.ScreenOnScreen.MVMultiHDMI
{
    public class MVMultiHDMIManager : Singleton<MVMultiHDMIManager>
    {
        #region Only for debug window
        public delegate void OnChangedPBPModeEvent(bool isOn);
        /// <summary>
        /// Both events start with an empty handler, so they can be raised without a null check even
        /// when nobody has subscribed.
        /// </summary>
        public event OnChangedPBPModeEvent OnChangedPBPMode = delegate (bool b) { };
        public event OnChangedPBPStatusEvent OnChangedPBPStatus = delegate (MVMultiHDMIConstants.PBPStatus b) { };
        /// <summary>
        /// Set only by SetMultiHDMIMode, and only after the TV service call succeeds.
        /// </summary>
        public bool IsPBPModeOn { get; private set; } = false;
        public delegate void OnChangedPBPStatusEvent(PBPStatus status);
        /// <summary>
        /// A cached value; UpdatePBPStatus recomputes it from topAppInfoList, and GetPBPStatus just
        /// returns it.
        /// </summary>
        private PBPStatus currentPBPStatus = PBPStatus.None;
        #endregion

        /// <summary>
        /// Replaced as a whole on every vconf read rather than edited, and set to an empty list
        /// when parsing fails.
        /// </summary>
        List<TopAppInfo> topAppInfoList = new List<TopAppInfo>();
        /// <summary>
        /// Keys run from Sub1 up to the configured total; the map stays empty when TV-HDMI
        /// separation is off. Entries are never removed, only cleared and refilled.
        /// </summary>
        Dictionary<SubType, SubInstanceInfo> subInstanceMap = new Dictionary<SubType, SubInstanceInfo>();
        /// <summary>
        /// An order string saved ahead of a mode change; SetMultiHDMIMode uses it once when turning
        /// the mode on and then empties it.
        /// </summary>
        string multiHDMISourceOrder = string.Empty;

        #region Constructor Destructor
        /// <summary>
        /// The map must exist before SubscribeTopAppList runs, because UpdateSubInstanceMap looks
        /// up entries in it during the first read.
        /// </summary>
        public MVMultiHDMIManager()
        {
            CreateSubInstanceMap();
            SubscribeTopAppList();
        }
        #endregion

        #region API for WithProcess
        public List<TopAppInfo> GetTopAppInfoList()
        {
            // Returns the field's current list object; after a vconf change the field points to a
            // new list, so a held reference keeps the old contents.
            return topAppInfoList;
        }

        public string GetTVViewerAppID(int sourceTypeNum, MVInfo.MVScreenPosition pos = MVInfo.MVScreenPosition.Invalid)
        {
            // Enum.TryParse accepts any integer string, so an undefined number still parses and
            // then ends in the unsupported-source branch that returns an empty string.
            if (!Enum.TryParse(sourceTypeNum.ToString(), out Source src))
            {
                FSLogger.ErrorC("%d1 can't parse the Source Enum. Return empty string.", sourceTypeNum);
                return string.Empty;
            }

            return GetTVViewerAppID(src, pos);
        }

        /// <summary>
        /// Checks run in a fixed order: Undefined gives empty, TV and any source on a model without
        /// separation give the main viewer, supported HDMI sources get a sub instance, and
        /// everything else gives empty.
        /// </summary>
        public string GetTVViewerAppID(Source sourceType, MVInfo.MVScreenPosition pos = MVInfo.MVScreenPosition.Invalid)
        {
            lock (_autolock)
            {
                if (sourceType == Source.Undefined)
                {
                    FSLogger.ErrorC("SourceType is Undefined. Cannot be determined. Return empty string.");
                    return string.Empty;
                }

                if (sourceType == Source.Tv)
                {
                    return MVLaunchConfig.TV_VIEWER_APPID;
                }

                if (!SOSConfig.IsTvHdmiSeparationSupport)
                {
                    FSLogger.ErrorC("This model does not support TV-HDMI seperation. Only %s1 can launch.", MVLaunchConfig.TV_VIEWER_APPID);
                    return MVLaunchConfig.TV_VIEWER_APPID;
                }

                if (MultiHDMISupportSourceList.Contains(sourceType))
                {
                    // May still return empty when no sub instance can be found or reused.
                    return GetNotUsedSubInstanceID(sourceType, pos);
                }

                FSLogger.ErrorC("This source does not support MultiHDMI on Multiview. SourceType:[%s1].", sourceType.ToString());
                return string.Empty;
            }
        }

        public static bool IsDeviceMultiHDMISupport()
        {
            // Needs both separation support and more than one simultaneous HDMI; a limit of
            // exactly 1 gives false.
            var result = SOSConfig.IsTvHdmiSeparationSupport && SOSConfig.NumOfSimultaneousSupportedHDMI > 1;

            FSLogger.ErrorC("IsDeviceMultiHDMISupport : %s1", result? "TRUE": "FALSE");
            return result;
        }
        public static int GetNumOfSimultaneousSupportedHDMI()
        {
            FSLogger.ErrorC("GetNumOfSimultaneousSupportedHDMI : %d1", SOSConfig.NumOfSimultaneousSupportedHDMI);
            return SOSConfig.NumOfSimultaneousSupportedHDMI;
        }

        /// <summary>
        /// Counts top apps that are sub viewers. With a limit of 2 and two sub viewers on top, 2
        /// &gt;= 2 gives false.
        /// </summary>
        public bool IsHDMISourceCanBeAdded()
        {
            if (!SOSConfig.IsTvHdmiSeparationSupport || SOSConfig.NumOfSimultaneousSupportedHDMI == 0)
            {
                return false;
            }

            int currentSourceNum = 0;
            foreach (var topInfo in topAppInfoList)
            {
                if (TvViewerSubAppList.Contains(topInfo.AppId))
                {
                    currentSourceNum++;
                }
            }

            FSLogger.ErrorC("Number of hdmi currently playing : [%d1]", currentSourceNum);
            if (currentSourceNum >= SOSConfig.NumOfSimultaneousSupportedHDMI)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The screen at pos is left out of the count because the new source would replace it. With
        /// a limit of 2 and sub viewers at pos and one other screen, the count is 1, so the result
        /// is true.
        /// </summary>
        public bool IsHDMISourceCanBeAdded(MVInfo.MVScreenPosition pos)
        {
            if (!SOSConfig.IsTvHdmiSeparationSupport || SOSConfig.NumOfSimultaneousSupportedHDMI == 0)
            {
                return false;
            }

            int currentSourceNum = 0;
            foreach (var topInfo in topAppInfoList)
            {
                if (TvViewerSubAppList.Contains(topInfo.AppId) && topInfo.ScreenPosition != pos)
                {
                    currentSourceNum++;
                }
            }

            FSLogger.ErrorC("Number of hdmi currently playing : [%d1]", currentSourceNum);
            if (currentSourceNum >= SOSConfig.NumOfSimultaneousSupportedHDMI)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Starts from every multi-HDMI source and removes those already held by a sub viewer on
        /// top, using the source recorded in subInstanceMap for that viewer.
        /// </summary>
        public List<Source> GetHDMISourceListCanBeAdded()
        {
            // A copy, so the Remove calls below leave the constant list untouched.
            var sourceList = GetMultiHDMISupportSourceList();
            if (!SOSConfig.IsTvHdmiSeparationSupport || SOSConfig.NumOfSimultaneousSupportedHDMI == 0)
            {
                return new List<Source>();
            }

            foreach (var topInfo in topAppInfoList)
            {
                if (!TvViewerSubAppList.Contains(topInfo.AppId))
                    continue;

                var subType = GetSubTypeByAppID(topInfo.AppId);
                if (subInstanceMap.TryGetValue(subType, out SubInstanceInfo info))
                {
                    sourceList.Remove(info.SourceType);
                }
            }

            return sourceList;
        }

        /// <summary>
        /// Returns true only on a multi-HDMI model with a PBP layout, with the mode off, exactly
        /// one sub viewer playing, and a non-sub-viewer app on the target screen.
        /// </summary>
        public bool CheckIfMultiHDMIModeShouldBeOn(MVInfo.MVScreenPosition sourcePositionToAdd, string sourceType)
        {
            if (!IsDeviceMultiHDMISupport())
            {
                FSLogger.Error("This model does not support MultiHDMI.");
                return false;
            }

            if (SOSConfig.NumOfSimultaneousSupportedHDMI <= 1)
            {
                FSLogger.Error("This model supports only one HDMI source at the same time.");
                return false;
            }

            if (MVMultiHDMIConstants.PBPLayoutSupportType == MVMultiHDMIConstants.PBPLayoutSupport.None)
            {
                FSLogger.Error("This model does not supports PBP Layout.");
                return false;
            }

            if (IsPBPModeOn)
            {
                FSLogger.Error("MultiHDMI mode is already ON");
                return false;
            }

            int currentHDMISourceNum = GetCurrentPlayingHDMISourceCount();
            if (currentHDMISourceNum != 1)
            {
                FSLogger.Error("There is no HDMI source currently playing.");
                return false;
            }
            else
            {
                // A null result means no app holds that screen, and the method then returns false.
                var currentHDMIInfo = topAppInfoList.Find((topInfo) => topInfo.ScreenPosition == sourcePositionToAdd);
                if (currentHDMIInfo != null && !TvViewerSubAppList.Contains(currentHDMIInfo.AppId))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// All four checks must pass: PBP device, PBP source, exactly one PBP source on screen now,
        /// and a target screen that does not already show a PBP source.
        /// </summary>
        public bool CheckIfPBPModeShouldBeOn(MVInfo.MVScreenPosition sourcePositionToAdd, string sourceType)
        {
            if (!IsDevicePBPSupport())
            {
                FSLogger.Error("This model does not support PBP mode.");
                return false;
            }

            if (!IsPBPSource(sourceType))
            {
                FSLogger.Error($"{sourceType} is not PBP source.");
                return false;
            }

            if (GetPBPStatus() != PBPStatus.OnePBP)
            {
                FSLogger.Error($"It's not OnePBP now.");
                return false;
            }

            if (IsPBPSourceScreenToAdd(sourcePositionToAdd))
            {
                FSLogger.Error($"{sourcePositionToAdd} is PBP source already.");
                return false;
            }

            return true;
        }

        /// <summary>
        /// On a PBP device the answer depends only on the current status; otherwise, multi-HDMI
        /// support with some PBP layout is enough.
        /// </summary>
        public bool IsPossibleToSetPBPModeOn()
        {
            if (IsDevicePBPSupport())
            {
                return GetPBPStatus() == PBPStatus.OnePBP || GetPBPStatus() == PBPStatus.None; // can enter PBP Mode only from singleView or OnePBP
            }

            if (IsDeviceMultiHDMISupport() && MVMultiHDMIConstants.PBPLayoutSupportType != MVMultiHDMIConstants.PBPLayoutSupport.None)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The possibility check applies only when turning the mode on; turning it off goes
        /// straight to SetMultiHDMIMode.
        /// </summary>
        public bool SetPBPMode(bool isOn)
        {
            FSLogger.Error($"SetPBPMode isOn:[{isOn}]");
            if (IsPBPModeOn == isOn)
            {
                FSLogger.Error("Same as the current mode.");
                return false;
            }

            if (isOn && !IsPossibleToSetPBPModeOn())
            {
                FSLogger.Error("Fail to set PBP mode ON");
                return false;
            }

            return SetMultiHDMIMode(isOn);
        }

        /// <summary>
        /// Same as SetPBPMode without the IsPossibleToSetPBPModeOn check; a request for the current
        /// mode still returns false.
        /// </summary>
        public bool ForceToSetPBPMode(bool isOn)
        {
            FSLogger.Error($"ForceToSetPBPMode isOn:[{isOn}]");
            if (IsPBPModeOn == isOn)
            {
                FSLogger.Error("Same as the current mode.");
                return false;
            }

            return SetMultiHDMIMode(isOn);
        }

        /// <summary>
        /// Builds a "key:value;" entry per item, skipping the main viewer, then pads with "none;"
        /// up to four slots. For example, {A:HDMI1, B:HDMI2} gives "A:HDMI1;B:HDMI2;none;none;".
        /// With more than four entries, count goes negative and no padding is added.
        /// </summary>
        public void SetMultiHDMISourceInfoBeforeChangePBPMode(Dictionary<string, string> sourceInfoList)
        {
            multiHDMISourceOrder = string.Empty;
            int count = 4;
            foreach (var sourceInfo in sourceInfoList.OrEmptyIfNull())
            {
                if (sourceInfo.Key.Equals(MVLaunchConfig.TV_VIEWER_APPID))
                {
                    continue;
                }

                FSLogger.InfoC("sourceInfo %s1:%s2", sourceInfo.Key, sourceInfo.Value);
                multiHDMISourceOrder += (sourceInfo.Key + ":" + sourceInfo.Value + ";");
                count--;
            }

            for (int i = count; i > 0; i--)
            {
                multiHDMISourceOrder += "none;";
            }
            FSLogger.InfoC("SetMultiHDMISourceInfoBeforeChangePBPMode Order:%s1", multiHDMISourceOrder);
        }

        public PBPStatus GetPBPStatus()
        {
            FSLogger.Error($"GetPBPStatus : {currentPBPStatus}");
            return currentPBPStatus;
        }

        /// <summary>
        /// Resets the status to None and walks the top apps, skipping those whose source is null or
        /// neither in PBPSourceMap nor DP/USB-C. The first remaining non-PBP source sets NonPBP and
        /// stops the walk; otherwise one PBP source gives OnePBP and two or more give MultiPBP. For
        /// example, [PBP, PBP] gives MultiPBP, while [PBP, non-PBP] gives NonPBP.
        /// </summary>
        public PBPStatus UpdatePBPStatus()
        {
            bool isAlreadyPBP = false;
            PBPStatus befStatus = currentPBPStatus;

            currentPBPStatus = PBPStatus.None;
            foreach (var topInfo in topAppInfoList)
            {
                string sourceType = topInfo.SourceType;

                if (sourceType == null || (!PBPSourceMap.ContainsKey(sourceType) && !IsDPSourceOrUSBCTypeSource(sourceType)))
                {
                    continue;
                }

                // On a device without PBP support, IsPBPSource is always false, so any mapped
                // source here yields NonPBP.
                if (!IsPBPSource(sourceType))
                {
                    currentPBPStatus = PBPStatus.NonPBP;
                    break;
                }

                if (isAlreadyPBP)
                {
                    currentPBPStatus = PBPStatus.MultiPBP;
                }
                else
                {
                    currentPBPStatus = PBPStatus.OnePBP;
                    isAlreadyPBP = true;
                }
            }

            FSLogger.Error($"UpdatePBPStatus : {currentPBPStatus}");

            // The event fires only when the status actually changed, not on every recompute.
            if (!(befStatus == currentPBPStatus))
            {
                OnChangedPBPStatus(currentPBPStatus);
            }

            return currentPBPStatus;
        }

        /// <summary>
        /// DisplayPort and USB-C sources count as PBP even though they are not in PBPSourceMap;
        /// mapped sources must have a port inside the PBP range.
        /// </summary>
        public bool IsPBPSource(string sourceType)
        {
            if (string.IsNullOrEmpty(sourceType) || !IsDevicePBPSupport())
            {
                return false;
            }

            if (!MVMultiHDMIConstants.PBPSourceMap.ContainsKey(sourceType))
            {
                if (IsDPSourceOrUSBCTypeSource(sourceType))
                {
                    return true;
                }

                return false;
            }

            int port = MVMultiHDMIConstants.PBPSourceMap[sourceType];
            // The range is inclusive at both ends: with a start of 3 and two ports, only ports 3
            // and 4 pass.
            return !(port < MVMultiHDMIConstants.PBPStartPort || port > MVMultiHDMIConstants.PBPStartPort + MVMultiHDMIConstants.PBPNumOfPort - 1);
        }

        public static bool IsDevicePBPSupport()
        {
            // Both the start port and the port count must be non-zero.
            bool isSupport = MVMultiHDMIConstants.PBPStartPort != 0 && MVMultiHDMIConstants.PBPNumOfPort != 0;
            FSLogger.Error($"IsDevicePBPSupport isSupport : {isSupport}");

            return isSupport;
        }

        /// <summary>
        /// Compares enum names without regard to case; source must not be null, since
        /// ToUpperInvariant is called on it.
        /// </summary>
        public bool IsMultiHDMISupportSource(string source)
        {
            return MVMultiHDMIConstants.MultiHDMISupportSourceList.Select((type) => type.ToString().ToUpperInvariant()).Contains(source.ToUpperInvariant());
        }

        public bool IsMultiHDMISupportSource(Source source)
        {
            return MVMultiHDMIConstants.MultiHDMISupportSourceList.Contains(source);
        }

        /// <summary>
        /// Matches DisplayPort or USB-C by name without regard to case; a null source throws, so
        /// callers such as UpdatePBPStatus check for null first.
        /// </summary>
        public bool IsDPSourceOrUSBCTypeSource(string source)
        {
            return source.ToUpperInvariant().Equals(Source.DisplayPort.ToString().ToUpperInvariant()) || source.ToUpperInvariant().Equals(Source.USBType.ToString().ToUpperInvariant());
        }
        #endregion // API for WithProcess

        #region Inner private API
        /// <summary>
        /// Sets the hardware mode first. Only when turning on does it send the screen order, and a
        /// failed order is only logged, so the mode is still marked on and true is returned.
        /// </summary>
        bool SetMultiHDMIMode(bool isOn)
        {
            if (MVMultiHDMIConstants.PBPLayoutSupportType == MVMultiHDMIConstants.PBPLayoutSupport.None)
            {
                FSLogger.ErrorC("This model does not support PBP Layout. Don't need to set PBP Mode");
                return false;
            }

            var ret = 0;
            using (var util = TVServiceAPI.Instance().CreateUtil())
            {
                ret = util.SetMultiHDMIMode(isOn);
            }

            if (ret != Result.Success)
            {
                FSLogger.ErrorC("Fail to set MultiHDMIMode result:[%d1]", ret);
                return false;
            }

            if (isOn)
            {
                ret = 0;
                using (var sourceControl = TVServiceAPI.Instance().CreateSourceControl(Profile.Main))
                {
                    // A saved order from SetMultiHDMISourceInfoBeforeChangePBPMode wins over one
                    // built from the map, and it is cleared so it is used only once.
                    string order = string.IsNullOrEmpty(multiHDMISourceOrder) ? GetSubAppSourcesOrder() : multiHDMISourceOrder;
                    multiHDMISourceOrder = string.Empty;
                    FSLogger.InfoC("Order:%s1", order);
                    ret = sourceControl.SetMultiScreenOrder(order);
                }

                if (ret != Result.Success)
                {
                    FSLogger.ErrorC("Fail to set MultiScreenOrder result:[%d1]", ret);
                }
            }

            IsPBPModeOn = isOn;

            //only for debug window
            OnChangedPBPMode(IsPBPModeOn);
            return true;
        }

        private bool IsPBPSourceScreenToAdd(MVInfo.MVScreenPosition sourcePositionToAdd)
        {
            // When no app holds that screen, Find returns null, the ?. yields null, and
            // IsPBPSource returns false.
            return IsPBPSource(topAppInfoList.Find((info) => info.ScreenPosition == sourcePositionToAdd)?.SourceType);
        }

        List<Source> GetMultiHDMISupportSourceList()
        {
            var sourceList = new List<Source>(MultiHDMISupportSourceList);
            return sourceList;
        }

        SubType GetSubTypeByAppID(string appId)
        {
            // When no entry matches, FirstOrDefault returns a default pair, so the result is
            // default(SubType).
            return MVMultiHDMIConstants.SubAppIDMap.FirstOrDefault((kvp) => kvp.Value.Equals(appId)).Key;
        }

        int GetCurrentPlayingHDMISourceCount()
        {
            int count = 0;
            foreach (var topInfo in topAppInfoList)
            {

                if (TvViewerSubAppList.Contains(topInfo.AppId))
                {
                    count++;
                }
            }

            return count;
        }

        /// <summary>
        /// Walks the map in enumeration order. A used entry already at pos is reused, and the first
        /// unused entry is claimed with SetInfo and returned at once. If every entry is used and
        /// none matched in the first pass, the entry at pos is taken over. Otherwise the result is
        /// empty.
        /// </summary>
        string GetNotUsedSubInstanceID(Source sourceType, MVInfo.MVScreenPosition pos)
        {
            FSLogger.ErrorC(
                "GetNotUsedSubInstanceID sourceType:[%s1] pos:[%s2]",
                FSLogger.GetEnumName(sourceType),
                FSLogger.GetEnumName(pos));

            string subAppID = string.Empty;
            foreach (var kvp in subInstanceMap.OrEmptyIfNull())
            {
                if (kvp.Value.IsUsed)
                {
                    FSLogger.Info($"{kvp.Key} is used.");
                    // With pos Invalid, used entries are never reused here, so the search keeps
                    // looking for a free one.
                    if (pos != MVInfo.MVScreenPosition.Invalid
                        && kvp.Value.Position == pos
                        && MVMultiHDMIConstants.SubAppIDMap.TryGetValue(kvp.Key, out subAppID))
                    {
                        FSLogger.ErrorC(
                            "Just set source case. Return this SubAppID. subAppID:[%s1]",
                            subAppID);
                        return subAppID;
                    }
                }
                else
                {
                    if (MVMultiHDMIConstants.SubAppIDMap.TryGetValue(kvp.Key, out subAppID))
                    {
                        kvp.Value.SetInfo(sourceType, pos);
                        FSLogger.ErrorC(
                            "Determined SubAppID. AppID:[%s1]",
                            subAppID);
                        return subAppID;
                    }
                    else
                    {
                        FSLogger.ErrorC(
                            "Fail to get SubAppID. SubType:[%s1]",
                            FSLogger.GetEnumName(kvp.Key));
                        return string.Empty;
                    }
                }
            }

            // Reached only when the first loop found no free entry; here the position alone
            // decides which entry gets replaced.
            foreach (var kvp in subInstanceMap.OrEmptyIfNull())
            {
                if (kvp.Value.Position == pos
                    && MVMultiHDMIConstants.SubAppIDMap.TryGetValue(kvp.Key, out subAppID))
                {
                    FSLogger.ErrorC(
                        "Find SubAppID to replace. Pos:[%s1] AppID:[%s2]",
                        FSLogger.GetEnumName(pos),
                        subAppID);
                    kvp.Value.SetInfo(sourceType, pos);
                    return subAppID;
                }
            }

            FSLogger.ErrorC("Fail to determine SubAppID.");
            return string.Empty;
        }

        /// <summary>
        /// Uses the same format as SetMultiHDMISourceInfoBeforeChangePBPMode, built from the in-use
        /// map entries and padded with "none;" to four slots.
        /// </summary>
        string GetSubAppSourcesOrder()
        {
            string order = string.Empty;
            int count = 4;
            foreach (var kvp in subInstanceMap)
            {
                if (kvp.Value.IsUsed && MVMultiHDMIConstants.SubAppIDMap.TryGetValue(kvp.Key, out var id))
                {
                    order += (id + ":" + kvp.Value.SourceType.ToString() + ";");
                    count--;
                }
            }

            for (int i = count; i > 0; i--)
            {
                order += "none;";
            }

            FSLogger.InfoC("SubAppSourcesOrder:%s1", order);
            return order;
        }

        // Update SubInstanceInfo and init it to use SubAppSourceOrder. as using onTopAppChange event.
        void UpdateSubInstanceMap()
        {
            // Everything is cleared first, so an instance whose app is no longer on top stays
            // cleared after the rebuild.
            ClearSubInstanceMap();
            SubType type = default(SubType);
            SubInstanceInfo info = default(SubInstanceInfo);
            foreach (var topInfo in topAppInfoList)
            {
                FSLogger.Error("TopAppInfo appid:[" + topInfo.AppId + "] | sourceType:[" + topInfo.SourceType + "]");
                // Because of short-circuit evaluation, type and info are assigned only for top
                // apps that are sub viewers.
                var ret = TvViewerSubAppList.Contains(topInfo.AppId) && subInstanceMap.TryGetValue(type = GetSubTypeByAppID(topInfo.AppId), out info);
                if (ret)
                {
                    FSLogger.Info($"SubType:[{type}], type:[{type.ToString()}]");
                    // A source name that is not a Source member leaves that instance cleared.
                    if (!Enum.TryParse(topInfo.SourceType, out Source src))
                    {
                        FSLogger.ErrorC("%s1 can't parse the Source Enum. Return empty string.", topInfo.SourceType);
                        continue;
                    }

                    FSLogger.Info($"{type} instance : [{info.ToString()}] Source:[{src}]");
                    info.SetInfo(src, topInfo.ScreenPosition);
                }
            }
        }

        void ClearSubInstanceMap()
        {
            FSLogger.ErrorC("ClearSubInstanceMap");
            foreach (var kvp in subInstanceMap)
            {
                kvp.Value.ClearInfo();
            }
        }

        void CreateSubInstanceMap()
        {
            if (!SOSConfig.IsTvHdmiSeparationSupport)
            {
                FSLogger.ErrorC("Don't need to create SubInstanceMap.");
                return;
            }

            // Adds every SubType from Sub1 through the one whose numeric value equals
            // TotalNumOfSimultaneousSupportedHDMI, so it relies on the enum's numeric order.
            for (SubType type = SubType.Sub1; type <= (SubType)MVMultiHDMIConstants.TotalNumOfSimultaneousSupportedHDMI; type += 1)
            {
                subInstanceMap.Add(type, new SubInstanceInfo());
            }
        }

        /// <summary>
        /// Reads the current list once and then subscribes to changes. UpdatePBPStatus runs in
        /// finally so the status reflects even an empty or failed list. The instance map is
        /// filled from that list too, and again on later change callbacks.
        /// </summary>
        void SubscribeTopAppList()
        {
            try
            {
                var strVal = Vconf.GetString(VCONF_MULTISCREEN_TOP_APP_LIST);
                // When the JSON has no "topapplist" property, the indexer returns null and
                // ToString throws; the catch below then leaves an empty list.
                var topAppListInJsonObject = JObject.Parse(strVal)["topapplist"];
                var jsonStr = topAppListInJsonObject.ToString();
                topAppInfoList = JsonConvert.DeserializeObject<List<TopAppInfo>>(jsonStr) ?? new List<TopAppInfo>();
                FSLogger.Error("topAppInfoList : " + jsonStr);
            }
            catch (Exception err)
            {
                FSLogger.Error(err.Message ?? "");
                topAppInfoList = new List<TopAppInfo>();
            }
            finally
            {
                UpdatePBPStatus();
                UpdateSubInstanceMap();
            }
            // Registration happens outside the try, after the first read, whatever that read
            // produced.
            RegisterVConfCallBack();
        }

        void RegisterVConfCallBack()
        {
            try
            {
                // A non-zero result is only logged and not retried, so later changes would not
                // reach OnChangedTopAppInfoList.
                if (Vconf.NotifyKeyChanged(VCONF_MULTISCREEN_TOP_APP_LIST, OnChangedTopAppInfoList, IntPtr.Zero) != 0)
                {
                    FSLogger.Debug("vconf[" + VCONF_MULTISCREEN_TOP_APP_LIST + "] Notify error");
                }
            }
            catch (Exception err)
            {
                FSLogger.Error(err.Message ?? "");
            }
        }

        /// <summary>
        /// Called by vconf with a native key node; the key name and string value are copied out of
        /// it as ANSI strings. The same parse, fallback and refresh then run as in the first read,
        /// without taking _autolock.
        /// </summary>
        void OnChangedTopAppInfoList(IntPtr node, IntPtr userData)
        {
            FSLogger.Error("OnChangedTopAppInfoList");
            var vconfKeyNode = Marshal.PtrToStructure<VconfKeyNode>(node);
            var strKey = Marshal.PtrToStringAnsi(vconfKeyNode.keyname);
            var strValue = Marshal.PtrToStringAnsi(vconfKeyNode.strValue);
            FSLogger.Error("Key:" + strKey + " Value:" + strValue);

            try
            {
                var topAppListInJsonObject = JObject.Parse(strValue)["topapplist"];
                var jsonStr = topAppListInJsonObject.ToString();
                topAppInfoList = JsonConvert.DeserializeObject<List<TopAppInfo>>(jsonStr) ?? new List<TopAppInfo>();
                FSLogger.Error("topAppInfoList : " + jsonStr);
            }
            catch (Exception err)
            {
                FSLogger.Error("Fail to convert to json. err = $" + err.Message + " key[$" + strKey + "] value[$" + strValue + "]");
                topAppInfoList = new List<TopAppInfo>();
            }
            finally
            {
                UpdatePBPStatus();
                UpdateSubInstanceMap();
            }
        }
        #endregion // Inner private API

        #region Singleton
        /// <summary>
        /// Static, so all code locking on it shares one lock; only GetTVViewerAppID uses it.
        /// </summary>
        static readonly object _autolock = new object();
        #endregion // Singleton

    }
}
