/*
 * Holds how the multiview app was launched: the launch type, the launch source, the raw launch
 * string, its JSON-parsed object and the app IDs per screen slot derived from it. SetLaunchInfo
 * fills these in one pass, parsing the string by source and then deriving the app list from the
 * parsed object, so both match the LaunchBy given to that call. UpdateLaunchBy later changes
 * LaunchBy alone. LaunchMobileType records the first mobile type seen and is kept through later
 * non-mobile launches until Clear resets every property.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Globalization;
using Tizen.TV.ScreenOnScreen;
using Tizen.TV.ScreenOnScreen.Common;
using Tizen.TV.ScreenOnScreen.MMOSaveData;
using Tizen.TV.ScreenOnScreen.MVLaunchData;
using MSView.Common;
using MSView.Models.Multiview;
using Tizen.TV.Service.CoBA.Common;
using MVLaunchData = Tizen.TV.ScreenOnScreen.MVLaunchData;

namespace MSView.Models.Multiview
{
    internal class LaunchInfo
    {
        public enum LaunchTypeEnum
        {
            Invalid = 0,
            Preloading = 1,
            AppBooting = 2,
            Eden = 3,
            Mobile = 4,
            Casting = 5,
            UsbCam = 6,
            Voice = 7,
            MVSetupApp = 8,
            External = 9,
            AutoRotation = 10,
            // Further values MSView's files use, each its own.
            Normal = 11,
            Preset = 12,
        }

        /// <summary>
        /// Becomes true only at the end of a SetLaunchInfo call that gets past parsing. Clear sets
        /// it back to false.
        /// </summary>
        public bool IsSet { get; private set; } = false;
        public LaunchTypeEnum LaunchType { get; private set; } = LaunchTypeEnum.Invalid;
        /// <summary>
        /// Holds Mobile or Casting once either has been set, otherwise Invalid. Unlike LaunchType,
        /// it is not overwritten by later launches.
        /// </summary>
        public LaunchTypeEnum LaunchMobileType { get; private set; } = LaunchTypeEnum.Invalid;
        public MVLaunchData.MVLaunchBy LaunchBy { get; private set; } = MVLaunchData.MVLaunchBy.None;
        public string LaunchData { get; private set; } = string.Empty;
        public object LaunchParsingData { get; private set; } = null;
        public Dictionary<MVInfo.MVScreenPosition, string> LaunchAppIDList { get; private set; } = new Dictionary<MVInfo.MVScreenPosition, string>();

        public LaunchInfo()
        {
            FSLogger.Error(nameof(LaunchInfo), ".ctor");
        }

        public void SetLaunchInfo(LaunchTypeEnum type, MVLaunchData.MVLaunchBy by, string data)
        {
            // An Invalid type wipes any earlier launch info rather than leaving it in place.
            if (type == LaunchTypeEnum.Invalid)
            {
                FSLogger.Error("LaunchType is invalid. Skip to set LaunchInfo.", nameof(SetLaunchInfo));
                Clear();
                return;
            }

            // A None source is only logged. The call goes on, and with None the parsed data stays
            // null and the app list empty.
            if (by == MVLaunchData.MVLaunchBy.None)
            {
                FSLogger.Error("LaunchBy is invalid", nameof(SetLaunchInfo));
            }

            // The mobile type is captured only when none is stored yet. For example, Mobile then
            // Casting leaves Mobile, and Mobile then Normal also leaves Mobile.
            if ((IsMobileLaunchType(LaunchMobileType) == false) && IsMobileLaunchType(type))
            {
                FSLogger.Error("MobileLaunchType", nameof(SetLaunchInfo));
                LaunchMobileType = type;
            }

            // These three are assigned before parsing. If JsonConvert throws on malformed data,
            // they already hold the new values while IsSet and the app list keep the old ones.
            LaunchType = type;
            LaunchBy = by;
            LaunchData = data;
            LaunchParsingData = ParseLaunchData(by, data);
            // The app list is built from the freshly parsed object, so it must run after
            // ParseLaunchData.
            LaunchAppIDList = GetLaunchAppIDList(by, LaunchParsingData);
            IsSet = true;

            FSLogger.Error($"SetLaunchInfo LaunchType:[{LaunchType}] LaunchBy:[{LaunchBy}] LaunchData:[{LaunchData}] LaunchAppIDListCount:[{LaunchAppIDList.Count}] IsSet:[{IsSet}] LaunchMobileType:[{LaunchMobileType}]", nameof(SetLaunchInfo));
        }

        /// <summary>
        /// Changes only the source. LaunchParsingData and LaunchAppIDList stay as derived from the
        /// earlier source.
        /// </summary>
        public void UpdateLaunchBy(MVLaunchData.MVLaunchBy by)
        {
            FSLogger.Error($"{nameof(UpdateLaunchBy)} : {LaunchBy} -> {by}", nameof(UpdateLaunchBy));
            LaunchBy = by;
        }

        public void Clear()
        {
            LaunchType = LaunchTypeEnum.Invalid;
            LaunchBy = MVLaunchData.MVLaunchBy.None;
            LaunchData = string.Empty;
            LaunchParsingData = null;
            LaunchAppIDList.Clear();
            LaunchMobileType = LaunchTypeEnum.Invalid;
            IsSet = false;
            FSLogger.Error(nameof(Clear), nameof(Clear));
        }

        /// <summary>
        /// Deserializes the launch string into the type that matches the source. Any source without
        /// a case here, and any null or empty string, gives null.
        /// </summary>
        private object ParseLaunchData(MVLaunchData.MVLaunchBy by, string data)
        {
            FSLogger.Error(nameof(ParseLaunchData), nameof(ParseLaunchData));
            object parsingData = null;

            if (string.IsNullOrEmpty(data))
            {
                FSLogger.Error("Data is empty", nameof(ParseLaunchData));
                return parsingData;
            }

            switch (by)
            {
                case MVLaunchData.MVLaunchBy.Suggestion:
                    parsingData = JsonConvert.DeserializeObject<MVLaunchAppsInfo>(data);
                    break;
                case MVLaunchData.MVLaunchBy.Contents:
                    parsingData = JsonConvert.DeserializeObject<MVLaunchContentsInfo>(data);
                    break;
                case MVLaunchData.MVLaunchBy.HDMI:
                case MVLaunchData.MVLaunchBy.USBCAM:
                    parsingData = JsonConvert.DeserializeObject<MVLaunchSourceInfo>(data);
                    break;
                case MVLaunchData.MVLaunchBy.EDEN_VIEW:
                    parsingData = JsonConvert.DeserializeObject<MVLaunchData.MVLaunchData>(data);
                    break;
                case MVLaunchData.MVLaunchBy.Saved:
                    parsingData = JsonConvert.DeserializeObject<MVLaunchSavedInfo>(data);
                    break;
            }

            return parsingData;
        }

        /// <summary>
        /// Builds a slot-to-app-ID map. Only Saved and EDEN_VIEW sources fill it; every other
        /// source gives an empty map.
        /// </summary>
        private Dictionary<MVInfo.MVScreenPosition, string> GetLaunchAppIDList(MVLaunchData.MVLaunchBy by, object data)
        {
            Dictionary<MVInfo.MVScreenPosition, string> appList = new Dictionary<MVInfo.MVScreenPosition, string>();

            if (data == null)
            {
                FSLogger.Error("Data is null", nameof(GetLaunchAppIDList));
                return appList;
            }

            if (by == MVLaunchData.MVLaunchBy.Saved && data is MVLaunchSavedInfo)
            {
                // Reloads the save file before each lookup, then reads the entry whose number is
                // parsed from the index string with the invariant culture. A non-numeric index
                // makes int.Parse throw.
                Singleton<SaveDataManager>.GetInstance().LoadFromFile();
                MMOSaveData savedData = Singleton<SaveDataManager>.GetInstance().GetSaveDataByIndex(int.Parse((data as MVLaunchSavedInfo).index, CultureInfo.InvariantCulture));
                if (savedData == null)
                {
                    FSLogger.Error("Fail to get data data is null", nameof(GetLaunchAppIDList));
                    return appList;
                }

                // Saved apps take slots in list order, starting at MAIN and moving one enum value
                // per app. The loop stops after the app placed at SUB4, so extra apps are ignored.
                MVInfo.MVScreenPosition pos = MVInfo.MVScreenPosition.MAIN;
                foreach (var item in savedData.applist.OrEmptyIfNull())
                {
                    appList.Add(pos, item.appid);

                    if (pos == MVInfo.MVScreenPosition.SUB4)
                    {
                        break;
                    }

                    pos++;
                }
            }
            else if (by == MVLaunchData.MVLaunchBy.EDEN_VIEW && data is MVLaunchData.MVLaunchData)
            {
                foreach (var item in (data as MVLaunchData.MVLaunchData).app_list.OrEmptyIfNull())
                {
                    // Here each app carries its own slot. Dictionary.Add throws if two apps name
                    // the same zone_pos.
                    appList.Add(item.zone_pos, item.app_id);
                }
            }

            FSLogger.Error("LaunchAppList:" + appList.ToDebugString(), nameof(GetLaunchAppIDList));
            return appList;
        }

        /// <summary>
        /// Only Casting and Mobile count as mobile launch types.
        /// </summary>
        private bool IsMobileLaunchType(LaunchTypeEnum launchType)
        {
            switch (launchType)
            {
                case LaunchTypeEnum.Casting:
                case LaunchTypeEnum.Mobile:
                    return true;
            }
            return false;
        }
    }
}
