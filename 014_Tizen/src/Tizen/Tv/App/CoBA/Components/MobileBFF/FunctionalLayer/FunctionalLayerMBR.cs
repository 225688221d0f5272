/*
 * Builds a JSON array of function tiles for a device on an HDMI input, limited to the keys
 * MbrManager reports as supported. GetFunctionalLayer drives it in three steps. UpdateFunIds
 * writes the HDMI and MBR indices into the twenty instance id strings. fillingFunctionalData
 * rebuilds tileDataMap with the eight LiveTv tiles or the eight MediaDevice tiles. The
 * supported-key array then filters that map by array position. The id strings and tileDataMap are
 * instance state that each GetFunctionalLayer call overwrites, while GetFunctionText is a separate
 * static lookup from a function name to localized text through ResourceHelper.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Channel;
using Tizen.TV.System.Mbr;
using Tizen.TV.Service.CoBA.Core.Manager;

using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Service.CoBA.BPI;
using Newtonsoft.Json.Linq;

namespace Tizen.Tv.App.CoBA.Components.MobileBFF.FunctionalLayer
{
    /// <summary>
    /// Not static: each GetFunctionalLayer call rewrites this instance's id fields and tile map
    /// before reading them, so results depend on the most recent call.
    /// </summary>
    public class FunctionalLayerMBR
    {


        /// <summary>
        /// The same eight keys that fillingFunctionalData gives tiles for a LiveTv source.
        /// </summary>
        MbrKeyIndex[] supportedKeyListForSTB = {MbrKeyIndex.KEY_HOME , MbrKeyIndex.KEY_EPG, MbrKeyIndex.KEY_RECORDINGS, MbrKeyIndex.KEY_STOP, MbrKeyIndex.KEY_RECORD
                                       , MbrKeyIndex.KEY_INFO, MbrKeyIndex.KEY_PREVCH, MbrKeyIndex.KEY_POWER };

        /// <summary>
        /// The same eight keys that fillingFunctionalData gives tiles for a MediaDevice source.
        /// KEY_POWER appears in both lists.
        /// </summary>
        MbrKeyIndex[] supportedKeyListForBDPlayer = {MbrKeyIndex.KEY_PLAYDISC, MbrKeyIndex.KEY_DISCMENU, MbrKeyIndex.KEY_TITLEMENU, MbrKeyIndex.KEY_BD_TOOLS,
                                       MbrKeyIndex.KEY_BD_SETTINGS, MbrKeyIndex.KEY_CONNECTED_DEVICES, MbrKeyIndex.KEY_OPENCLOSETRAY, MbrKeyIndex.KEY_POWER };

        /// <summary>
        /// Equals the length of each of the two key lists above.
        /// </summary>
        const int MAX_COUNT = 8;


        /// <summary>
        /// Each function id has the form "&lt;hdmi&gt;/&lt;mbr&gt;/&lt;function&gt;". UpdateFunIds
        /// replaces the two leading segments with one character each.
        /// </summary>
        public string __home ="hdmiIndex/mbrIndex/" + FUNCTION_HOME;
        public string __epg = "hdmiIndex/mbrIndex/" + FUNCTION_EPG;
        public string __recording = "hdmiIndex/mbrIndex/" + FUNCTION_RECORDING;
        public string __power = "hdmiIndex/mbrIndex/" + FUNCTION_POWER;
        public string __stop = "hdmiIndex/mbrIndex/" + FUNCTION_STOP;
        public string __record = "hdmiIndex/mbrIndex/" + FUNCTION_RECORD;
        public string __info = "hdmiIndex/mbrIndex/" + FUNCTION_INFO;
        public string __prevChannel = "hdmiIndex/mbrIndex/" +FUNCTION_PREVIOUS_CHANNEL;
        public string __openCloseTray = "hdmiIndex/mbrIndex/" + FUNCTION_OPENCLOSETRAY;
        public string __SoundMode = "hdmiIndex/mbrIndex/" + FUNCTION_SOUNDMODE;
        public string __HomeThreaterSource = "hdmiIndex/mbrIndex/" + FUNCTION_HOMETHREATERSOURCE;
        public string __Tools = "hdmiIndex/mbrIndex/" + FUNCTION_TOOLS;
        public string __bd_playDisc = "hdmiIndex/mbrIndex/" + BD_FUN_PLAYDISC;
        public string __bd_DiscMenu = "hdmiIndex/mbrIndex/" + BD_FUN_DISCMENU;
        public string __bd_TitleMenu = "hdmiIndex/mbrIndex/" + BD_FUN_TITLEMENU;
        public string __bd_Tools = "hdmiIndex/mbrIndex/" + BD_FUN_TOOLS;
        public string __bd_Settings = "hdmiIndex/mbrIndex/" + BD_FUN_SETTINGS;
        public string __bd_SelectDevice = "hdmiIndex/mbrIndex/" + BD_FUN_CONNECTEDDEVICES;
        public string __bd_OpenCloseTray = "hdmiIndex/mbrIndex/" + BD_FUN_OPENCLOSETRAY;
        /// <summary>
        /// Reuses FUNCTION_POWER, so once patched this id ends in "/POWER" exactly like __power.
        /// </summary>
        public string __bd_Power = "hdmiIndex/mbrIndex/" + FUNCTION_POWER;



        public const string FUNCTION_EPG = "EPG";
        public const string FUNCTION_CHLIST = "CHANNELLIST";
        public const string FUNCTION_SCHED_MANAGER = "SCHEDMANAGER";
        public const string FUNCTION_RECORDING = "RECORDING";
        public const string FUNCTION_HOME = "HOME";
        public const string FUNCTION_DATA_SERVICE_LIST = "DATASERVICELIST";
        public const string FUNCTION_POWER = "POWER";
        public const string FUNCTION_STOP = "STOP";
        public const string FUNCTION_RECORD = "RECORD";
        public const string FUNCTION_INFO = "INFO";
        public const string FUNCTION_PREVIOUS_CHANNEL = "PREVIOUSCHANNEL";
        public const string FUNCTION_TELETEXT = "TELETEXT";
        public const string FUNCTION_OPTION = "OPTION";
        public const string FUNCTION_RELATEDMENU = "RELATEDMENU";
        public const string FUNCTION_ANTENNA_TYPE = "ANTENNATYPE";
        public const string FUNCTION_OPENCLOSETRAY = "OPENCLOSETRAY";
        public const string FUNCTION_SOUNDMODE = "SOUNDMODE";
        public const string FUNCTION_HOMETHREATERSOURCE = "HOMETHREATERSOURCE";
        public const string FUNCTION_TOOLS = "TOOLS";

        public const string BD_FUN_PLAYDISC = "PLAYDISC";
        public const string BD_FUN_DISCMENU = "DISCMENU";
        public const string BD_FUN_TITLEMENU = "TITLEMENU";
        /// <summary>
        /// Same text as FUNCTION_TOOLS, so __Tools and __bd_Tools become identical ids after
        /// patching. BD_FUN_OPENCLOSETRAY likewise equals FUNCTION_OPENCLOSETRAY.
        /// </summary>
        public const string BD_FUN_TOOLS = "TOOLS";
        public const string BD_FUN_SETTINGS = "Settings";
        public const string BD_FUN_CONNECTEDDEVICES = "CONNECTEDDEVICES";
        public const string BD_FUN_OPENCLOSETRAY = "OPENCLOSETRAY";
        public const string BD_FUN_PLAY = "PLAY";


        /// <summary>
        /// unfocused icon for FUNCTION_RECORD , shortcut to Record action
        /// </summary>
        private const string UNFOCUS_PATH_RECORD = "/usr/apps/com.quavilor.tv.theme-resource/shared/res//com.quavilor.tv.coba.mobilebff/LIVE_TV/livetv_i_icon_record.svg";


        /// <summary>
        /// unfocused icon for FUNCTION_Recording , shortcut to Recording action
        /// </summary>
        private const string UNFOCUS_PATH_RECORDING = "/usr/apps/com.quavilor.tv.theme-resource/shared/res//com.quavilor.tv.coba.mobilebff/LIVE_TV/livetv_i_icon_recordings_n.svg";


        /// <summary>
        /// icon for FUNCTION_HOME , shortcut to Home action
        /// </summary>
        private const string HOME_ICON = "/usr/apps/com.quavilor.tv.theme-resource/shared/res//com.quavilor.tv.coba.mobilebff/LIVE_TV/livetv_i_icon_home.svg";

        /// <summary>
        /// icon for FUNCTION_EPG , shortcut to EPG action
        /// </summary>
        private const string GUIDE_ICON = "/usr/apps/com.quavilor.tv.theme-resource/shared/res//com.quavilor.tv.coba.mobilebff/LIVE_TV/livetv_i_icon_guide.svg";

        /// <summary>
        /// icon for FUNCTION_Recording , shortcut to Recording action
        /// </summary>
        private const string RECORDING_ICON = "/usr/apps/com.quavilor.tv.theme-resource/shared/res//com.quavilor.tv.coba.mobilebff/LIVE_TV/livetv_i_icon_recordings_f.svg";

        /// <summary>
        /// icon for FUNCTION_POWER , shortcut to Power action
        /// </summary>
        private const string POWER_ICON = "/usr/apps/com.quavilor.tv.theme-resource/shared/res//com.quavilor.tv.coba.mobilebff/LIVE_TV/livetv_i_icon_power.svg";

        /// <summary>
        /// icon for FUNCTION_STOP , shortcut to STOP action
        /// </summary>
        private const string STOP_ICON = "/usr/apps/com.quavilor.tv.theme-resource/shared/res//com.quavilor.tv.coba.mobilebff/LIVE_TV/livetv_i_icon_stop.svg";

        /// <summary>
        /// icon for FUNCTION_RECORD , shortcut to RECORD action
        /// </summary>
        private const string RECORD_ICON = "/usr/apps/com.quavilor.tv.theme-resource/shared/res//com.quavilor.tv.coba.mobilebff/LIVE_TV/livetv_i_icon_record.svg";

        /// <summary>
        /// icon for FUNCTION_INFO , shortcut to INFO action
        /// </summary>
        private const string INFO_ICON = "/usr/apps/com.quavilor.tv.theme-resource/shared/res//com.quavilor.tv.coba.mobilebff/LIVE_TV/livetv_i_icon_info.svg";

        /// <summary>
        /// icon for FUNCTION_PREVIOUS_CHANNEL , shortcut to PREV_CH action
        /// </summary>
        private const string PREV_CH_ICON = "/usr/apps/com.quavilor.tv.theme-resource/shared/res//com.quavilor.tv.coba.mobilebff/LIVE_TV/livetv_i_icon_previousch.svg";

        /// <summary>
        /// The disc-player icons sit under SOURCE/bd, not under LIVE_TV like the icons above.
        /// </summary>
        private const string PLAY_DISC = "/usr/apps/com.quavilor.tv.theme-resource/shared/res//com.quavilor.tv.coba.mobilebff/SOURCE/bd/bd_functions_menu_play_disc.svg";

        private const string DISC_MENU = "/usr/apps/com.quavilor.tv.theme-resource/shared/res//com.quavilor.tv.coba.mobilebff/SOURCE/bd/bd_functions_menu_disc_menu.svg";

        private const string TITLE_MENU = "/usr/apps/com.quavilor.tv.theme-resource/shared/res//com.quavilor.tv.coba.mobilebff/SOURCE/bd/bd_functions_menu_title_menu.svg";

        private const string TOOLS = "/usr/apps/com.quavilor.tv.theme-resource/shared/res//com.quavilor.tv.coba.mobilebff/SOURCE/bd/bd_functions_menu_tools.svg";

        private const string SETTINGS = "/usr/apps/com.quavilor.tv.theme-resource/shared/res//com.quavilor.tv.coba.mobilebff/SOURCE/bd/bd_functions_menu_settings.svg";

        private const string SELECT_DEVICE = "/usr/apps/com.quavilor.tv.theme-resource/shared/res//com.quavilor.tv.coba.mobilebff/SOURCE/bd/bd_functions_menu_connected_device.svg";

        private const string OPEN_CLOSE_TRAY = "/usr/apps/com.quavilor.tv.theme-resource/shared/res//com.quavilor.tv.coba.mobilebff/SOURCE/bd/bd_functions_menu_open_tray.svg";

        private const string POWER = "/usr/apps/com.quavilor.tv.theme-resource/shared/res//com.quavilor.tv.coba.mobilebff/SOURCE/bd/bd_functions_menu_power.svg";



        /// <summary>
        /// Cleared and refilled on every fillingFunctionalData call. It is keyed by MbrKeyIndex so
        /// that GetFunctionalLayer can look up a tile from a position in the supported-key array.
        /// </summary>
        Dictionary<MbrKeyIndex, FunctionalTileData> tileDataMap = new Dictionary<MbrKeyIndex, FunctionalTileData>();

        /// <summary>
        /// One tile's display data. GetFunctionalLayer copies all seven string fields into JSON
        /// properties of the same names.
        /// </summary>
        private class FunctionalTileData
        {
            public string functionId;
            public string title;
            public string subTitle;
            public string iconType;
            public string iconPath;
            public string unfocusedIconPath;
            public string inverseIcon;


            /// <summary>
            /// Every tile starts with iconType "icon", an empty subTitle and inverseIcon "true".
            /// The title then picks the unfocused icon: "Record" gets UNFOCUS_PATH_RECORD,
            /// "Recordings" gets UNFOCUS_PATH_RECORDING, both set inverseIcon to "false", and any
            /// other title leaves the unfocused path empty.
            /// </summary>
            public FunctionalTileData(string funId, string ttl, string icon)
            {
                this.functionId = funId;
                this.title = ttl;
                this.iconPath = icon;
                this.iconType = "icon";
                this.inverseIcon = "true";
                this.subTitle = "";
                // The comparison is an exact, case-sensitive match on the display title, not on
                // the function id.
                if (ttl == "Record")
                {
                    unfocusedIconPath = UNFOCUS_PATH_RECORD;
                    inverseIcon = "false";
                }
                else
                {
                    this.unfocusedIconPath = "";
                }
                // This is a separate if, not an else-if. For "Recordings", the first check's else
                // branch has already set the unfocused path to empty, and this block overwrites
                // it.
                if (ttl == "Recordings")
                {
                    unfocusedIconPath = UNFOCUS_PATH_RECORDING;
                    inverseIcon = "false";
                }
            }

            /// <summary>
            /// Returns only the title; the id and icon paths are left out.
            /// </summary>
            public override string ToString()
            {
                return title;
            }
        }



       
/// <summary>
/// Maps a function name to localized text through ResourceHelper.Text.
/// </summary>
public static string GetFunctionText(string funcName)
        {

            // A null funcName throws NullReferenceException here. Matching ignores case, so
            // "Recording" and "RECORDING" both hit the RECORDING case.
            switch (funcName.ToUpperInvariant())
            {
                case FUNCTION_EPG:
                    return ResourceHelper.Text("SID_GUIDE_KR_PYUNSUNGPYO"); //"EPG";
                case FUNCTION_CHLIST:
                    return ResourceHelper.Text("COM_SID_CHANNEL_LIST");//"Channel List";
                case FUNCTION_SCHED_MANAGER:
                    return ResourceHelper.Text("TV_SID_EDEN_SCHEDULE_MANAGER");//"Sched Manager";
                case FUNCTION_RECORDING:
                    return ResourceHelper.Text("TV_SID_RECORDINGS");//"Recording";
                case FUNCTION_HOME:
                    return ResourceHelper.Text("COM_TV_SID_HOME");//"Home";
                case FUNCTION_DATA_SERVICE_LIST:
                    return ResourceHelper.Text("TV_SID_GINGA_CADEC_NAME_DTV_PLAY");//"Data Service List";
                case FUNCTION_POWER:
                    return ResourceHelper.Text("COM_SID_VG_CABLE_BOX_POWER");//"Power";
                case FUNCTION_STOP:
                    return ResourceHelper.Text("SID_STOP");//"Stop";
                case FUNCTION_RECORD:
                    return ResourceHelper.Text("COM_SID_RECORD_KR_REC");//"Record";
                case FUNCTION_INFO:
                    return ResourceHelper.Text("COM_SID_INFO_CASE");//"Info";
                case FUNCTION_PREVIOUS_CHANNEL:
                    return ResourceHelper.Text("COM_SID_PREVIOUS");//"PreviousChannel";
                case FUNCTION_TELETEXT:
                    return ResourceHelper.Text("COM_SID_VG_TELETEXT");//"Teletext";
                case FUNCTION_OPTION:
                    return ResourceHelper.Text("COM_SID_OPTIONS");//"Option";
                case FUNCTION_RELATEDMENU:
                    return ResourceHelper.Text("UID_STB_KR_CONNECTED_MENU");//"Related Menu";
                case FUNCTION_ANTENNA_TYPE:
                    return ResourceHelper.Text("TV_SID_ANTENNA_TYPE");//"Antenna Type";
                // Only the fifteen FUNCTION_ names listed above have text. Any other name,
                // including every BD_FUN_ value and FUNCTION_TOOLS, returns the literal "Unknown",
                // which is not localized.
                default:
                    return "Unknown";
            }
        }






        /// <summary>
        /// Titles come from ResourceFunction.GetFunctionText, not from this class's
        /// GetFunctionText. The id fields are read as they stand at call time, so UpdateFunIds must
        /// already have run.
        /// </summary>
        private void fillingFunctionalData(SourceCategory sCat)
        {
            FSLogger.Error(" Filler function Start");
            // Required before the Add calls: Dictionary.Add throws ArgumentException on a
            // duplicate key, so without Clear a second call would fail on KEY_HOME or
            // KEY_PLAYDISC.
            tileDataMap.Clear();
            // A category other than LiveTv or MediaDevice leaves the map empty, and
            // GetFunctionalLayer then outputs "[]" whenever the key map is not null.
            if(sCat == SourceCategory.LiveTv)
            {
                tileDataMap.Add(MbrKeyIndex.KEY_HOME, new FunctionalTileData(__home, ResourceFunction.GetFunctionText("Home"), HOME_ICON));

                tileDataMap.Add(MbrKeyIndex.KEY_EPG, new FunctionalTileData(__epg, ResourceFunction.GetFunctionText(FUNCTION_EPG), GUIDE_ICON));
                tileDataMap.Add(MbrKeyIndex.KEY_RECORDINGS, new FunctionalTileData(__recording, ResourceFunction.GetFunctionText("Recording"), RECORDING_ICON));
                tileDataMap.Add(MbrKeyIndex.KEY_STOP, new FunctionalTileData(__stop, ResourceFunction.GetFunctionText("Stop"), STOP_ICON));
                tileDataMap.Add(MbrKeyIndex.KEY_RECORD, new FunctionalTileData(__record, ResourceFunction.GetFunctionText("Record"), RECORD_ICON));
                tileDataMap.Add(MbrKeyIndex.KEY_INFO, new FunctionalTileData(__info, ResourceFunction.GetFunctionText("Info"), INFO_ICON));
                tileDataMap.Add(MbrKeyIndex.KEY_PREVCH, new FunctionalTileData(__prevChannel, ResourceFunction.GetFunctionText(FUNCTION_PREVIOUS_CHANNEL), PREV_CH_ICON));
                tileDataMap.Add(MbrKeyIndex.KEY_POWER, new FunctionalTileData(__power, ResourceFunction.GetFunctionText("Power"), POWER_ICON));

            }
            else if(sCat == SourceCategory.MediaDevice)
            {
                // Both branches use KEY_POWER: LiveTv pairs it with POWER_ICON, and this branch
                // pairs it with the disc-player POWER icon.
                tileDataMap.Add(MbrKeyIndex.KEY_PLAYDISC, new FunctionalTileData(__bd_playDisc, ResourceFunction.GetFunctionText("BDPLAY"), PLAY_DISC));
                tileDataMap.Add(MbrKeyIndex.KEY_DISCMENU, new FunctionalTileData(__bd_DiscMenu, ResourceFunction.GetFunctionText(BD_FUN_DISCMENU), DISC_MENU));
                tileDataMap.Add(MbrKeyIndex.KEY_TITLEMENU, new FunctionalTileData(__bd_TitleMenu, ResourceFunction.GetFunctionText(BD_FUN_TITLEMENU), TITLE_MENU));
                tileDataMap.Add(MbrKeyIndex.KEY_BD_TOOLS, new FunctionalTileData(__bd_Tools, ResourceFunction.GetFunctionText("BDTOOLS"), TOOLS));
                tileDataMap.Add(MbrKeyIndex.KEY_BD_SETTINGS, new FunctionalTileData(__bd_Settings, ResourceFunction.GetFunctionText("BDSETTINGS"), SETTINGS));
                tileDataMap.Add(MbrKeyIndex.KEY_CONNECTED_DEVICES, new FunctionalTileData(__bd_SelectDevice, ResourceFunction.GetFunctionText("SELECTDEVICE"), SELECT_DEVICE));
                tileDataMap.Add(MbrKeyIndex.KEY_OPENCLOSETRAY, new FunctionalTileData(__bd_OpenCloseTray, ResourceFunction.GetFunctionText("OPENCLOSETRAY"), OPEN_CLOSE_TRAY));
                tileDataMap.Add(MbrKeyIndex.KEY_POWER, new FunctionalTileData(__bd_Power, ResourceFunction.GetFunctionText("BDPOWER"), POWER));


            }
            FSLogger.Error(" Filler function End");
        }



        /// <summary>
        /// Patches the HDMI and MBR digits into every function id. Each index is written as a
        /// single character, hdmiIndex + 48, so only 0 to 9 give a digit. For example, hdmi 2 and
        /// mbr 1 turn "hdmiIndex/mbrIndex/HOME" into "2/1/HOME".
        /// </summary>
        private static string SetIndices(string funId, int hdmiIndex, int mbrIndex)
        {
            // Only the part from the last slash is kept, so repatching replaces the digits rather
            // than stacking them. For example, "2/1/HOME" with 3 and 0 becomes "3/0/HOME". An id
            // with no slash would make Substring(-1) throw, but every field here contains one.
            return (char)(hdmiIndex + 48) + "/" + (char)(mbrIndex + 48) + funId.Substring(funId.LastIndexOf("/"));
        }

        /// <summary>
        /// Rewrites all twenty id fields in place, whatever the source category. A tile built
        /// earlier keeps its old id, because it holds the string it was given at construction.
        /// </summary>
        public void UpdateFunIds(int hdmiIndex,int mbrIndex)
        {
            FSLogger.Error(" Changing the MBR Index and HDMI\'s recording");
            __home = SetIndices(__home, hdmiIndex, mbrIndex);
            __epg = SetIndices(__epg, hdmiIndex, mbrIndex);
            __recording = SetIndices(__recording, hdmiIndex, mbrIndex);
            __power = SetIndices(__power, hdmiIndex, mbrIndex);
            __stop = SetIndices(__stop, hdmiIndex, mbrIndex);
            __record = SetIndices(__record, hdmiIndex, mbrIndex);
            __info = SetIndices(__info, hdmiIndex, mbrIndex);
            __prevChannel = SetIndices(__prevChannel, hdmiIndex, mbrIndex);
            __openCloseTray = SetIndices(__openCloseTray, hdmiIndex, mbrIndex);
            __SoundMode = SetIndices(__SoundMode, hdmiIndex, mbrIndex);
            __HomeThreaterSource = SetIndices(__HomeThreaterSource, hdmiIndex, mbrIndex);
            __Tools = SetIndices(__Tools, hdmiIndex, mbrIndex);


            // The disc-player ids are patched even when the next fill builds the LiveTv tiles.
            __bd_playDisc = SetIndices(__bd_playDisc, hdmiIndex, mbrIndex);
            __bd_DiscMenu = SetIndices(__bd_DiscMenu, hdmiIndex, mbrIndex);
            __bd_TitleMenu = SetIndices(__bd_TitleMenu, hdmiIndex, mbrIndex);
            __bd_Tools = SetIndices(__bd_Tools, hdmiIndex, mbrIndex);
            __bd_Settings = SetIndices(__bd_Settings, hdmiIndex, mbrIndex);
            __bd_SelectDevice = SetIndices(__bd_SelectDevice, hdmiIndex, mbrIndex);
            __bd_OpenCloseTray = SetIndices(__bd_OpenCloseTray, hdmiIndex, mbrIndex);
            __bd_Power = SetIndices(__bd_Power, hdmiIndex, mbrIndex);

        
        }



        /// <summary>
        /// Returns "" when MbrManager has no key map. Otherwise it returns a JSON array text of the
        /// supported tiles, which may be empty.
        /// </summary>
        public string GetFunctionalLayer(int hdmiIndex,int mbrIndex, SourceCategory sCat)
        {
            // Must run before fillingFunctionalData. Tiles copy the id strings when they are
            // built, so patching afterwards would put the previous indices in the JSON, or the
            // "hdmiIndex/mbrIndex/" placeholder on a first call.
            UpdateFunIds( hdmiIndex, mbrIndex);
            fillingFunctionalData(sCat);
            bool[] supportedKeyMap = null;
            // The HDMI index becomes a SourceType, and that SourceType together with mbrIndex
            // selects which key map MbrManager returns.
            SourceType sourceType = LiveTVUtil.GetSourceType(ParamSource.HDMI, hdmiIndex);

            FSLogger.Info(String.Format("GET ITEMS sourceType {0} mbrIndex {1} ", sourceType, mbrIndex));



            // Array position i is read as the flag for (MbrKeyIndex)i in the loop below.
            supportedKeyMap = MbrManager.GetInstance().GetSupportedKeyMap(sourceType, mbrIndex);

            var tileList = new List<FunctionalTileData>();

            // A null map gives an empty string, not "[]", so callers see two different empty
            // results.
            if (supportedKeyMap == null)
            {
                FSLogger.Info("supportedKeyMap is NULL");
                return "";
            }
            FSLogger.Info(String.Format("supportedKeyMap [Count {0}]", supportedKeyMap.Length));

            int i = 0;
            // The array position is cast to MbrKeyIndex. A key present in tileDataMap is added only
            // when it is flagged supported.
            foreach (bool aBool in supportedKeyMap)
            {
                FSLogger.Info(String.Format("aBool[{0}] : {1} -> {2}", i, aBool, (MbrKeyIndex)i));
                bool isHave = tileDataMap.ContainsKey((MbrKeyIndex)i);
                // Tiles come out in ascending MbrKeyIndex order, not in the order they were added
                // to tileDataMap. For LiveTv, a true at the KEY_EPG position adds the EPG tile,
                // while a true at a disc key's position is skipped. A tile whose key value is at
                // or beyond the array length never appears.
                if (isHave && aBool) tileList.Add(tileDataMap[(MbrKeyIndex)i]);
                i++;
            }


            // Each object holds the seven tile fields. inverseIcon is written as the string "true"
            // or "false", not as a JSON boolean.
            JArray tileArray = new JArray();
            tileList.ForEach(tile =>
            {
                JObject tileObj = new JObject();
                tileObj.Add("functionId", tile.functionId);
                tileObj.Add("title", tile.title);
                tileObj.Add("subTitle", tile.subTitle);
                tileObj.Add("iconType", tile.iconType);
                tileObj.Add("iconPath", tile.iconPath);
                tileObj.Add("unfocusedIconPath", tile.unfocusedIconPath);
                tileObj.Add("inverseIcon", tile.inverseIcon);
                tileArray.Add(tileObj);
            });

            // JToken.ToString writes indented JSON.
            return tileArray.ToString();
        }


    }
}
