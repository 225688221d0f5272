/*
 * Holds the app's launch parameters in one shared instance and works out how the app was started
 * and which device it shows. SetLaunchType reads the launch extras and picks ParamLaunchType from
 * several keys, with later checks overriding earlier ones. SetLaunchParamters then fills paths,
 * device name and type, and page state from the same extras. SetLaunchMusicPlayerParamters builds
 * player arguments based on the launch type already chosen. Values persist between launches, so a
 * field that the new extras do not reassign keeps its earlier value.
 */
using System;
using System.Collections.Generic;
using System.Text;
using LitJson;
using System.Globalization;
using Tizen.TV.System.Information;
using Tizen.TV.System;

namespace Tizen.TV.Service.MyContents
{
    public class MCLaunchParamters
    {
        /// <summary>
        /// Created eagerly through the private constructor, so GetInstance always returns this one
        /// object and every caller shares its state.
        /// </summary>
        static MCLaunchParamters instance = new MCLaunchParamters();
        /// <summary>
        /// Stays DEVICE_TYPE_NONE until a recognized device_type is read by SetLaunchParamters or
        /// SetLaunchMusicPlayerParamters; RootPath reads it.
        /// </summary>
        private MCCommonDefine.DeviceType deviceType = MCCommonDefine.DeviceType.DEVICE_TYPE_NONE;
        /// <summary>
        /// NONE until SetLaunchType runs; the Xf86MyContent path with no USB device sets it back to
        /// NONE.
        /// </summary>
        public MCCommonDefine.LaunchType ParamLaunchType { get; set; } = MCCommonDefine.LaunchType.LAUNCH_TYPE_NONE;
        public string DeviceName { get; set; } = "";
        /// <summary>
        /// Read from the TizenMyApp1 system setting in SetLaunchType and compared there with
        /// called_app.
        /// </summary>
        private string firstScreenPkgName = "";

        private MCLaunchParamters()
        {
            MCLogger.E("Launch parameters ");
        }

        public MCCommonDefine.DeviceType DeviceType
        {
            get { return deviceType; }
            set { deviceType = value; }
        }

        public string DeviceTypeString { get; set; }

        public string MountPath { get; set; }

        public string MountPathForMusic { get; set; }

        public string DLNAId { get; set; }

        public string CalledApp { get; set; }

        public string EntryPoint { get; set; }

        public int PtpAddress { get; set; }

        public int PtpBus { get; set; }

        public string DeviceImage { get; set; }

        public string AmbientFolderPrefix { get; set; }

        // sub_window
        public string FolderPathList { get; set; }

        public string FilterByType { get; set; }

        public string SortByType { get; set; }
        // sub_window_end

        // special page
        public string SpecialPath { get; set; }

        public string SpecialFolderID { get; set; }

        // for home enter player page
        public string LastMediaID { get; set; }

        /// <summary>
        /// When MCCommonFunction.IsUSBDevice accepts the current type, the root is the mount path;
        /// otherwise it is the DLNA id. It is only meaningful once DeviceType and the matching
        /// field have been set.
        /// </summary>
        public string RootPath
        {
            get
            {
                if (MCCommonFunction.IsUSBDevice(deviceType))
                {
                    return MountPath;
                }
                return DLNAId;
            }
        }

        /// <summary>
        /// GetInstance.
        /// </summary>
        /// <returns>MCLaunchParamters</returns>
        public static MCLaunchParamters GetInstance()
        {
            return instance;
        }

