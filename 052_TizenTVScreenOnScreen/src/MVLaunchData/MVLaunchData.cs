/*
 * Describes a multi-view launch request: who launched it, its style or mledStyle, and an ordered
 * list of app entries with screen positions and source details. MVLaunchData is built by one of
 * its constructors and then filled. AddDefaultApp asks DefaultMVLaunchAppInfo for a ready entry,
 * while AddCustomApp takes one from the caller. Clear resets the object for reuse. MVLaunchAppInfo
 * carries one app together with its MVLaunchSourceInfo, and the remaining classes are small data
 * holders.
 */
using System.Collections.Generic;
using Tizen.TV.ScreenOnScreen.Common;
using static Tizen.TV.ScreenOnScreen.Common.MVInfo;
namespace Tizen.TV.ScreenOnScreen.MVLaunchData
{
    public class MVLaunchData
    {
        public string launchby;
        public string callerId;
        public string presetName;
        public string style;
        public string mledStyle;
        public uint runTime;
        public bool changedName;
        public List<MVLaunchAppInfo> app_list;
        public MVScreenPosition initialFocus;

        /// <summary>
        /// Starts with both styles at "NONE", no focus position (Invalid) and an empty, non-null
        /// app list.
        /// </summary>
        public MVLaunchData()
        {
            launchby = string.Empty;
            callerId = string.Empty;
            style = "NONE";
            mledStyle = "NONE";
            presetName = string.Empty;
            runTime = 0;
            changedName = false;
            app_list = new List<MVLaunchAppInfo>();
            initialFocus = MVScreenPosition.Invalid;
        }

        /// <summary>
        /// Only one style is set per constructor. Here mledStyle becomes MLEDStyle.NONE, whose name
        /// is the same "NONE" string the default constructor uses.
        /// </summary>
        public MVLaunchData(string launchby, MMOSaveData.MMOStyle style)
        {
            this.launchby = launchby;
            this.callerId = string.Empty;
            this.style = style.ToString();
            this.mledStyle = MMOSaveData.MLEDStyle.NONE.ToString();
            this.presetName = string.Empty;
            this.runTime = 0;
            this.changedName = false;
            this.app_list = new List<MVLaunchAppInfo>();
            this.initialFocus = MVScreenPosition.Invalid;
        }

        /// <summary>
        /// Mirrors the MMOStyle constructor: style falls back to "NONE" and mledStyle takes the
        /// given value's name.
        /// </summary>
        public MVLaunchData(string launchby, MMOSaveData.MLEDStyle mledStyle)
        {
            this.launchby = launchby;
            this.callerId = string.Empty;
            this.style = MMOSaveData.MMOStyle.NONE.ToString();
            this.mledStyle = mledStyle.ToString();
            this.presetName = string.Empty;
            this.runTime = 0;
            this.changedName = false;
            this.app_list = new List<MVLaunchAppInfo>();
            this.initialFocus = MVScreenPosition.Invalid;
        }

        /// <summary>
        /// Returns to the parameterless constructor's state but empties the existing app_list
        /// instead of replacing it, so any code holding that list sees it emptied too.
        /// </summary>
        public void Clear()
        {
            launchby = string.Empty;
            callerId = string.Empty;
            style = "NONE";
            mledStyle = "NONE";
            presetName = string.Empty;
            runTime = 0;
            changedName = false;
            app_list.Clear();
            initialFocus = MVScreenPosition.Invalid;
        }

        public void AddDefaultApp(MVScreenPosition screenPosition, DefaultMVAppInfo defaultMVApp)
        {
            // Entries are appended in call order, and nothing stops two entries from sharing a
            // screen position.
            app_list.Add(DefaultMVLaunchAppInfo.Get(screenPosition, defaultMVApp));
        }

        public void AddCustomApp(MVLaunchAppInfo appData)
        {
            // The entry is stored as passed, with no copy and no null check.
            app_list.Add(appData);
        }
    }

    public class MVLaunchAppInfo
    {
        /// <summary>
        /// This Invalid initializer is always overwritten by the constructor, the only one the
        /// class has.
        /// </summary>
        public MVScreenPosition zone_pos { get; set; } = MVScreenPosition.Invalid;
        public string app_id { get; set; }
        public string iconUrl { get; set; }
        public MVLaunchSourceInfo source_info { get; set; }
        public string deeplink { get; set; }
        public Dictionary<string, string> launchParams { get; set; }

        /// <summary>
        /// Gives every member a non-null value (empty strings, a new MVLaunchSourceInfo and an
        /// empty launchParams), so CreateSourceItem can write into source_info directly.
        /// </summary>
        public MVLaunchAppInfo(MVScreenPosition zone_pos, string app_id)
        {
            this.zone_pos = zone_pos;
            this.app_id = app_id;
            this.iconUrl = string.Empty;
            this.source_info = new MVLaunchSourceInfo();
            this.deeplink = string.Empty;
            this.launchParams = new Dictionary<string, string>();
        }
    }

    /// <summary>
    /// All strings default to empty rather than null.
    /// </summary>
    public class MVLaunchSourceInfo
    {
        public string app_id { get; set; } = string.Empty;
        public string change_source { get; set; } = string.Empty;
        public string change_source_with_svcid { get; set; } = string.Empty;
        public string sourceName { get; set; } = string.Empty;
        public string sourceIcon { get; set; } = string.Empty;
        public string uniqueKey { get; set; } = string.Empty;

        public string mbrIndex { get; set; } = string.Empty;
        public string major { get; set; } = string.Empty;
        public string minor { get; set; } = string.Empty;
    }

    /// <summary>
    /// There are no defaults: unset strings are null and tile_id is 0.
    /// </summary>
    public class MVLaunchContentsInfo
    {
        public string stored_id { get; set; }
        public string action_play_url { get; set; }
        public string action_type { get; set; }
        public string extra_app_id { get; set; }
        public long tile_id { get; set; }
        public string section_title { get; set; }
    }

    public class MVLaunchAppsInfo
    {
        public string store_id { get; set; }
        public bool is_grahic_app { get; set; }
    }

    public class MVLaunchSavedInfo
    {
        public string index { get; set; }

        public MVLaunchSavedInfo()
        {
        }

        /// <summary>
        /// The index is kept as a string; for example, 3 becomes "3".
        /// </summary>
        public MVLaunchSavedInfo(int savedIndex)
        {
            index = savedIndex.ToString();
        }

        public MVLaunchSavedInfo(string savedIndex)
        {
            index = savedIndex;
        }
    }

    public class MVLaunchIoTCamInfo
    {
        public string deviceID { get; set; } = string.Empty;
        public string deviceName { get; set; } = string.Empty;

        public string mode { get; } = "saved-camera";

            /// <summary>
            /// Null ids or names become empty strings. Mode is always "saved-camera", since it has
            /// only a getter with that initializer.
            /// </summary>
            public Dictionary<string, string> ToDictionary() => new Dictionary<string, string> {
                { "id", deviceID ?? "" },
                { "name", deviceName ?? "" },
                { "mode", mode }
            };
    }
}
