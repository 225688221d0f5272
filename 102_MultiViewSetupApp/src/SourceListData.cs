/*
 * Builds the list of input sources offered for multi-view from the platform source list, re-reads
 * it on every source-change notification, and tells listeners through OnSourceListUpdated.
 * Initialize must run before UpdateSourceList or any lookup, because it creates the backing list
 * and registers the change callback; Terminate unregisters that callback. Each rebuild maps
 * supported platform source types to MVSourceType and drops the rest. It then appends a TV Plus
 * entry when TV Plus channels exist, and finally gives sources that share an icon their type name
 * as title so they stay distinguishable. Lookups scan the list in order, and two of them fall back
 * to its first entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FSLogger = Tizen.TV.Service.CoBA.Common.FSLogger;
using CheckDeadlock = Tizen.TV.Service.CoBA.Common.CheckDeadlock;

namespace MultiViewSetupApp
{
    internal class SourceListData : Tizen.TV.Service.CoBA.Common.Singleton<SourceListData>
    {
        /// <summary>
        /// Read once in Initialize; it is false if the config read throws.
        /// </summary>
        private bool IsTvHdmiSeparationSupport;
        /// <summary>
        /// Keeping this exact delegate instance is what lets Terminate pass the same one to
        /// IgnoreSourceListChanged.
        /// </summary>
        private Tizen.TV.Service.SourceList.SourceListChanged sourceListChangedEvent;
        private List<SourceItemData> sourceDataList = null;
        /// <summary>
        /// Scratch lists rebuilt on each update to find icon paths used by more than one source.
        /// </summary>
        private List<string> iconPathList = new List<string>();
        private List<string> duplicatedIconPathList = new List<string>();
        /// <summary>
        /// Null until first asked, then cached for the object's lifetime, so later changes in the
        /// TV Plus channel count are not seen.
        /// </summary>
        private bool? IsTVPlusSupport = null;
        public delegate void SourceListDataUpdatedEvent();
        /// <summary>
        /// Starts as an empty lambda, so UpdateSourceList can invoke it without a null check when
        /// nobody has subscribed.
        /// </summary>
        public event SourceListDataUpdatedEvent OnSourceListUpdated = () => { };

        readonly List<string> GameConsoleSourceList = new List<string>()
        {
            "XBOX",
            "XBOX One",
            "XBOX 360",
            "PlayStation",
            "PlayStation 4",
            "PlayStation 3",
            "NintendoSwitch",
            "Nintendo Switch",
        };

        private SourceListData() { }

        public void Initialize()
        {
            sourceDataList = new List<SourceItemData>();
            IsTvHdmiSeparationSupport = GetIsTvHdmiSeparationSupportValue();

            sourceListChangedEvent = new Tizen.TV.Service.SourceList.SourceListChanged(OnSourceChanged);
            Tizen.TV.Service.SourceList.SourceList.NotifySourceListChanged(sourceListChangedEvent);
        }

        public void Terminate()
        {
            Tizen.TV.Service.SourceList.SourceList.IgnoreSourceListChanged(sourceListChangedEvent);

            sourceListChangedEvent = null;
        }

        /// <summary>
        /// The event type is only logged; every kind of change triggers a full rebuild.
        /// </summary>
        private void OnSourceChanged(Tizen.TV.Service.SourceList.SourceChangedEventType eventType, System.IntPtr userData)
        {
            FSLogger.Error($"OnSourceChanged {eventType}");
            UpdateSourceList();
        }

        public void UpdateSourceList()
        {
            FSLogger.Error("UpdateSourceList");
            UpdateUSBCamItemData();
            List<Tizen.TV.Service.SourceList.SourceItem> list;
            using (new CheckDeadlock("SourceList.GetSourceList"))
            {
                Tizen.TV.Service.SourceList.SourceList.GetSourceList(out list);
                // The null check comes before the Clear, so a failed fetch throws out of the
                // method and leaves the previous list and its listeners untouched.
                if (list == null)
                {
                    throw new System.InvalidOperationException("GetSourceList returns NULL");
                }
                sourceDataList.Clear();
            }
            
            foreach (var s in list)
            {
                SourceItemData sourceItemData = new SourceItemData();

                FSLogger.Error("   ***");
                FSLogger.Error("   detectedName " + s.detectedName);
                FSLogger.Error("   editName " + s.editName);
                FSLogger.Error($"   connectionState {s.connectionState}");
                FSLogger.Error("   iconPath " + s.iconPath);
                FSLogger.Error("   launcherFocusedIconPath " + s.launcherFocusedIconPath);
                FSLogger.Error($"   sourceType : {s.sourceType} [{(SourceType)s.sourceType}]");
                int deviceType = 0;
                // Device type depends on both the source type and mbrActivityIndex, and it drives
                // the priority and device-type lookups below.
                Tizen.TV.Service.SourceList.SourceList.GetSourceDeviceType(s.sourceType, out deviceType, s.mbrActivityIndex);
                FSLogger.Error($"   deviceType : {deviceType} [{(Tizen.TV.Service.SourceList.DeviceType)deviceType}]");

                // The launcher icon wins only when non-empty. A null launcherFocusedIconPath makes
                // the comparison false, so iconPath is used.
                sourceItemData.focused_icon = s.launcherFocusedIconPath?.Length > 0 ? s.launcherFocusedIconPath : s.iconPath;
                sourceItemData.deviceType = deviceType;
                var modelType = (SourceType)s.sourceType;
                switch (modelType)
                {
                    case SourceType.TV: sourceItemData.sourceType = MVSourceType.TV; break;
                    case SourceType.HDMI1: sourceItemData.sourceType = MVSourceType.HDMI1; break;
                    case SourceType.HDMI2: sourceItemData.sourceType = MVSourceType.HDMI2; break;
                    case SourceType.HDMI3: sourceItemData.sourceType = MVSourceType.HDMI3; break;
                    case SourceType.HDMI4: sourceItemData.sourceType = MVSourceType.HDMI4; break;
                    case SourceType.HDMI5: sourceItemData.sourceType = MVSourceType.HDMI5; break;
                    case SourceType.HDMI6: sourceItemData.sourceType = MVSourceType.HDMI6; break;
                    case SourceType.HDMI7: sourceItemData.sourceType = MVSourceType.HDMI7; break;
                    case SourceType.HDMI8: sourceItemData.sourceType = MVSourceType.HDMI8; break;
                    case SourceType.AV1: sourceItemData.sourceType = MVSourceType.AV1; break;
                    case SourceType.COMP1: sourceItemData.sourceType = MVSourceType.COMP1; break;
                    case SourceType.DisplayPort: sourceItemData.sourceType = MVSourceType.DisplayPort; break;
                    case SourceType.USB_C: sourceItemData.sourceType = MVSourceType.USB_C; break;
                    // Platform sources without an MVSourceType case are skipped here and never
                    // reach the list or the duplicate-icon check.
                    default:
                        FSLogger.Error(modelType + " is not using in MultiView");
                        continue;
                }
                sourceItemData.title = GetTitle(s, modelType);
                // Only the TV source launches the main viewer; every other mapped source uses the
                // sub viewer.
                sourceItemData.appID = GetSourceAppId(modelType);
                FSLogger.Error("launch appId: " + sourceItemData.appID);

                sourceDataList.Add(sourceItemData);
            }

            // TV Plus is appended last with device type 0 and the main viewer app, so the TV-first
            // lookup finds the real TV entry before it.
            if (IsSupportTVPlus())
            {
                SourceItemData sourceItemData = new SourceItemData();
                sourceItemData.focused_icon = Tizen.TV.UIFW.UIConfig.ResourceUtility.GetResourcePath("com.quavilor.tv.coba.source", "SOURCE/source_icon_device_quavilortvplus.svg");

                sourceItemData.title = Tizen.Tv.App.MultiViewSetupApp.Text.TextResources.Resources.TV_SID_QUAVILOR_TV_PLUS;
                sourceItemData.sourceType   = MVSourceType.TVPLUS;
                sourceItemData.deviceType   = 0;
                sourceItemData.appID        = MMOConfig.TVVIEWER_APPID;

                sourceDataList.Add(sourceItemData);
            }
            // Duplicates must be found over the finished list, TV Plus included, before any title
            // is rewritten.
            MakeDuplicatedIconPathList(sourceDataList);
            UpdateDuplicatedIconSourceName(ref sourceDataList);
            OnSourceListUpdated();
        }

        private void UpdateDuplicatedIconSourceName(ref List<SourceItemData> sourceDataList)
        {
            // TV and TV Plus keep their names even when their icon is shared. For example, if
            // HDMI1 and HDMI2 share one icon path, their titles become "HDMI1" and "HDMI2".
            var sourceListCount = Enumerable.Count(sourceDataList);
            for (int i = 0; i < sourceListCount; ++i)
            {
                if (sourceDataList[i].sourceType == MVSourceType.TV || sourceDataList[i].sourceType == MVSourceType.TVPLUS)
                {
                    continue;
                }
                if (IsDuplicatedIconPath(sourceDataList[i].focused_icon))
                {
                    FSLogger.Error(sourceDataList[i].focused_icon ?? "");
                    sourceDataList[i].title = sourceDataList[i].sourceType.ToString();
                }
            }
        }

        private bool IsDuplicatedIconPath(string iconPath)
        {
            return duplicatedIconPathList.Contains(iconPath);
        }

        private void MakeDuplicatedIconPathList(List<SourceItemData> dataList)
        {
            iconPathList.Clear();
            duplicatedIconPathList.Clear();
            foreach(var item in dataList)
            {
                var iconPath = item.focused_icon;
                // A null or empty icon ends the pass early, so icons of later entries are never
                // recorded or compared.
                if (string.IsNullOrEmpty(iconPath))
                {
                    FSLogger.Error("icon path is not valid.");
                    return;
                }
                // The second occurrence marks a path duplicated, and the Contains check keeps a
                // third from adding it again.
                if (iconPathList.Contains(iconPath))
                {
                    if (duplicatedIconPathList.Contains(iconPath) == false)
                    {
                        duplicatedIconPathList.Add(iconPath);
                    }
                }
                else
                {
                    iconPathList.Add(iconPath);
                }
            }
        }

        private void UpdateUSBCamItemData()
        {
            Tizen.TV.Service.CoBA.Common.Singleton<CamListData>.GetInstance().AddUsbCamera();
        }

        private string GetSourceAppId(SourceType sourceType)
        {
            if (sourceType == SourceType.TV)
            {
                return MMOConfig.TVVIEWER_APPID;
            }
            return MMOConfig.SUB_TVVIEWER_APPID;
        }

        private bool GetIsTvHdmiSeparationSupportValue()
        {
            try
            {
                return Tizen.TV.System.Config.system_info.GetCustomBoolean(MMOConfig.FMS_TV_HDMI_SEPARATION_SUPPORT);
            }
            catch (Exception e)
            {
                FSLogger.Error("Fail to get '" + MMOConfig.FMS_TV_HDMI_SEPARATION_SUPPORT + "'. error " + e.Message);
                return false;
            }
        }

        private bool IsSupportTVPlus()
        {
            // Any channel count above zero means TV Plus is offered.
            if (IsTVPlusSupport == null)
            {
                int count = 0;
                Tizen.TV.System.Vconf.GetInt(MMOConfig.VCONF_TVPLUS_CHANNEL_COUNT, out count);
                FSLogger.Error($"TVPLUS_CH_COUNT {count}");
                if (count > 0)
                {
                    IsTVPlusSupport = true;
                }
                else
                {
                    IsTVPlusSupport = false;

                }
            }
            FSLogger.Error($"IsSupportTVPlus {IsTVPlusSupport.Value}");
            return IsTVPlusSupport.Value;
        }

        /// <summary>
        /// Returns the live list. UpdateSourceList clears and refills it in place, so a caller's
        /// reference sees every rebuild.
        /// </summary>
        public List<SourceItemData> GetDataList()
        {
            return sourceDataList;
        }

        public int GetDataCount()
        {
            return sourceDataList.Count;
        }

        /// <summary>
        /// Returns the first entry with that type, or null when none exists.
        /// </summary>
        public SourceItemData GetSourceItem(MVSourceType sourceType)
        {
            foreach (var item in sourceDataList)
            {
                if (item.sourceType == sourceType) 
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// Priority runs from device type 50 to the first TV entry to TV Plus to the list head.
        /// With an empty list, First throws InvalidOperationException.
        /// </summary>
        public SourceItemData GetHighPriorityTVSourceItem()
        {
            FSLogger.Error("GetHighPriorityTVSourceItem");

            foreach (SourceItemData sourceItem in sourceDataList)
            {
                //USB_CAM(50) is an available TV source
                if (sourceItem.deviceType == 50)
                {
                    return sourceItem;
                }
            }

            //cam item doesn't exits or CamListData isn't loaded yet. Return first TV.
            foreach (SourceItemData sourceItem in sourceDataList)
            {
                if (sourceItem.sourceType == MVSourceType.TV)
                {
                    return sourceItem;
                }
            }

            foreach (SourceItemData sourceItem in sourceDataList)
            {
                if (sourceItem.sourceType == MVSourceType.TVPLUS)
                {
                    return sourceItem;
                }
            }

            FSLogger.Error("No available Source. Return first of source list");
            return sourceDataList.First();
        }

        public SourceItemData GetSourceByDeviceType(string type)
        {
            FSLogger.Error("GetSourceByDeviceType " + type);

            foreach (SourceItemData sourceItem in sourceDataList)
            {
                FSLogger.Error($"source({sourceItem.sourceType}) : {(Tizen.TV.Service.SourceList.DeviceType)sourceItem.deviceType}");

                // Matches on the DeviceType enum name, exact and case-sensitive. A value with no
                // named member formats as its number instead. With no match, or an empty list, it
                // behaves like the final fallback above.
                if (((Tizen.TV.Service.SourceList.DeviceType)sourceItem.deviceType).ToString() == type)
                {
                    return sourceItem;
                }
            }

            FSLogger.Error("No available Source. Return first of source list");
            return sourceDataList.First();
        }

        /// <summary>
        /// Prefers editName, then detectedName, each only when non-empty, and otherwise uses the
        /// platform enum name.
        /// </summary>
        internal static string GetTitle(Tizen.TV.Service.SourceList.SourceItem item, SourceType sourceType)
        {
            if (!string.IsNullOrEmpty(item.editName))
            {
                return item.editName;
            }
            else if (!string.IsNullOrEmpty(item.detectedName))
            {
                return item.detectedName;
            }
            else
            {
                return sourceType.ToString();
            }
        }

        private bool IsGameConsoleSource(Tizen.TV.Service.SourceList.SourceItem item)
        {
            if (item.detectedName?.StartsWith("xbox", StringComparison.CurrentCultureIgnoreCase) == true)
            {
                return true;
            }
            else
            {
                bool isGameConsole = GameConsoleSourceList.Any(name => item.detectedName == name);
                FSLogger.Error($"Is [{item.detectedName}] GameConsole? => [{isGameConsole}]");
                return isGameConsole;
            }
        }
    }
}