        /// <summary>
        /// Set Launch Type
        /// </summary>
        /// <param name="extraDataCollection"> Launch parameters extra data collection</param>
        public void SetLaunchType(Tizen.Applications.AppControl.ExtraDataCollection extraDataCollection)
        {
            string launchType = "";
            string requiredApp = "";
            string devicetype = "";
            string calleraId = "";
            string launchApplicationId = "";

            // A leftover value other than NONE is kept here and is only replaced by the checks
            // below. If the extras carry ids that match none of those checks, the earlier type
            // survives.
            if (ParamLaunchType == MCCommonDefine.LaunchType.LAUNCH_TYPE_NONE)
            {
                ParamLaunchType = MCCommonDefine.LaunchType.LAUNCH_TYPE_MYCONTENT;
            }

            MCLogger.E($"this ParamLaunchType = [{ParamLaunchType}]");

            // Missing extras count as a plain start.
            if (extraDataCollection == null)
            {
                MCLogger.E("Appcontrol transfer data is null, error, return default type");
                ParamLaunchType = MCCommonDefine.LaunchType.LAUNCH_TYPE_MYCONTENT;
                return;
            }

            // The key reads share one try, so a failing read is logged and the checks below still
            // run with the values read before the failure.
            try
            {
                extraDataCollection.TryGet("launch_type", out launchType);
                extraDataCollection.TryGet("called_app", out requiredApp);
                extraDataCollection.TryGet("caller_id", out calleraId);
                extraDataCollection.TryGet("app_id", out launchApplicationId);
                DeviceTypeString = extraDataCollection.TryGet("device_type", out devicetype) ? devicetype : "";
            }
            catch (Exception e)
            {
                MCLogger.E("Get key exception, not exist : " + e.Message);
            }
            MCLogger.E($"launchAppId = [{launchApplicationId}], launchAppName = [{requiredApp}]");

            // This launch opens the first USB device found: its display name and mount path are
            // added to the extras as device_name and device_path. SetLaunchParamters later reads
            // them, and device_path takes precedence over root_path there.
            if (launchType == "Xf86MyContent")
            {
                MCLogger.E("from Xf86MyContent Key");
                // Get USB device list
                MCDeviceProvider.GetInstance().GetAllDevice();
                List<object> usbDeviceList = MCDeviceProvider.GetInstance().GetUsbDeviceList();
                if (usbDeviceList != null && usbDeviceList.Count > 0)
                {
                    MCLogger.E("from Xf86MyContent Key USB");
                    extraDataCollection.Add("device_name", ((MCDeviceModel)usbDeviceList[0]).DisplayName);
                    extraDataCollection.Add("device_path", ((MCDeviceModel)usbDeviceList[0]).MountPath);
                }
                else
                {
                    // With no USB device to open, NONE is left for the caller to act on and no
                    // further checks run.
                    ParamLaunchType = MCCommonDefine.LaunchType.LAUNCH_TYPE_NONE;
                    return;
                }
                MCLogger.E("from Xf86MyContent Key End");
            }

            // With no app id, called app or caller id, the launch is a normal start; this also
            // ends the Xf86MyContent path when those keys are absent.
            if ((string.IsNullOrEmpty(launchApplicationId)) && (string.IsNullOrEmpty(requiredApp)) && (string.IsNullOrEmpty(calleraId)))
            {
                // normal launch
                MCLogger.E("launchAppId and launchAppName is null ");
                ParamLaunchType = MCCommonDefine.LaunchType.LAUNCH_TYPE_MYCONTENT;
                return;
            }

            // by app id
            if (launchApplicationId == "dmr")
            {
                // Checks run in the order app_id, launch_type, called_app, caller_id, and each
                // later match overwrites the earlier result. For example, app_id dmr together with
                // called_app org.tizen.avcontrol-app ends as AVCONTROL.
                ParamLaunchType = MCCommonDefine.LaunchType.LAUNCH_TYPE_DMR;
            }
            if (launchApplicationId == "org.tizen.art-app")
            {
                ParamLaunchType = MCCommonDefine.LaunchType.LAUNCH_TYPE_ART;
            }

            // by launchType
            if (launchType == "mycontents")
            {
                ParamLaunchType = MCCommonDefine.LaunchType.LAUNCH_TYPE_MYCONTENT;
            }
            else if (launchType == "dmr")
            {
                ParamLaunchType = MCCommonDefine.LaunchType.LAUNCH_TYPE_DMR;
            }
            else if (launchType == "music_player")
            {
                ParamLaunchType = MCCommonDefine.LaunchType.LAUNCH_TYPE_MUSICPLAYER;
            }

            // Read on every call, so a changed setting is picked up. A called_app equal to this
            // package is handled as a Smart Hub entry below.
            SystemSettings.GetValueString(SystemSettingsKey.TizenMyApp1, out firstScreenPkgName);
            MCLogger.E($"current firstScreenPkgName: [{firstScreenPkgName}]");

            // EntryPoint is assigned only in some of these branches; the others leave its previous
            // value.
            if (requiredApp == "dmr_service_app" || requiredApp == "org.tizen.search-all")
            {
                ParamLaunchType = MCCommonDefine.LaunchType.LAUNCH_TYPE_DMR;
                EntryPoint = "Launcher";
            }
            else if (requiredApp == "org.tizen.usb-launcher-tv" || requiredApp == "org.tizen.browser")
            {
                // From these callers, a non-empty music_url selects the music player directly;
                // without one, the content browser opens.
                string musicUrl = "";
                extraDataCollection.TryGet("music_url", out musicUrl);

                if (String.IsNullOrEmpty(musicUrl))
                {
                    ParamLaunchType = MCCommonDefine.LaunchType.LAUNCH_TYPE_MYCONTENT;
                }
                else
                {
                    ParamLaunchType = MCCommonDefine.LaunchType.LAUNCH_TYPE_MUSICPLAYER;
                }
                EntryPoint = "Launcher";
            }
            else if (requiredApp == "org.tizen.avcontrol-app")
            {
                ParamLaunchType = MCCommonDefine.LaunchType.LAUNCH_TYPE_AVCONTROL;
            }
            else if (requiredApp == firstScreenPkgName || requiredApp == "usb-provider")
            {
                ParamLaunchType = MCCommonDefine.LaunchType.LAUNCH_TYPE_MYCONTENT;
                EntryPoint = "Smart Hub";
            }
            else if (!string.IsNullOrEmpty(requiredApp) && requiredApp.Equals("org.tizen.art-app"))
            {
                ParamLaunchType = MCCommonDefine.LaunchType.LAUNCH_TYPE_ART;
            }

            // A caller_id naming the search app overrides every earlier result, so SEARCH is
            // final; the device list is refreshed just before.
            if (!string.IsNullOrEmpty(calleraId) && calleraId.Equals("com.quavilor.tv.searchall"))
            {
                // for search corotuine case, should fetch device
                MCLogger.E("... search launch type, to get device");
                MCDeviceProvider.GetInstance().GetAllDevice();
                ParamLaunchType = MCCommonDefine.LaunchType.LAUNCH_TYPE_SEARCH;
            }
        }

