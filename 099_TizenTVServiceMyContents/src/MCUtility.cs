/*
 * Gathers helper routines for the content browser into one eagerly created singleton: formatting
 * of dates, sizes and durations, reads of system settings, vconf keys and feature flags, text
 * measuring with throwaway text boxes, checks that decide whether a photo may be copied to the art
 * storage, and launch requests to other apps. Most methods keep no state and log their inputs and
 * results. A few cache values in public fields (MaxArtStorage, ArtUsedSize) or keep values between
 * calls (the window hint ID, the caller name, the last network result). APK installation spans two
 * paths. InstallApk records the package name and raises MCGlobal's ApkInstalling flag, and the
 * package manager events, subscribed in the constructor when APK support is on, are matched
 * against that name. The failure branch of InstallApk and the event handler both check and clear
 * that flag before hiding the progress popup.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.IO;
using Tizen.Multimedia;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.CustomControl;
using TextResources;
using System.Timers;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using System.Threading.Tasks;
using LitJson;
using System.Reflection;
using Tizen.NUI.Binding;
using Tizen.TV.System.Config;
using System.Net.Http;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.Application.Window;

namespace Tizen.TV.Service.MyContents
{
    /// <summary>
    /// The constructor is private and the static field below builds the only instance at type
    /// initialization, so the package event subscriptions in the constructor are made once per
    /// process.
    /// </summary>
    public class MCUtility
    {
        private static MCUtility instance = new MCUtility();

        /// <summary>
        /// Every call returns the same object, so the cached public fields such as MaxArtStorage
        /// and ArtUsedSize are shared by all callers.
        /// </summary>
        public static MCUtility GetInstance()
        {
            return instance;
        }
        //for magnify picture in Preview
        public bool IsEnlarge = false;
        /// <summary>
        /// Package name of the APK being installed. InstallApk writes it before the install starts,
        /// and InstallEventHandler compares each event's PackageId with it so that events for other
        /// packages are ignored. It keeps its last value after an install ends.
        /// </summary>
        private string pkgName = "";
        /// <summary>
        /// Holds the last default-gateway result. GetNetworkStatus overwrites it on each call and
        /// sets it to false on error.
        /// </summary>
        private bool bNetWorkNormal = false;

        /// <summary>
        /// Binary unit sizes used by both size formatters: 1024, 1024² and 1024³ bytes.
        /// </summary>
        private const long KB = 1024;
        private const long MB = 1048576;
        private const long GB = 1073741824;

        /// <summary>
        /// GetDateText overwrites this on every call with the regional calendar setting.
        /// </summary>
        private string sysLanguage;
        private string calledAppName = "";

        /// <summary>
        /// Cache for GetArtAppAvailabelStorage, where 0 means not computed yet. Once computed it
        /// holds 1024 times the selected storage constant, which the log labels KB.
        /// </summary>
        public ulong MaxArtStorage = 0;
        /// <summary>
        /// Cache for GetArtAppUsedSize, where 0 means not computed, so a genuine used size of 0 is
        /// recomputed on every call. Because the field is public, any caller can set it back to 0
        /// to force a fresh reading.
        /// </summary>
        public ulong ArtUsedSize = 0;

        /// <summary>
        /// Auxiliary window hint set by SetWindowHint. windowHintID keeps the ID the window returns
        /// for it, and 0 means the hint has not been added yet.
        /// </summary>
        private const string windowHintKey = "wm.screensaver.reset.allowed";
        private uint windowHintID = 0;

        /// <summary>
        /// Runs once, from the static initializer. Both the install and the update progress events
        /// are routed to InstallEventHandler, so a completed or failed update of the watched
        /// package is handled the same way as an install.
        /// </summary>
        private MCUtility()
        {
            MCLogger.E(string.Format("aot support: [{0}]", MCGlobal.GetInstance().IsAotSupport));
            MCLogger.E(string.Format("MCGlobal.GetInstance().IsApkSupport :[{0}]", MCGlobal.GetInstance().IsApkSupport));
            if (MCGlobal.GetInstance().IsApkSupport)
            {
                MCLogger.E("apk support, register event");
                Tizen.Applications.PackageManager.InstallProgressChanged += InstallEventHandler;
                Tizen.Applications.PackageManager.UpdateProgressChanged += InstallEventHandler;
            }
            MCLogger.E("end");
        }

        /// <summary>
        /// Reads the regional calendar setting on every call and picks a pattern by exact locale
        /// string. Null or empty gives month/day/year, the Korean and the three Chinese locales
        /// give year/month/day, en_US gives month/day/year, and any other locale gives
        /// day/month/year. A slash in a custom date format is the culture's date separator, so the
        /// separator shown follows the current culture.
        /// </summary>
        public string GetDateText(DateTime dt)
        {
            string result = "";

            Tizen.TV.System.Information.SystemSettings.GetValueString(Tizen.TV.System.Information.SystemSettingsKey.RegionalFormatCalendar, out sysLanguage);

            MCLogger.E("sysLanguage: [" + sysLanguage + "]");

            if (string.IsNullOrEmpty(sysLanguage))
            {
                result = string.Format("{0:MM/dd/yyyy}", dt);
            }
            else
            {
                if (sysLanguage.Equals("ko_KR") || sysLanguage.Equals("zh_CN") ||
                    sysLanguage.Equals("zh_HK") || sysLanguage.Equals("zh_TW"))
                {
                    result = string.Format("{0:yyyy/MM/dd}", dt);
                }
                else if (sysLanguage.Equals("en_US"))
                {
                    result = string.Format("{0:MM/dd/yyyy}", dt);
                }
                else
                {
                    result = string.Format("{0:dd/MM/yyyy}", dt);
                }
            }

            return result;
        }

        /// <summary>
        /// Picks the largest unit the size reaches and prints it with two decimals in invariant
        /// culture. Example: 1536 is not below KB and 1536 / MB is 0 in integer division, so it
        /// becomes 1536 / 1024 = 1.5 and is printed "1.50KB". 500 gives "500.00B", and negative
        /// sizes also fall into the byte branch.
        /// </summary>
        public string ConvertSizeToText(long size)
        {
            string result = "";
            double fileSize = 0;

            MCLogger.E(string.Format("size: [{0}]", size));

            if (size < KB)
            {
                result = size.ToString("F2", global::System.Globalization.CultureInfo.InvariantCulture) + "B";
            }
            else if ((size / MB) < 1)
            {
                // The cast to double happens before dividing, so fractions of a unit survive into
                // the two printed decimals.
                fileSize = (double)size / 1024;
				MCLogger.E(string.Format("KB size: [{0}]", fileSize));
				result = fileSize.ToString("F2", global::System.Globalization.CultureInfo.InvariantCulture) + "KB";
            }
            else if ((size / GB) < 1)
            {
                fileSize = (double)size / 1048576;
				MCLogger.E(string.Format("MB size: [{0}]", fileSize));
				result = fileSize.ToString("F2", global::System.Globalization.CultureInfo.InvariantCulture) + "MB";
            }
            else
            {
                fileSize = (double)size / 1073741824;
				MCLogger.E(string.Format("GB size: [{0}]", fileSize));
				result = fileSize.ToString("F2", global::System.Globalization.CultureInfo.InvariantCulture) + "GB";
            }

            MCLogger.E("Convert Size To Text: [" + result + "]");

            return result;
        }
	
        /// <summary>
        /// Builds a spoken form of a byte count passed as text. The number is parsed in invariant
        /// culture, divided by the largest unit it reaches, and printed with two decimals followed
        /// by a localized unit word. For "3145728" the MB branch gives "3.00 " plus the megabyte
        /// word. Null or empty input returns an empty string. Text that is not a number makes
        /// double.Parse throw, and the exception is not caught here.
        /// </summary>
        public string FormatSizeForTTS(string fileSize)
        {
            MCLogger.E("...... fileSize = [" + fileSize  + "]");
            StringBuilder sb = new StringBuilder();
            if(fileSize != null && fileSize.Length > 0)
            {
                double size = double.Parse(fileSize, global::System.Globalization.CultureInfo.InvariantCulture);

                if (size >= GB)
                {
                    MCLogger.E("... G byte");
                    // Numbers are printed with en-US culture, so the decimal point stays a dot
                    // whatever the UI language.
                    sb.Clear().Append((size / GB).ToString("F2",new global::System.Globalization.CultureInfo("en-US"))).Append(" ").Append(TextResources.TextResources.Resources.TV_SID_APPS_CANOV_GIGABYTE);
                }
                else if (size >= MB)
                {
                    MCLogger.E("... M byte");
                    sb.Clear().Append((size / MB).ToString("F2", new global::System.Globalization.CultureInfo("en-US")))
                        .Append(" ")
                        .Append(TextResources.TextResources.Resources.TV_SID_APPS_MEGABYTE);
                }
                else if (size >= KB)
                {
                    MCLogger.E("... byte");
                    sb.Clear().Append((size / KB).ToString("F2", new global::System.Globalization.CultureInfo("en-US"))).Append(" ").Append(TextResources.TextResources.Resources.TV_SID_APPS_KILOBYTE);
                }
                else
                {
                    // Below one KB the suffix is fixed text appended without a space, not a
                    // localized resource.
                    sb.Clear().Append(size.ToString("F2",new global::System.Globalization.CultureInfo("en-US"))).Append("bytes");
                }
            }
            MCLogger.E("...result: "+sb);
            return sb.ToString();
        }

        /// <summary>
        /// When isUhd is true the duration is already in seconds. Otherwise it is in milliseconds
        /// and is divided by 1000, which drops the remainder. Minutes and seconds are zero-padded,
        /// hours are not padded and are left out when zero. Example: 3725000 ms gives 3725 s, which
        /// is hour 1, minute 2, second 5, so "1:02:05". 65000 ms gives "01:05".
        /// </summary>
        public string GetTimeString(long duration, bool isUhd)
        {
            long sec = 0;
            if(isUhd)
            {
                sec = duration;
            }
            else
            {
                sec = duration / 1000;
            }

            long hour = sec / (60 * 60);
            long minute = (sec % (60 * 60)) / 60;
            long second = sec % 60;

            string secondStr = second > 9 ? second.ToString() : "0" + second.ToString();
            string minuteStr = minute > 9 ? minute.ToString() : "0" + minute.ToString();
            string timeStr = hour == 0 ? (minuteStr + ":" + secondStr) : (hour.ToString() + ":" + minuteStr + ":" + secondStr);

            return timeStr;
        }

        /// <summary>
        /// Reads a custom boolean feature flag from system config on every call; nothing is cached.
        /// </summary>
        public bool GetFrameTVFlag()
        {
            MCLogger.E("");
            bool ret = false;
            ret = Tizen.TV.System.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/frame_tv");
            MCLogger.E(string.Format("Get  frame TV Flag : ret = [{0}]", ret));
            return ret;
        }

        /// <summary>
        /// Returns the cached ArtUsedSize when it is non-zero. Otherwise it asks MCThumbStorageUtil
        /// for the space in use and caches that value. Nothing in this method clears the cache, so
        /// later changes in usage are not seen until ArtUsedSize is set back to 0.
        /// </summary>
        public ulong GetArtAppUsedSize(){

            MCLogger.E( " check if the used size of artapp fit for copy or not");
            if (ArtUsedSize != 0)
            {
                MCLogger.E(string.Format("the ArtUsedSize is  = [{0}] MB", ArtUsedSize));
                return ArtUsedSize;
            }           
            //calculate the usedsize, unit is byte
            ulong usedSize = 0;
            usedSize = MCThumbStorageUtil.GetArtAppUsedSpace();

            MCLogger.E(string.Format("the used size is  = [{0}] MB", usedSize));
            ArtUsedSize = usedSize;

            return usedSize;
        }

        /// <summary>
        /// Computes the art storage limit once and caches it in MaxArtStorage. The flash-size
        /// config value selects 4, 8 or 16. The values 8 and 16 are compared with the MCOSDDefines
        /// flash constants to choose a storage constant, and every other case uses 500. The result
        /// is multiplied by 1024, so the fallback gives 512000.
        /// </summary>
        public ulong GetArtAppAvailabelStorage(){

            if (MaxArtStorage != 0)
            {
                MCLogger.E(string.Format("current MaxArtStorage = [{0}]", MaxArtStorage));
                return MaxArtStorage;
            }
            
            ulong ret = 500;
            int flashValue = Tizen.TV.System.Config.system_info.GetCustomInt("com.quavilor/featureconf/flash_size");
            MCLogger.E(string.Format("...... flashValue = [{0}]", flashValue));
            //Defult, external storage
            //0: 4Gbyte
            //1: 8Gbyte
            //2:16Gbyte
            int flashSize = 0;
            // Mapping of the config value: 0 gives 4, 1 gives 8, 2 gives 16, and any other value
            // falls back to 4, which ends in the 500 branch below.
            switch (flashValue)
            {
                case 0:
                    flashSize = 4;
                    break;
                case 1:
                    flashSize = 8;
                    break;
                case 2:
                    flashSize = 16;
                    break;
                default:
                    flashSize = 4;
                    break;
            }

            MCLogger.E(string.Format("...... flashSize = [{0}]", flashSize));
            if (MCOSDDefines.ART_8_FLASH_SIZE == flashSize)
            {
                ret = MCOSDDefines.ART_MAX_8_STORY_MEM;
            }
            else if (MCOSDDefines.ART_16_FLASH_SIZE == flashSize)
            {
                ret = MCOSDDefines.ART_MAX_16_STORY_MEM;
            }
            else
            {
                ret = 500;
            }
            MaxArtStorage = ret * 1024;
            MCLogger.E(string.Format("MaxArtStorage = [{0}] KB", MaxArtStorage));
            return MaxArtStorage;
        }


        /// <summary>
        /// Reads the copy-to-TV support key through the enum cast; system info is queried on every
        /// call.
        /// </summary>
        public bool GetCopySupportFlag()
        {
            bool ret = Tizen.TV.System.Config.system_info.GetBoolean((Tizen.TV.System.Config.SystemInfoKeye)SCFSystemInfoKey.COPY_TO_TV_SUPPORT_FOR_CHINA);
            MCLogger.E(string.Format("GetCopySupportFlag ret: [{0}]", ret));

            return ret;
        }

        public bool GetRecordSupportFlag()
        {
            bool ret = false;
			ret = Tizen.TV.System.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/pvr.pvr_support");
            MCLogger.E(string.Format("Get Record Support Flag: ret = [{0}]", ret));

            return ret;
        }

        /// <summary>
        /// Measures a single-line string. It builds a throwaway TextBox with the single-line style,
        /// sets the point size and text, and reads the width of its UnitSize. The box is disposed
        /// before returning, so every call creates a new control. Unlike GetTextHeightForWidth, the
        /// box is never added to a parent.
        /// </summary>
        public int GetTextWidth(string text,int fontSize)
        {
            int textWidth = 0;
            MCLogger.E("text: [" + text + "]");
            TextBox textView = new TextBox("C_TextBoxSingleLine_01");
            textView.PointSize = fontSize;
            textView.Text = text;
            textView.OverflowOption = 3;
            textWidth = textView.UnitSize.Width;
            MCLogger.E(string.Format("textWidth: [{0}]", textWidth));
            textView.Dispose();
            return textWidth;
        }

        /// <summary>
        /// Measures how tall text becomes when wrapped at a fixed width. A multi-line TextBox gets
        /// the width first, then the text and point size, and is attached to the popup parent while
        /// its height is read. It is then detached and disposed. The starting value of -1 is always
        /// overwritten by the measured height on this path, and the font size defaults to 32.
        /// </summary>
        public int GetTextHeightForWidth(string text,int width,int fontSize = 32)
        {
            MCLogger.E(string.Format("text = [{0}], width = [{1}], fontSize = [{2}]",text,width,fontSize));
            
            int height = -1;
            TextBox textView = new TextBox("C_TextBoxMultiLine_01");
            textView.UnitSizeWidth = width;
            textView.Text = text;
            textView.PointSize = fontSize;
            textView.OverflowOption = 3;
            // The box sits in the popup parent only while its height is read; removing it right
            // after leaves the popup parent's children as they were.
            MCLayoutControl.GetPopupParent().Add(textView);
            height = textView.UnitSize.Height;
            MCLayoutControl.GetPopupParent().Remove(textView);
            textView.Dispose();

            MCLogger.E(string.Format("... textHeight = [{0}]",height));
            return height;
        }

        /// <summary>
        /// Reads the 360 viewing key on every call. convertMediaType calls this once for each 360
        /// photo or video item.
        /// </summary>
        public bool Get360Support()
        {
            bool ret = false;
            ret = Tizen.TV.System.Config.system_info.GetBoolean((Tizen.TV.System.Config.SystemInfoKeye)SCFSystemInfoKey.VIEWCODE_360);
            MCLogger.E(string.Format("ret= [{0}]",ret));

            return ret;
        }

		/// <summary>
		/// Publishes the browser state as JSON in the content-playing-info setting, but only when
		/// the requested status agrees with the status machine. "on" is written only while the
		/// status is BROWSER_ACITVE, and any other status only while it is BROWSER_DEACITVE. In
		/// every other case the method returns without writing. The JSON holds one "browser" object
		/// with app_name, source_type, device_name, and active set to "yes" or "no".
		/// </summary>
		public void WriteMycontentStatus(string status, string deviceName, string deviceType)
        {
            string strValue;
            string activeStr = "no";
            if (status == "on")
            {
                if (MCStatusMachine.GetCurrentStatus() == StatusMachine_Status.BROWSER_ACITVE)
                {
                    activeStr = "yes";
                }
                else
                {
                    return;
                }
            }
            else
            {
                if (MCStatusMachine.GetCurrentStatus() == StatusMachine_Status.BROWSER_DEACITVE)
                {
                    activeStr = "no";
                }
                else
                {
                    return;
                }
            }

            JsonData dataStr = new JsonData();
            dataStr["browser"] = new JsonData();
            dataStr["browser"]["app_name"] = "My Content Browser";
            dataStr["browser"]["source_type"] = deviceType;
            dataStr["browser"]["device_name"] = deviceName;
            dataStr["browser"]["active"] = activeStr;

            strValue = dataStr.ToJson();
            MCLogger.E("set  content_playing_info strValue: [" + strValue + "]");

            // A failed write is logged and swallowed, and the returned status code is not checked.
            try{
                int ret = Tizen.TV.System.Information.SystemSettings.SetValueString(Tizen.TV.System.Information.SystemSettingsKey.ContentPlayingInfo, strValue);
            }catch(Exception ex){
                MCLogger.E("set  content_playing_info error: [" + ex.Message + "]");
            }
            
        }
        /// <summary>
        /// Writes the status string to the MYCONTENTS_STATUS setting. Exceptions are logged and
        /// swallowed, and the return code is not used.
        /// </summary>
        public void SetMycontentsSystermStatus(string status)
        {
            MCLogger.E("status : [" + status + "]");
            int ret = 0;
            try{
                ret = Tizen.TV.System.Information.SystemSettings.SetValueString(Tizen.TV.System.Information.SystemSettingsKey.MYCONTENTS_STATUS, status);
            }catch(Exception ex){
                MCLogger.E("set  mycontent status error: [" + ex.Message + "]");
            }
        }

        /// <summary>
        /// Stores the value as the system's last service. A failure is only logged, with the same
        /// message text as the status setter above.
        /// </summary>
        public void SetSystermLastService(string value)
        {
            MCLogger.E("value : [" + value + "]");
            try
            {
                Tizen.TV.System.Information.SystemSettings.SetValueString(Tizen.TV.System.Information.SystemSettingsKey.LastService, value);
            }catch(Exception ex){
                MCLogger.E("set  mycontent status error: [" + ex.Message + "]");
            }
        }
        

        /// <summary>
        /// Maps channel types to a localized signal word: both air types give the air text, both
        /// cable types give the cable text, and any other type gives an empty string.
        /// </summary>
        public string GetSignalType(MCCommonDefine.ChannelType channelType)
        {
            string result = "";
            switch(channelType)
            {
                case MCCommonDefine.ChannelType.CHANNEL_TYPE_ATV:
                case MCCommonDefine.ChannelType.CHANNEL_TYPE_DTV:
                    result = TextResources.TextResources.Resources.COM_SID_AIR;
                    break;
                case MCCommonDefine.ChannelType.CHANNEL_TYPE_CATV:
                case MCCommonDefine.ChannelType.CHANNEL_TYPE_CDTV:
                    result = TextResources.TextResources.Resources.COM_SID_CABLE;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Groups the same four types by analog versus digital instead. The two analog types return
        /// the fixed text "ATV", the two digital types return the localized DTV text, and other
        /// types return an empty string.
        /// </summary>
        public string getTvMode(MCCommonDefine.ChannelType chanelType)
        {
            string result = "";
            switch(chanelType)
            {
                case MCCommonDefine.ChannelType.CHANNEL_TYPE_ATV:
                case MCCommonDefine.ChannelType.CHANNEL_TYPE_CATV:
                    result = "ATV";
                    break;
                case MCCommonDefine.ChannelType.CHANNEL_TYPE_DTV:
                case MCCommonDefine.ChannelType.CHANNEL_TYPE_CDTV:
                    result = TextResources.TextResources.Resources.COM_SID_DTV;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Maps a device type to a source name. USB and USB_PVR devices give SOURCE_MSC, DLNA and
        /// the two SMARTVIEW types give SOURCE_DLNA, and PTP gives SOURCE_PTP. Unlisted types keep
        /// the SOURCE_MSC default.
        /// </summary>
        public string GetCurrentSource(MCCommonDefine.DeviceType deviceType)
        {
            string result = "SOURCE_MSC";
            switch(deviceType)
            {
                case MCCommonDefine.DeviceType.DEVICE_TYPE_USB:
                case MCCommonDefine.DeviceType.DEVICE_TYPE_USB_PVR:
                    result = "SOURCE_MSC";
                    break;
                case MCCommonDefine.DeviceType.DEVICE_TYPE_DLNA:
                case MCCommonDefine.DeviceType.DEVICE_TYPE_MOBILE_SMARTVIEW:
                case MCCommonDefine.DeviceType.DEVICE_TYPE_PC_SMARTVIEW:
                    result = "SOURCE_DLNA";
                    break;
                case MCCommonDefine.DeviceType.DEVICE_TYPE_PTP:
                    result = "SOURCE_PTP";
                    break;
            }

            return result;
        }
        /// <summary>
        /// Uses the same grouping as GetCurrentSource but returns CSFSourceType values. The three
        /// network types share the single member named in that case, and unlisted types default to
        /// the USB id.
        /// </summary>
        public MCCommonDefine.CSFSourceType GetCurrentSourceInt(MCCommonDefine.DeviceType deviceType)
        {
            MCCommonDefine.CSFSourceType result = MCCommonDefine.CSFSourceType.CSF_EX_USB_ID;
            switch (deviceType)
            {
                case MCCommonDefine.DeviceType.DEVICE_TYPE_USB:
                case MCCommonDefine.DeviceType.DEVICE_TYPE_USB_PVR:
                    result = MCCommonDefine.CSFSourceType.CSF_EX_USB_ID;
                    break;
                case MCCommonDefine.DeviceType.DEVICE_TYPE_DLNA:
                case MCCommonDefine.DeviceType.DEVICE_TYPE_MOBILE_SMARTVIEW:
                case MCCommonDefine.DeviceType.DEVICE_TYPE_PC_SMARTVIEW:
                    result = MCCommonDefine.CSFSourceType.CSF_EX_FACEBOOK_ID;
                    break;
                case MCCommonDefine.DeviceType.DEVICE_TYPE_PTP:
                    result = MCCommonDefine.CSFSourceType.CSF_EX_PTP_ID;
                    break;
            }

            return result;
        }
        
        /// <summary>
        /// Turns a filter key into a tab index: FOLDER 0, VIDEO 1, IMAGE 2, MUSIC 3, PVR 4. An
        /// unknown key also gives 0, the same as FOLDER. A null key throws because Equals is called
        /// on it. Keep this in step with GetViewType, which maps the same keys to view names.
        /// </summary>
        public int GetFilteByIndex(string filterBy)
        {
            int index = 0;
            if (filterBy.Equals("CONTENT-FOLDER"))
            {
                index = 0;
            }
            else if (filterBy.Equals("CONTENT-IMAGE"))
            {
                index = 2;
            }
            else if (filterBy.Equals("CONTENT-MUSIC"))
            {
                index = 3;
            }
            else if (filterBy.Equals("CONTENT-VIDEO"))
            {
                index = 1;
            }
            else if (filterBy.Equals("CONTENT-PVR"))
            {
                index = 4;
            }

            MCLogger.E("get Filter By Index: "+index.ToString());
            
            return index;
        }

        /// <summary>
        /// Maps the same keys to view class names. Unknown keys fall back to the all-content view,
        /// matching index 0 above, and a null key throws.
        /// </summary>
        public string GetViewType(string filterBy)
        {
            if(filterBy.Equals("CONTENT-FOLDER"))
                return "MCAllContentView";
            else if(filterBy.Equals("CONTENT-IMAGE"))
                return "MCPhotoContentView";
            else if(filterBy.Equals("CONTENT-MUSIC"))
                return "MCMusicContentView";
            else if(filterBy.Equals("CONTENT-VIDEO"))
                return "MCVideoContentView";
            else if(filterBy.Equals("CONTENT-PVR"))
                return "MCRecordContentView";
            else
                return "MCAllContentView";
        }

        /// <summary>
        /// Rewrites the scheme prefix. A URL whose first four characters are "http" gets them
        /// replaced with "dlna", so an https prefix becomes dlnas. Any other URL is returned
        /// unchanged. Substring(0, 4) needs at least four characters.
        /// </summary>
        public string HttpChangeToDlna(string strUrl)
        {
            MCLogger.E("before [" + strUrl + "]");
            string strDlnaUrl;
            string strChange = strUrl.Substring(0, 4);
            if(strChange == "http")
            {
                strDlnaUrl = "dlna" + strUrl.Remove(0, 4);
            }
            else
            {
                strDlnaUrl = strUrl;
            }
            MCLogger.E("after [" + strDlnaUrl + "]");
            return strDlnaUrl;
        }

        //dispose component
        public void ComponentDispose(object obj)
        {
            // Detaches a View from its parent first, so the parent no longer holds it when it is
            // disposed. It then calls a public method named Dispose found by reflection, so any
            // object with a parameterless Dispose can be passed. A null object is ignored, and an
            // object without such a method is only detached.
            MCLogger.E("");
            if (null != obj)
            {
                // The as cast gives null for objects that are not Views, and those skip the detach
                // step.
                View objView = obj as View;
                if (objView != null)
                {
                    objView.GetParent()?.Remove(objView);
                }
                Type type = obj.GetType();
                // GetMethod with only a name looks up a public method called Dispose. Invoke with
                // null passes no arguments, which fits a parameterless Dispose.
                MethodInfo mi = type.GetMethod("Dispose");
                if (null != mi)
                {
                    mi.Invoke(obj, null);
                }
            }
        }

        /// <summary>
        /// Reads the default assistant app id from vconf. An empty value or the voice-app id is
        /// replaced with the voice-client id. Any exception during the read also falls back to the
        /// voice-client id, so the result is never empty.
        /// </summary>
        public string GetCurrentDefaultAssistantAppID()
        {
            MCLogger.E("");
            string defaultAppID = string.Empty;
            try
            {
                string vconfAppID = Tizen.TV.System.Vconf.GetString("db/multi-assistant/default_assistant_appid");
                MCLogger.E("vconfAppID = [" + vconfAppID + "]");
                if (vconfAppID == "org.tizen.voice-app" || string.IsNullOrEmpty(vconfAppID))
                {
                    vconfAppID = "org.tizen.voice-client";
                }
                defaultAppID = vconfAppID;
            }
            catch(Exception ex)
            {
                MCLogger.E("exception [" + ex.Message + "]");
                defaultAppID = "org.tizen.voice-client";
            }

            MCLogger.E("defaultAppID = [" + defaultAppID + "]");
            return defaultAppID;
        }

        /// <summary>
        /// Stores a caller name for later reads through GetCalledAppName. It starts as the empty
        /// string.
        /// </summary>
        public void SetCalledAppName(string appname)
        {
            calledAppName = appname;
        }

        public string GetCalledAppName()
        {
            return calledAppName;
        }

        /// <summary>
        /// Translates a container type number into the item type the views use. The invalid, audio,
        /// device, unknown, keep-search-view-state and all-media-list containers, and any number
        /// not listed, leave eItemNone. The 360 photo and video containers become their 360 item
        /// types only when Get360Support is true, and otherwise fall back to plain photo or video.
        /// </summary>
        public MCCommonDefine.ContentItemType convertMediaType(int type)
        {
            MCLogger.E(string.Format(" type = [{0}]",type));
            MCCommonDefine.ContentItemType retType = MCCommonDefine.ContentItemType.eItemNone;
            switch (type)
            {
                case (int)MCCommonDefine.AVContainerType.MC_CONTAINER_INVALID_TYPE:
                    break;
                case (int)MCCommonDefine.AVContainerType.MC_CONTAINER_FOLDER_TYPE:
                    retType = MCCommonDefine.ContentItemType.eItemFolder;
                    break;
                case (int)MCCommonDefine.AVContainerType.MC_CONTAINER_IMAGE_TYPE:
                    retType = MCCommonDefine.ContentItemType.eItemPhoto;
                    break;
                case (int)MCCommonDefine.AVContainerType.MC_CONTAINER_VIDEO_TYPE:
                    retType = MCCommonDefine.ContentItemType.eItemVideo;
                    break;
                case (int)MCCommonDefine.AVContainerType.MC_CONTAINER_AUDIO_TYPE:
                    break;
                case (int)MCCommonDefine.AVContainerType.MC_CONTAINER_MUSIC_TYPE:
                    retType = MCCommonDefine.ContentItemType.eItemMusic;
                    break;
                case (int)MCCommonDefine.AVContainerType.MC_CONTAINER_PVR_TYPE:
                    retType = MCCommonDefine.ContentItemType.eItemPvr;
                    break;
                case (int)MCCommonDefine.AVContainerType.MC_CONTAINER_DEVICE_TYPE:
                case (int)MCCommonDefine.AVContainerType.MC_CONTAINER_UNKNOWN_TYPE:
                    break;
                case (int)MCCommonDefine.AVContainerType.MC_CONTAINER_GROUP_TYPE:
                    retType = MCCommonDefine.ContentItemType.eItemGroup;
                    break;
                case (int)MCCommonDefine.AVContainerType.MC_CONTAINER_UHD_VIDEO_TYPE:
                    retType = MCCommonDefine.ContentItemType.eItemUHDVideo;
                    break;
                case (int)MCCommonDefine.AVContainerType.MC_CONTAINER_SCSA_TYPE:
                    retType = MCCommonDefine.ContentItemType.eItemSCSA;
                    break;
                case (int)MCCommonDefine.AVContainerType.MC_CONTAINER_KEEP_SEARCHVIEWSTATE_TYPE:
                    break;
                case (int)MCCommonDefine.AVContainerType.MC_CONTAINER_UPFOLDER_TYPE:
                    retType = MCCommonDefine.ContentItemType.eItemUpFolder;
                    break;
                case (int)MCCommonDefine.AVContainerType.MC_CONTAINER_EMPTY_TYPE:
                    retType = MCCommonDefine.ContentItemType.eItemEmpty;
                    break;
                case (int)MCCommonDefine.AVContainerType.MC_CONTAINER_360PHOTO_TYPE:
                    if(GetInstance().Get360Support()){
                        retType = MCCommonDefine.ContentItemType.eItem360Photo;
                    }else{
                        retType = MCCommonDefine.ContentItemType.eItemPhoto;
                    }
                    break;
                case (int)MCCommonDefine.AVContainerType.MC_CONTAINER_360VIDEO_TYPE:
                    if(GetInstance().Get360Support()){
                        retType = MCCommonDefine.ContentItemType.eItem360Video;
                    }else{
                        retType = MCCommonDefine.ContentItemType.eItemVideo;
                    }
                    break;
                case (int)MCCommonDefine.AVContainerType.MC_CONTAINER_ALL_MEDIALIST_TYPE:
                    break;
                case (int)MCCommonDefine.AVContainerType.MC_CONTAINER_APK_TYPE:
                    retType = MCCommonDefine.ContentItemType.eItemApk;
                    break;
                case (int)MCCommonDefine.AVContainerType.MC_CONTAINER_DOC_TYPE:
                    retType = MCCommonDefine.ContentItemType.eItemWps;
                    break;
            }
            return retType;
        }

        /// <summary>
        /// Reads a vconf boolean, and a non-zero return code forces false. An exception is logged
        /// and the method carries on with res as it stands, so callers cannot tell a failed read
        /// from a false value.
        /// </summary>
        public bool GetVconfBool(string key)
        {
            bool res = false;
            try
            {
                int ret = Tizen.TV.System.Vconf.GetBool(key, out res);
                if(ret != 0)
                {
                    MCLogger.E("Vconf " + key + " get error!! error type is :" + ret );
                    res = false;
                }
            }
            catch (Exception ex)
            {
                MCLogger.E("get :[" + key + "], error message: [" + ex.Message + "]");
            }

            MCLogger.E(string.Format("... key = [{0}] ... res = [{1}]",key,res));

            return res;
        }

        /// <summary>
        /// Reads a vconf integer. A non-zero return code is only logged, and the value is returned
        /// as GetInt left it, starting from 0. An exception returns -1. IsOOBECompleted depends on
        /// this: anything other than 1, including -1, counts as not agreed.
        /// </summary>
        public int GetVonfInt(string key)
        {
            try
            {
                int value = 0;
                int ret = Tizen.TV.System.Vconf.GetInt(key, out value);
                MCLogger.E("...key : [" + key + "],  ret : " + ret);
                if (ret != 0)
                {
                    MCLogger.E(string.Format("Vconf key = [{0}] get error!! error type is ret =  [{1}]",key,ret));
                }
                MCLogger.E("... key : [" + key + "],  value : " + value);
                return value;
            }
            catch (Exception ex)
            {
                MCLogger.E("... get vconf error : [" + ex.Message + "]");
                return -1;
            }

        }

        /// <summary>
        /// Passes the vconf read straight through with no exception handling, unlike the bool and
        /// int readers, so errors reach the caller.
        /// </summary>
        public string GetVconfString (string key)
        {
            string res = Tizen.TV.System.Vconf.GetString(key);
            MCLogger.E("... key = [" + key + "] ... ret = [" + res + "]");
            return res;
        }

        /// <summary>
        /// Non-photo items are always allowed. Photos are rejected above 33177600 pixels (7680 ×
        /// 4320). Otherwise landscape photos need height/width of at least 3/64, and portrait or
        /// square photos need it at most 21, both checked with integer cross-multiplication.
        /// Example: 6400 × 300 gives 64·300 = 19200 and 3·6400 = 19200, so it passes. A photo 100
        /// wide and 2101 high fails because 2101 &gt; 2100. Null inputs return false. This method
        /// does not check the format or the 180-pixel minimum.
        /// </summary>
        public bool GetItemCopyToTVFlag(MCContentBaseModel itemBase)
        {
            bool bRet = false;
            MCLogger.E("");
            if (null == itemBase)
            {
                MCLogger.E("null itembase, invalid parameter, return");
                return false;
            }
            MCContentModel info = itemBase.ItemData;
            if (null == info)
            {
                MCLogger.E(" null item, invalid parameter, return");
                return false;
            }
            if (info.MediaItemType == MCCommonDefine.ContentItemType.eItemPhoto)
            {
                string srcPath = itemBase.ItemData.FilePath;
                MCLogger.E(" srcPath = " + srcPath);

                try
                {
                    if (info.Height * info.Width > 33177600)
                    {
                        MCLogger.E(string.Format("The maximum available resolution is 7680x4320. Current resolution: <<{0}>>X<<{1}>>", info.Height, info.Width));
                        return false;
                    }

                    if (info.Width > info.Height)
                    {
                        // Cross-multiplying compares 3/64 ≤ height/width without floating point or
                        // a division by zero.
                        if (64 * info.Height >= 3 * info.Width)
                        {
                            MCLogger.E("3/64 <= height/width < 1, art support");
                            bRet = true;
                        }
                    }
                    else
                    {
                        if (info.Height <= 21 * info.Width)
                        {
                            MCLogger.E("1 <= height/width <= 21, art support");
                            bRet = true;
                        }
                    }
                    MCLogger.E(string.Format("art support: [{0}]", bRet));

                }
                catch (Exception ex)
                {
                    MCLogger.E("check copy to tv flag error = " + ex.Message);
                }
            }
            else
            {
                MCLogger.E("...... not photo item");
                bRet = true;
            }
            return bRet;
        }
        /// <summary>
        /// Returns the reason behind a copy decision as a JsonData with support, guideInfor and
        /// disableType, or null when the item or its ItemData is null. For photos the checks run in
        /// this order and stop at the first failure: HEIC or MPO format, more than 7680 × 4320
        /// pixels, either side under 180, then the same aspect limits as GetItemCopyToTVFlag.
        /// Non-photo items get support true with empty texts.
        /// </summary>
        public object GetItemCopyToTVDisabelStr(MCContentBaseModel itemBase)
        {
            JsonData returnData = new JsonData();
            bool support = true;
            string photoGuideInfor = "";
            string copyToTVDisableType = "";
            MCLogger.E("photoGuideInfor = [" + photoGuideInfor + "]");
            if (null == itemBase)
            {
                MCLogger.E("null itembase, invalid parameter, return");
                return null;
            }
            MCContentModel info = itemBase.ItemData;
            if (null == info)
            {
                MCLogger.E(" null item, invalid parameter, return");
                return null;
            }
            if (info.MediaItemType == MCCommonDefine.ContentItemType.eItemPhoto)
            {
                MCLogger.E(string.Format(" ... format = [{0}], with itme index = [{1}]",info.Format,info.Index));
                // Only the all upper-case and all lower-case spellings match, so a format string
                // in mixed case passes this check.
                if (info.Format == "HEIC" || info.Format == "MPO" 
                || info.Format == "heic" || info.Format == "mpo" )
                {
                    returnData["support"] = false;
                    returnData["guideInfor"] = TextResources.TextResources.Resources.COM_SID_THIS_FILE_FORMAT_NOT_SUPPORTED;
                    returnData["disableType"] = "NOT_SUPPORTED_ART_FORMAT";
                    MCLogger.E(string.Format(" heic or  mpo format is not supporteds with itme index = [{0}], return",info.Index));
                    return returnData;
                }

                try
                {
                    if (info.Height * info.Width > 33177600)
                    {
                        MCLogger.E(string.Format("The maximum available resolution is 7680x4320. Current resolution: <<{0}>>X<<{1}>>", info.Height, info.Width));
                        copyToTVDisableType = "NOT_SUPPORTED_ART_RESOLUTION";
                        support = false;
                        returnData["support"] = support;
                        returnData["disableType"] = copyToTVDisableType;
                        returnData["guideInfor"] = photoGuideInfor;
                        return returnData;
                    }

                    // Example: an image 179 wide and 4000 high stops here with
                    // NOT_SUPPORTED_ART_SMALL_RESOLUTION. The guide text has {0} replaced by the
                    // width and {1} by the height, and the ?. chain leaves it null if the resource
                    // text is null.
                    if(info.Height < 180 ||info.Width < 180)
                    {
                        MCLogger.E(string.Format("The Current resolution: <<{0}>>X<<{1}>>", info.Height, info.Width));
                        copyToTVDisableType = "NOT_SUPPORTED_ART_SMALL_RESOLUTION";
                        support = false;
                        returnData["support"] = support;
                        returnData["disableType"] = copyToTVDisableType;
                        returnData["guideInfor"] = TextResources.TextResources.Resources.TV_SID_FRAMETV_MIX_RESOLUTION_ITEM_NOT_SUPPORTED_NEWLINE?.Replace("{0}", info.Width.ToString())?.Replace("{1}", info.Height.ToString());
                        return returnData;                        
                    }

                    // These are the same landscape and portrait limits as GetItemCopyToTVFlag. A
                    // failing ratio sets NOT_SUPPORTED_ART_FORMAT with the unsupported-format
                    // guide text.
                    if (info.Width > info.Height && 64 * info.Height >= 3 * info.Width)
                    {
                        photoGuideInfor = "";
                        MCLogger.E(" 3/64 <= height/width < 1");
                        support = true;
                    }
                    else if (info.Width <= info.Height && info.Height <= 21 * info.Width)
                    {
                        photoGuideInfor = "";
                        MCLogger.E("support format ...... 1 <= height/width <= 21");
                        support = true;
                    }
                    else
                    {
                        copyToTVDisableType = "NOT_SUPPORTED_ART_FORMAT";
                        photoGuideInfor = TextResources.TextResources.Resources.COM_SID_THIS_FILE_FORMAT_NOT_SUPPORTED;
                        support = false;
                    }
                }
                catch (Exception ex)
                {
                    MCLogger.E("[ContentViewBase]selectItems error = " + ex.Message);
                }
            }
            else
            {
                MCLogger.E("...... not photo item");
                photoGuideInfor = "";
                support = true;
            }

            // This shared exit writes the three keys for non-photo items and for photos that
            // passed the early checks, whether or not the aspect check succeeded.
            returnData["support"] = support;
            returnData["guideInfor"] = photoGuideInfor;
            returnData["disableType"] = copyToTVDisableType;
            MCLogger.E("...... end");
            return returnData;
        }

        /// <summary>
        /// Launches the art app with one of two payloads. Type "CopyFinished" adds only
        /// mode=image_copied. Any other type, null included, adds a deeplink JSON (mode, command,
        /// id, content_type) plus mode=deeplink. When ExtraData is null the request goes out
        /// without extras. Launch errors are logged and swallowed.
        /// </summary>
        public void LaunchArtApp(string type)
        {
            MCLogger.E(" deepLink artapp type = " + type);
            try
            {
                Tizen.Applications.AppControl appControl = new Tizen.Applications.AppControl();
                appControl.ApplicationId = "org.tizen.art-app";
                if (appControl.ExtraData != null)
                {
                    if (!string.IsNullOrEmpty(type) && type.Equals("CopyFinished"))
                    {
                        MCLogger.E("copy finished, to send image_copied signal");
                        appControl.ExtraData.Add("mode", "image_copied");
                    }
                    else
                    {
                        JsonData data = new JsonData();
                        data["mode"] = "deeplink";
                        data["command"] = "grid";
                        data["id"] = "MY-C0002";
                        data["content_type"] = "C_MYPHOTOS";
                        Dictionary<string, string> dict = new Dictionary<string, string>();
                        dict.Add("deeplink",
                                 data.ToJson());
                        dict.Add("mode",
                                 "deeplink");
                        foreach (var elem in dict)
                        {
                            MCLogger.E("... deepLink elem.Key = [" + elem.Key + "], elem.Value = [" + elem.Value + "]");
                            appControl.ExtraData.Add(elem.Key, elem.Value);
                        }
                    }
                }
                Tizen.Applications.AppControl.SendLaunchRequest(appControl);
            }
            catch (Exception ex)
            {
                MCLogger.E("exceptin:" + ex);
            }
        }

        /// <summary>
        /// Sets the screensaver-reset hint to true on the window, then calls Screensaver.Reset, so
        /// the hint is in place before the reset.
        /// </summary>
        public void SetScreenSaver()
        {
            MCLogger.E("set window hint");
            SetWindowHint(true);

			MCLogger.E("Reset for ScreenSaver!");
            Screensaver.Reset();
		}

        /// <summary>
        /// Adds the auxiliary hint on first use and keeps the returned ID. Later calls update the
        /// value through that ID instead of adding another hint with the same key.
        /// </summary>
        private void SetWindowHint(bool value)
        {
            string hintValue = value ? "true" : "false";
            if (windowHintID == 0)
            {
                windowHintID = Tizen.NUI.Window.Instance.AddAuxiliaryHint(windowHintKey, hintValue);
            }
            else
            {
                Tizen.NUI.Window.Instance.SetAuxiliaryHintValue(windowHintID, hintValue);
            }
            MCLogger.E(string.Format("Set [{0}] to [{1}] ---> HintID : {2}", windowHintKey, hintValue, windowHintID));
        }

        /// <summary>
        /// Reads the game-screen-monitor product flag from custom config on every call and returns
        /// it as the wheel support answer.
        /// </summary>
        public bool IsWheelSuppot()
        {
            bool ret = false;
            ret = Tizen.TV.System.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/product.is_game_screen_monitor");
            MCLogger.E(string.Format("support = [{0}]", ret));
            return ret;
        }

		/// <summary>
		/// Installs an APK from the media path after rewriting "opt/media" to "mnt/media_rw". It
		/// sets ApkInstalling, reads the package name into pkgName, and then awaits the install. A
		/// zero result is only logged, because the success toast comes from InstallEventHandler. A
		/// non-zero result or an exception clears the flag, hides the popup, shows a failure toast
		/// and records an install_failed KPI event. As an async void method it cannot be awaited,
		/// and callers cannot catch its errors.
		/// </summary>
		public async void InstallApk(string filePath)
        {
            MCLogger.E("file Path = [" + filePath + "]");
            string installFilePath = filePath.Replace("opt/media",
            "mnt/media_rw");

            MCLogger.E("install Path = [" + installFilePath + "]");

            MCGlobal.GetInstance().ApkInstalling = true;
            try
            {
                // The package name is read before the install call starts, and the event handler
                // matches incoming events against it.
                pkgName = Tizen.TV.Application.Android.PackageService.GetApkPackageName(installFilePath);
                MCLogger.E("current installed pkgName = [" + pkgName + "]");
                // Only the install call's own result arrives here. The Completed or Failed package
                // events reach InstallEventHandler separately.
                int ret = await Tizen.TV.Application.Android.PackageService.InstallAsync(installFilePath);
                MCLogger.E(string.Format("android install result ret = [{0}]", ret));
                if(ret == 0)
                {
                    MCLogger.E("Android Install Succeed");
                }
                else
                {
                    MCLogger.E("Android Install Failed");
                    // The handler may already have handled a Failed event and cleared the flag, so
                    // checking it first keeps the popup from being hidden a second time. The toast
                    // and KPI event below run either way.
                    if (MCGlobal.GetInstance().ApkInstalling)
                    {
                        MCLogger.E("fail to install, to hide popup");
                        MCGlobal.GetInstance().ApkInstalling = false;
                        EventMediator.Trigger("HidePopup", null);
                    }
                    MCToastPopupView.Instance.ShowView("P_PopupToast_03", TextResources.TextResources.Resources.TV_SID_CHI_HOME_CCJUL_INSTALLATION_FAILED);
                    apkKpiInfor("install_failed");
                }
            }
            catch (Exception ex)
            {
                MCLogger.E("Install apk error : [" + ex.Message + "]");
                // This path clears the flag and hides the popup without checking the flag first.
                MCGlobal.GetInstance().ApkInstalling = false;
                EventMediator.Trigger("HidePopup", null);
                MCToastPopupView.Instance.ShowView("P_PopupToast_03", TextResources.TextResources.Resources.TV_SID_CHI_HOME_CCJUL_INSTALLATION_FAILED);
                apkKpiInfor("install_failed");
            }
        }

        /// <summary>
        /// Receives install and update progress events for every package and acts only on those
        /// whose PackageId equals pkgName. On Completed it shows the success toast and logs
        /// install_success. On Failed it shows the failure toast and logs install_failed. In both
        /// cases the popup is hidden only if ApkInstalling is still set, and the flag is then
        /// cleared. Other states are only logged.
        /// </summary>
        public void InstallEventHandler(object sender, Tizen.Applications.PackageManagerEventArgs args)
        {
            try
            {
                MCLogger.E("pkgName : [" + pkgName + "]");
                MCLogger.E("pkgId: [" + args.PackageId + "]");
                MCLogger.E(string.Format("pkgType: [{0}]", args.PackageType));
                MCLogger.E(string.Format("progress: [{0}]", args.Progress));
                MCLogger.E(string.Format("eventState: [{0}]", args.State));

                // An empty id is rejected first, so a pkgName that is still empty before any
                // install never matches an event.
                if(string.IsNullOrEmpty(args.PackageId) || pkgName != args.PackageId)
                {
                    MCLogger.E("pkgid is not right,return");
                    return;
                }
                if (args.State == Tizen.Applications.PackageEventState.Completed)
                {
                    MCLogger.E("package install completed.");
                    if(MCGlobal.GetInstance().ApkInstalling)
                    {
                        MCLogger.E("succeed, to hide popup");
                        MCGlobal.GetInstance().ApkInstalling = false;
                        EventMediator.Trigger("HidePopup", null);
                    }
                    MCToastPopupView.Instance.ShowView("P_PopupToast_03", TextResources.TextResources.Resources.TV_SID_CHI_HOME_CCJUL_INSTALLAITON_SUCCEEDED);
                    MCUtility.GetInstance().apkKpiInfor("install_success");
                }
                else if (args.State == Tizen.Applications.PackageEventState.Failed)
                {
                    MCLogger.E("package install failed");
                   
                    if (MCGlobal.GetInstance().ApkInstalling)
                    {
                        MCLogger.E("fail to install in pkg side");
                        MCGlobal.GetInstance().ApkInstalling = false;
                        EventMediator.Trigger("HidePopup", null);
                    }
                    MCToastPopupView.Instance.ShowView("P_PopupToast_03", TextResources.TextResources.Resources.TV_SID_CHI_HOME_CCJUL_INSTALLATION_FAILED);
                    MCUtility.GetInstance().apkKpiInfor("install_failed");
                }
            }
            catch (Exception ex)
            {
                MCLogger.E("Exception Occurred : " + ex.Message);
            }
        }

        /// <summary>
        /// Returns true only when the disclaimer-agree vconf value is exactly 1. A read error gives
        /// -1 from GetVonfInt and so false.
        /// </summary>
        public bool IsOOBECompleted()
        {
            bool isClaimAgree = false;

            int value = MCUtility.GetInstance().GetVonfInt(MCCommonDefine.DB_DISCLAIMER_AGREE);

            MCLogger.E(string.Format("check if download terms, claimAgree : [{0}]", value));

            if (value == 1)
            {
                isClaimAgree = true;
            }
            else
                isClaimAgree = false;

            MCLogger.E(string.Format(" oobe supported : [{0}]", isClaimAgree));

            return isClaimAgree;
        }

        /// <summary>
        /// Parses the authentication vconf value as JSON and treats authStatus 1 as authenticated.
        /// A missing key leaves the status at 0 and gives false. Invalid JSON or an authStatus that
        /// is not an integer throws inside the try and also gives false.
        /// </summary>
        public bool IsAuthenticated()
        {
            bool ret = false;
            try
            {
                string strValue = Tizen.TV.System.Vconf.GetString(MCCommonDefine.DB_AUTHENTICATION);
                MCLogger.E(" authenticated str: " + strValue);
                JsonData jsonInfo = JsonMapper.ToObject(strValue);
                int authenStatus = 0;
                if (jsonInfo != null && jsonInfo.ContainsKey("authStatus"))
                {
                    authenStatus = int.Parse(jsonInfo["authStatus"].ToString(), global::System.Globalization.CultureInfo.InvariantCulture);
                }
                MCLogger.E(string.Format(" authenticate res : {0}",authenStatus));
                ret = (authenStatus ==  1 ? true : false);
            }
            catch (Exception ex)
            {
                ret = false;
                MCLogger.E("check authen error : " + ex.ToString());
            }

            MCLogger.E(string.Format(" ... ret : {0}", ret));
            return ret;
        }

        /// <summary>
        /// Treats the app as installed whenever the downloadable-app lookup does not throw
        /// DownLoadableAppException; the lookup's result is only logged. Exceptions of other types
        /// are not caught and reach the caller.
        /// </summary>
        public bool IsTouYingBaoWpsInstalled()
        {
            MCLogger.E(" ");
            try
            {
                Tizen.TV.DownloadableApplications.AppDB appDB = new Tizen.TV.DownloadableApplications.AppDB();
                var wpsInfor = appDB.GetDownloadableApp(MCCommonDefine.APK_PKG_WPS_DANGBEI);
                MCLogger.E(MCCommonDefine.APK_PKG_WPS_DANGBEI + ", IsNeedUninstall: " + wpsInfor?.IsNeedUninstall);
                return true;
            }
            catch (Tizen.TV.DownloadableApplications.DownLoadableAppException ex)
            {
                MCLogger.E("wps touyingbao is not installed :" + ex.Message);
                return false;
            }
        }

        public void LaunchWpsWithWAS(MCContentModel item)
        {
            MCLogger.Log("");
            try
            {
                if (item == null)
                {
                    MCLogger.E("null item, return");
                    return;
                }
                var appLaunch = new Tizen.TV.DownloadableApplications.AppLaunch();
                Tizen.Applications.AppControl launchRequest = new Tizen.Applications.AppControl();

                launchRequest.ApplicationId = "cn.wps.moffice_i18n_TV";
                MCLogger.Log("launchRequest.ExtraData :" + launchRequest.ExtraData);
                string fileName = "file://" + item.FilePath;
                MCLogger.E("filePath : [" + fileName + "]");
                string uri = fileName.Replace("opt/media", "storage");
                MCLogger.E("open file uri : [" + uri + "]");
                launchRequest.Uri = uri;
                launchRequest.Operation = "android.intent.action.VIEW";

                if (launchRequest.ExtraData != null)
                {
                    launchRequest.ExtraData.Add("CallerId", "com.quavilor.tv.mycontents");
                    launchRequest.ExtraData.Add("RelocateBelowApp", "com.quavilor.tv.mycontents");
                }

                appLaunch.SendLaunchRequest(launchRequest);
            }
            catch(Exception ex)
            {
                MCLogger.Log("was launch wps error :" + ex);
            }
        }

        /// <summary>
        /// Launches the setup wizard app with the view operation and type INITIAL_SETUP. The ?.
        /// operator skips the extra when ExtraData is null, and launch errors are only logged.
        /// </summary>
        public void LaunchOobe()
        {
            MCLogger.Log("to launch oobe");
            try
            {
                Tizen.Applications.AppControl appControl = new Tizen.Applications.AppControl();
                appControl.ApplicationId = "org.tizen.wizard";
                appControl.Operation = "http://tizen.org/appcontrol/operation/view";
                appControl.ExtraData?.Add("type", "INITIAL_SETUP");
                Tizen.Applications.AppControl.SendLaunchRequest(appControl);
            }
            catch (Exception ex)
            {
                MCLogger.E("lauch oobe error : [" + ex.Message + "]");
            }
            MCLogger.Log("ending launch oobe");
        }

        /// <summary>
        /// Launches an app by id with no operation or extras. The AppControl is created outside the
        /// try, so only the send is guarded.
        /// </summary>
        public void SendLaunchRequst(string applicationId)
        {
            MCLogger.E("SendLaunchRequst : " + applicationId);

            Tizen.Applications.AppControl appcontrol = new Tizen.Applications.AppControl();
            appcontrol.ApplicationId = applicationId;
            try
            {
                Tizen.Applications.AppControl.SendLaunchRequest(appcontrol);
            }
            catch (Exception e)
            {
                MCLogger.E("SendLaunchRequest exception e: " + e.ToString());
            }
        }

        /// <summary>
        /// Opens the store app's detail page through its custom URI scheme, activity operation and
        /// default category. This is the same request as DeeplinkToDangbeiApkDetail with the app id
        /// fixed.
        /// </summary>
        public void LaunchWps()
        {
            MCLogger.Log("deeplink to dangbei wps detail view");
            try
            {
                Tizen.Applications.AppControl appControl = new Tizen.Applications.AppControl();
                appControl.ApplicationId = "com.quavilor.dangbeimarket";
                appControl.ExtraData?.Add("CallerId", "com.quavilor.tv.mycontents");
                appControl.Uri = "dangbeistore://appdetail?appID=8200";
                appControl.Operation = "com.quavilor.dangbeimarket.ACTION_ACTIVITY";
                appControl.Category = "android.intent.category.DEFAULT";
                Tizen.Applications.AppControl.SendLaunchRequest(appControl);
            }
            catch(Exception ex)
            {
				MCLogger.E("deeplink dangbei wps detail view error : " + ex.Message);
            }
            MCLogger.Log("deeplink wps detail end");
        }

        /// <summary>
        /// Builds the same store deeplink as LaunchWps but appends the given appId to the detail
        /// URI without encoding it, so the id must already be safe to place in a URI.
        /// </summary>
        public void DeeplinkToDangbeiApkDetail(string appId)
        {
            MCLogger.Log("appId : [" + appId + "]");
            try
            {
                Tizen.Applications.AppControl appControl = new Tizen.Applications.AppControl();
                appControl.ApplicationId = "com.quavilor.dangbeimarket";
                appControl.ExtraData?.Add("CallerId", "com.quavilor.tv.mycontents");
                appControl.Uri = "dangbeistore://appdetail?appID=" + appId;
                MCLogger.Log("appControl.Uri : [" + appControl.Uri + "]");
                appControl.Operation = "com.quavilor.dangbeimarket.ACTION_ACTIVITY";
                appControl.Category = "android.intent.category.DEFAULT";
                Tizen.Applications.AppControl.SendLaunchRequest(appControl);
            }
            catch(Exception ex)
            {
				MCLogger.E("deeplink to dangbei detail view error : " + ex.Message);
            }
            MCLogger.Log("deeplink dangbei detail end");
        }

        /// <summary>
        /// Queries the app store server about a package. The base address comes from the
        /// db/mycontents/appstore_server vconf value, a fixed path and query are appended, then
        /// mtime (milliseconds since the Unix epoch, UTC) and packs set to the parameter, which
        /// hides the pkgName field. The body is returned whatever the status code, and any
        /// exception gives an empty string. Each call creates and disposes its own HttpClient.
        /// Because of ConfigureAwait(false), the code after each await may run off the UI thread.
        /// </summary>
        public async Task<string> GetHttpContentAsync(string pkgName)
        {
            MCLogger.E("get http content, pkgName : ["+pkgName+"]");
            // The store's address (scheme and host, e.g. http://127.0.0.1:8080) is the setting
            // db/mycontents/appstore_server, so a run asks a server on this machine.
            string getUrl = Tizen.TV.System.Vconf.GetString("db/mycontents/appstore_server") + "/dbapinew/acheck.php?packagename=com.quavilor.dangbeimarket&vcode=114&chanel=quavilor";
            
            // Example: 1.5 seconds after the epoch, TotalMilliseconds is 1500 and mtime becomes
            // 1500. Convert.ToInt64 rounds any fractional milliseconds to the nearest whole
            // number.
            TimeSpan ts = global::System.DateTime.UtcNow - new global::System.DateTime(1970, 1, 1, 0, 0, 0, 0);
            long iMSeconds = Convert.ToInt64(ts.TotalMilliseconds);

            getUrl = getUrl + "&mtime="+iMSeconds.ToString();
            getUrl = getUrl + "&packs=" + pkgName;

            MCLogger.E("url : " + getUrl);

            string responseStr = "";
            try
            {
                using(var httpClient = new HttpClient())
                {
                    using (var response = await httpClient.GetAsync(getUrl).ConfigureAwait(false))
                    {
                        MCLogger.E(string.Format("StatusCode:{0}", response.StatusCode));
                        responseStr = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                    }
                }

                MCLogger.E("result : " + responseStr);
                return responseStr;
            }
            catch(HttpRequestException httpEx)
            {
                MCLogger.E(httpEx.Message??"");
                return "";
            }
            catch(Exception ex)
            {
                MCLogger.E("Exception: " + ex.Message);
                return "";
            }
        }

        /// <summary>
        /// Reads the package name from the APK, asks the store server about it, and returns true
        /// only when the parsed reply has the store search key with a non-null value. The package
        /// name read and the parsing sit outside any try, so an exception from either faults the
        /// returned task instead of returning false. After ConfigureAwait(false) the rest of the
        /// method may run off the UI thread.
        /// </summary>
        public async Task<bool> IsInDangbeiAppStore(string apkPath)
        {
            MCLogger.E("apkPath : [" + apkPath + "]");
            bool res = false;
            string curPkgName = Tizen.TV.Application.Android.PackageService.GetApkPackageName(apkPath);
            MCLogger.E(" curPkgName = [" + curPkgName + "]");

            string appInfor = "";
            appInfor = await GetHttpContentAsync(curPkgName).ConfigureAwait(false);
            MCLogger.E("appInfor : [" + appInfor + "]");
            JsonData appData = JsonMapper.ToObject(appInfor);

            bool isListExist = false;
            
            if(appData != null)
            {
                isListExist = appData.ContainsKey(MCCommonDefine.DANGBEI_STOE_SEARCH_KEY);
                MCLogger.E(string.Format("app list infor exist? :[{0}]",isListExist));
                
                if(isListExist)
                {
                    if (appData[MCCommonDefine.DANGBEI_STOE_SEARCH_KEY] != null)
                    {
                        res = true;
                    }
                    else
                    {
                        MCLogger.E("...null app infor");
                        res = false;
                    }
                    
                }
            }
            else
            {
                MCLogger.E("... app data is null");
            }

            MCLogger.E(string.Format("...res :[{0}], true is in dangbei, else not",res));
            return res;
        }
        /// <summary>
        /// Checks four package-management permissions in the APK in a fixed order:
        /// INSTALL_PACKAGES, REQUEST_INSTALL_PACKAGES, DELETE_PACKAGES, REQUEST_DELETE_PACKAGES.
        /// The first check that gives 1 makes the method return 1, and the first that gives -1
        /// makes it return -1. Any other value moves on to the next check. Only when all four give
        /// other values does it return 0, and an exception returns -1. Example: results 0, 0, 1
        /// return 1 without running the fourth check.
        /// </summary>
        public int NeedInstallPrivilege(string apkPath)
        {
            MCLogger.E(" check privilege apkPath : [" + apkPath + "]");
            string installPath = apkPath.Replace("opt/media",
            "mnt/media_rw");
            MCLogger.E(" check privilege installPath : [" + installPath + "]");
            

            // ret is used only on the exception path; ret1 to ret4 feed the final log line.
            int ret = -1;
            int ret1 = -1;
            int ret2 = -1;
            int ret3 = -1;
            int ret4 = -1;
				
			try{
                ret1 = Tizen.TV.Application.Android.PackageService.CheckApkPermission(installPath, "android.permission.INSTALL_PACKAGES");
                MCLogger.E(string.Format("... check PackagePermission.INSTALL_PACKAGES ret1: [{0}]", ret1));
                if (1 == ret1)
                {
                    return 1;
                }
                else if (-1 == ret1)
                {
                    return -1;
                }

                ret2 = Tizen.TV.Application.Android.PackageService.CheckApkPermission(installPath, "android.permission.REQUEST_INSTALL_PACKAGES");
                MCLogger.E(string.Format("... check PackagePermission.REQUEST_INSTALL_PACKAGES ret2: [{0}]", ret2));
                if (1 == ret2)
                {
                    return 1;
                }
                else if (-1 == ret2)
                {
                    return -1;
                }

                ret3 = Tizen.TV.Application.Android.PackageService.CheckApkPermission(installPath, "android.permission.DELETE_PACKAGES");
                MCLogger.E(string.Format("...  check PackagePermission.DELETE_PACKAGES ret3: [{0}]", ret3));
                if (1 == ret3)
                {
                    return 1;
                }
                else if (-1 == ret3)
                {
                    return -1;
                }

                ret4 = Tizen.TV.Application.Android.PackageService.CheckApkPermission(installPath, "android.permission.REQUEST_DELETE_PACKAGES");
                MCLogger.E(string.Format("...  check PackagePermission.REQUEST_DELETE_PACKAGES ret4: [{0}]", ret4));
                if (1 == ret4)
                {
                    return 1;
                }
                else if (-1 == ret4)
                {
                    return -1;
                }

                MCLogger.E(string.Format("....ret1: [{0}], ret2: [{1}], ret3: [{2}], ret4: [{3}],to return 0", ret1, ret2, ret3, ret4));
                return 0;
            }catch(Exception ex){
                ret = -1;
                MCLogger.E("install privileage error : [" + ex.Message + "]");
            }
            MCLogger.E(string.Format("privileage ret : [{0}]",ret));
            return ret;
        }

        /// <summary>
        /// Checks the default gateway through the network profile API, which writes straight into
        /// the bNetWorkNormal field by ref. An exception sets the field to false, so it holds the
        /// latest result after every call.
        /// </summary>
        public bool GetNetworkStatus()
        {
            MCLogger.E("");
            try
            {
                Tizen.TV.Network.TVConnection.NetworkProfileAPIs.ConnProfileCheckDefaultGateway(ref bNetWorkNormal);
                MCLogger.E("bNetWorkNormal = " + bNetWorkNormal.ToString());
            }
            catch(Exception ex)
            {
                MCLogger.E("GetNetworkStatus Exception = " + ex.Message);
                bNetWorkNormal = false;
            }

            return bNetWorkNormal;
            
        }

        /// <summary>
        /// Records an APKINSTALL KPI event whose data holds a single ret field. The install paths
        /// above pass install_success or install_failed.
        /// </summary>
        public void apkKpiInfor(string installResult)
        {
            MCLogger.E("installResult : [" + installResult + "]");
            JsonData data = new JsonData();
            data["ret"] = installResult;
            MCKpiLogger.AddEventLog("APKINSTALL", data);
        }
    }
}