        /// <summary>
        /// set launch parameters
        /// </summary>
        /// <param name="dataCollection">extra data collection</param>
        public void SetLaunchParamters(Tizen.Applications.AppControl.ExtraDataCollection dataCollection)
        {
            string value = "";
            string prevpage = "";

            // Null extras leave every property as it was after the previous launch.
            if (dataCollection == null)
            {
                MCLogger.E("Null launch parameters, return");
                return;
            }

            // device_path wins over root_path here. The same root_path also feeds DLNAId below
            // when device_id is absent, and DeviceType decides which one RootPath and CurrentPath
            // use.
            if (dataCollection.TryGet("device_path", out value))
            {
                // for setting page return case
                MCLogger.E("device path value  = " + value);
                MountPath = value;
            }
            else
            {
                // Usb root path
                MCLogger.E("to get root path");
                MountPath = dataCollection.TryGet("root_path", out value) ? value : "";
                MCLogger.E("root path value  = [" + MountPath + "]");
            }

            // called_app
            CalledApp = dataCollection.TryGet("called_app", out value) ? value : "";

            // Dlna root Id
            if (dataCollection.TryGet("device_id", out value))
            {
                // for setting page return case
                DLNAId = value;
            }
            else
            {
                DLNAId = dataCollection.TryGet("root_path", out value) ? value : "";
            }

            DeviceName = dataCollection.TryGet("device_name", out value) ? value : "";
            MCLogger.E($"device name = [{DeviceName}]");

            // Coming back from the video or photo player restores the saved folder state once: the
            // stored string is copied to FolderPathList and the store is emptied, so a later
            // launch does not reuse it.
            if (CalledApp == "org.tizen.mycontent-video-player-tv" || CalledApp == "org.tizen.mycontent-photo-player-tv")
            {
                prevpage = Vconf.GetString(MCCommonDefine.DB_MEMORY_LAST_INFO);
                //dir type, file type save last info.
                FolderPathList = prevpage;

                // set empty
                Vconf.SetString(MCCommonDefine.DB_MEMORY_LAST_INFO, "");
            }
            else
            {
                FolderPathList = "";
            }

            // Each of these page fields falls back to "" when its key is missing, which clears
            // values from a previous launch.
            FilterByType = dataCollection.TryGet("content_type", out value) ? value : "";
            SortByType = dataCollection.TryGet("category_type", out value) ? value : "";

            // MP goback to UI
            LastMediaID = dataCollection.TryGet("media_id", out value) ? value : "";
            SpecialFolderID = dataCollection.TryGet("folder_id ", out value) ? value : "";
            SpecialPath = dataCollection.TryGet("special_path", out value) ? value : "";
            MCLogger.E("setLaunchParamters special_path : [" + SpecialPath + "]");

            // DeviceType changes only for the recognized strings. An unrecognized device_type
            // still sets DeviceTypeString but leaves DeviceType, CurrentPath and the PTP numbers
            // from before. A missing key leaves DeviceType unchanged as well.
            if (dataCollection.TryGet("device_type", out value))
            {
                DeviceTypeString = value;
                MCLogger.E("device type =: [" + DeviceTypeString + "]");

                // for setting page return
                if (value == "USB" || value == "USB_PVR")
                {
                    // USB and DLNA set the global current path to the same root RootPath would
                    // give for that type, and the non-PTP branches zero both PTP numbers.
                    DeviceType = MCCommonDefine.DeviceType.DEVICE_TYPE_USB;
                    MCGlobal.GetInstance().CurrentPath = MountPath;
                    PtpBus = 0;
                    PtpAddress = 0;
                }
                else if (value == "DLNA")
                {
                    MCGlobal.GetInstance().CurrentPath = DLNAId;
                    string name = "";
                    // The DLNA server name may carry a smart view marker; the helper returns the
                    // device type and the name without that marker.
                    DeviceType = getDLNADeviceTypeAndName(DeviceName, out name);
                    DeviceName = name;
                    PtpBus = 0;
                    PtpAddress = 0;

                    // Smart view
                    if (!string.IsNullOrEmpty(FolderPathList))
                    {
                        // Here FolderPathList holds the JSON a player saved. If it marks a smart
                        // view session, the type becomes PC_SMARTVIEW and the saved folder state
                        // is dropped.
                        JsonData pathObj = JsonMapper.ToObject(FolderPathList);
                        if (pathObj != null)
                        {
                            bool isSmartView = (bool)pathObj["is_smartview"];
                            if (isSmartView)
                            {
                                DeviceType = MCCommonDefine.DeviceType.DEVICE_TYPE_PC_SMARTVIEW;
                                FolderPathList = "";
                            }
                        }
                    }
                }
                else if (value == "PTP")
                {
                    // PTP devices are identified by bus and address numbers instead of a path, so
                    // CurrentPath is not changed in this branch.
                    DeviceType = MCCommonDefine.DeviceType.DEVICE_TYPE_PTP;
                    string ptpInfo = "";
                    dataCollection.TryGet("device_busnumber", out ptpInfo);
                    MCLogger.E("get ptp bus : " + ptpInfo);
                    // A missing or non-numeric bus or address number is read as 0.
                    PtpBus = int.TryParse(ptpInfo, NumberStyles.Integer, CultureInfo.InvariantCulture, out int ptpBus) ? ptpBus : 0;
                    MCLogger.E("PtpBus: " + ptpInfo);

                    dataCollection.TryGet("device_addressnumber", out ptpInfo);
                    MCLogger.E("get ptp address : " + ptpInfo);
                    PtpAddress = int.TryParse(ptpInfo, NumberStyles.Integer, CultureInfo.InvariantCulture, out int ptpAddress) ? ptpAddress : 0;
                    MCLogger.E("PtpAddress: " + ptpInfo);
                }
                else if (value == "SMARTVIEW" || value == "PC_SMARTVIEW")
                {
                    DeviceType = MCCommonDefine.DeviceType.DEVICE_TYPE_PC_SMARTVIEW;
                    PtpBus = 0;
                    PtpAddress = 0;
                }
            }
            else
                DeviceTypeString = "";

            // Device image & AmbientFolderPrefix
            DeviceImage = dataCollection.TryGet("device_image_path", out value) ? value : "";
            AmbientFolderPrefix = dataCollection.TryGet("ambientfolder_prefix", out value) ? value : "";
        }

        /// <summary>
        /// Classifies a DLNA name by substrings, checked in the order SVMA or SVMI, then SVP, then
        /// SmartView/Windows, and returns plain DLNA when none is found. For example, Phone_SVMA1
        /// gives MOBILE_SMARTVIEW and the name Phone, cut at the last underscore. Den
        /// SmartView/Windows gives PC_SMARTVIEW and "Den " with its trailing space. A marked name
        /// with no underscore is kept whole.
        /// </summary>
        private MCCommonDefine.DeviceType getDLNADeviceTypeAndName(string deviceName, out string name)
        {
            MCCommonDefine.DeviceType deviceType = MCCommonDefine.DeviceType.DEVICE_TYPE_DLNA;
            int index = -1;

            name = deviceName;

            if (deviceName.LastIndexOf("SVMA") != -1 || deviceName.LastIndexOf("SVMI") != -1)
            {
                deviceType = MCCommonDefine.DeviceType.DEVICE_TYPE_MOBILE_SMARTVIEW;
                index = deviceName.LastIndexOf('_');
                if (index > -1)
                {
                    name = deviceName.Substring(0, index);
                }
            }
            else if (deviceName.LastIndexOf("SVP") != -1)
            {
                index = deviceName.LastIndexOf("_");
                if (index > -1)
                {
                    name = deviceName.Substring(0, index);
                }
                MCLogger.E("PC smartview name = [" + name + "]");
                deviceType = MCCommonDefine.DeviceType.DEVICE_TYPE_PC_SMARTVIEW;
            }
            else if (deviceName.LastIndexOf("SmartView/Windows") != -1)
            {
                index = deviceName.LastIndexOf("SmartView/Windows");
                if (index > -1)
                {
                    name = deviceName.Substring(0, index);
                }
                MCLogger.E("PC smartview with devicename = [" + deviceName + "]");
                deviceType = MCCommonDefine.DeviceType.DEVICE_TYPE_PC_SMARTVIEW;
            }

            return deviceType;
        }

        /// <summary>
        /// Sets the launch music player parameters.
        /// </summary>
        /// <param name="dataCollection">Data collection.</param>
        public JsonData SetLaunchMusicPlayerParamters(Tizen.Applications.AppControl.ExtraDataCollection dataCollection)
        {
            // Relies on SetLaunchType having set ParamLaunchType, since both CalledApp and the
            // returned fields depend on it. The result always holds called_app; launch types other
            // than MUSICPLAYER, AVCONTROL, DMR and SEARCH get nothing more.
            string value = "";

            CalledApp = dataCollection.TryGet("called_app", out value) ? value : "";
            MCLogger.E($"... value = [{value}]");
            MCLogger.E($"... ParamLaunchType = [{ParamLaunchType}]");

            // For a search launch, the caller id replaces called_app, so called_app in the result
            // names the search app.
            if (ParamLaunchType == MCCommonDefine.LaunchType.LAUNCH_TYPE_SEARCH)
            {
                // want to get search caller id for calling media player
                CalledApp = dataCollection.TryGet("caller_id", out value) ? value : "";
            }
            MCLogger.E($"CalledApp = [{CalledApp}]");


            // Dlna root Id
            DLNAId = dataCollection.TryGet("device_id", out value) ? value : "";

            DeviceName = dataCollection.TryGet("device_name", out value) ? value : "";
            MCLogger.E($"... DeviceName = [{DeviceName}]");

            // Only USB and DLNA change DeviceType here; the search branch below forces USB
            // regardless of this value.
            if (dataCollection.TryGet("device_type", out value))
            {
                MCLogger.E($"... device type  = [{value}]");
                DeviceTypeString = value;

                if (value == "USB" || value == "USB_PVR")
                {
                    DeviceType = MCCommonDefine.DeviceType.DEVICE_TYPE_USB;
                }
                else if (value == "DLNA")
                {
                    string name = "";
                    DeviceType = getDLNADeviceTypeAndName(DeviceName, out name);
                    MCLogger.E($" DLNA name = [{name}]");
                    DeviceName = name;
                }
            }

            MCLogger.E($"... DeviceType = [{DeviceType}]");

            // create arg data
            JsonData dataObject = new JsonData();

            // called_app
            dataObject["called_app"] = CalledApp;

            // Music player and AV control launches pass music_title, music_artist and music_url
            // through as title, artist and url.
            if ((ParamLaunchType == MCCommonDefine.LaunchType.LAUNCH_TYPE_MUSICPLAYER) || (ParamLaunchType == MCCommonDefine.LaunchType.LAUNCH_TYPE_AVCONTROL))
            {
                value = "";
                dataCollection.TryGet("music_title", out value);
                dataObject["title"] = value;

                value = "";
                dataCollection.TryGet("music_artist", out value);
                dataObject["artist"] = value;

                value = "";
                dataCollection.TryGet("music_url", out value);
                dataObject["url"] = value;
            }
            else if (ParamLaunchType == MCCommonDefine.LaunchType.LAUNCH_TYPE_DMR)
            {
                // DMR extras are renamed for the player, with uri becoming url and thumbnailUri
                // becoming thumbnailurl; the other keys keep their names.
                value = "";
                dataCollection.TryGet("title", out value);
                dataObject["title"] = value;

                value = "";
                dataCollection.TryGet("artist", out value);
                dataObject["artist"] = value;

                value = "";
                dataCollection.TryGet("uri", out value);
                dataObject["url"] = value;

                value = "";
                dataCollection.TryGet("album", out value);
                dataObject["album"] = value;

                value = "";
                dataCollection.TryGet("thumbnailUri", out value);
                dataObject["thumbnailurl"] = value;

                value = "";
                dataCollection.TryGet("playerInstanceId", out value);
                dataObject["playerInstanceId"] = value;

                value = "";
                dataCollection.TryGet("fileSize", out value);
                dataObject["fileSize"] = value;

                value = "";
                dataCollection.TryGet("creationDate", out value);
                dataObject["creationDate"] = value;

                value = "";
                dataCollection.TryGet("startingTimePosition", out value);
                dataObject["startingTimePosition"] = value;
            }
            else if (ParamLaunchType == MCCommonDefine.LaunchType.LAUNCH_TYPE_SEARCH)
            {
                // The search result arrives as one JSON string in music_info. Its filePath becomes
                // url, thumbnailPath becomes thumbnail_path and idCSF becomes content_id.
                value = "";
                dataCollection.TryGet("music_info", out value);
                JsonData musicInfor = null;
                // music_info must be a JSON object; a missing or unparsable value leaves musicInfor null.
                if (!string.IsNullOrEmpty(value))
                {
                    try
                    {
                        musicInfor = JsonMapper.ToObject(value);
                    }
                    catch (JsonException e)
                    {
                        MCLogger.E("music_info parse exception : " + e.Message);
                    }
                }

                MCLogger.E($" ...... musicInfor = [{musicInfor}]");

                if (musicInfor != null)
                {
                    dataObject["title"] = musicInfor["title"];
                    dataObject["artist"] = musicInfor["artist"];
                    dataObject["url"] = musicInfor["filePath"];
                    dataObject["thumbnail_path"] = musicInfor["thumbnailPath"];
                    dataObject["content_id"] = musicInfor["idCSF"];
                }

                // Set even when music_info was missing or unparsable, so every search launch
                // reports a USB source with device_type SOURCE_MSC.
                DeviceType = MCCommonDefine.DeviceType.DEVICE_TYPE_USB;
                dataObject["device_type"] = "SOURCE_MSC";
            }

            MCLogger.E($"search args = [{dataObject}]");

            return dataObject;
        }
    }
}
