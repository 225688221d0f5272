/*
 * Holds the app-wide state for the content browser in one eagerly created instance that every
 * caller reaches through GetInstance. The private constructor reads the locale, sets the resource
 * culture, opens the video and photo message ports, builds the localized filter and sort label
 * arrays, and caches several device capability flags. Two string stacks record folder paths and
 * media ids as the user descends into folders, and many public properties carry shared UI and
 * lifecycle flags. The getter methods pick which label array to show from the record-support flag
 * and the launch device type. Several feature checks query system config once and cache the answer
 * in private fields.
 */
using System.Collections.Generic;
using Tizen.Applications;
using TextResources.TextResources;
using Tizen.TV.Service.Settings;
using Tizen.TV.System.Information;
using Tizen.TV.System;
using Tizen.Multimedia.Remoting;
using Tizen.TV.Network.TVConnection;
using Tizen.Applications.Messages;
using System;
using static Tizen.Applications.PackageManager;
using System.Linq;
using Tizen.TV.DownloadableApplications;
using System.Globalization;
using Tizen.Bixby;
namespace Tizen.TV.Service.MyContents
{
    public class MCGlobal
    {
        /// <summary>
        /// Created when the class is first used, so every field below is ready before GetInstance
        /// returns.
        /// </summary>
        private static MCGlobal instance = new MCGlobal();
        /// <summary>
        /// Folder navigation history; the top entry is the folder most recently entered.
        /// </summary>
        private Stack<string> pathStack = new Stack<string>();
        /// <summary>
        /// Media ids pushed in step with navigation; PopMediaId and ClearMediaIdStack empty it.
        /// </summary>
        private Stack<string> mediaIdStack = new Stack<string>();
        /// <summary>
        /// Cached result of GetUIDirection, written by IsOSDReversed.
        /// </summary>
        private bool OSDDirection = false;
        public MessagePort MessagePortInstance;
        public MessagePort PhotoMessagePortInstance;
        /// <summary>
        /// The whole setup sits in one try block, so a failure at any step leaves every later field
        /// at its default (for example null label arrays or IsAotSupport false) and only logs the
        /// message. DlnaInitDone is set before the try so it is defined even then.
        /// </summary>
        private MCGlobal()
        {
            DlnaInitDone = false;
            try
            {
                MCLogger.E("Global constract");
                string language = string.Empty;
                SystemSettings.GetValueString(SystemSettingsKey.LocaleLanguage, out language);

                // The language must be stored on the instance before IsOSDReversed runs further
                // down, since that method reads this.language rather than the local.
                this.language = language;
                // The culture is set before the label arrays are built, so every Resources string
                // below comes out in this language, and getFilterString later compares against
                // strings from the same culture.
                Resources.Culture = new CultureInfo(MCCommonFunction.ToLocalLang(language));
                MCLogger.E("language = [" + language + "], current  Culture: " + Resources.Culture.ToString()); 

                // Both ports are opened and start listening here, once for the process, and stay
                // open as public fields for other classes to use.
                MessagePortInstance = new MessagePort("VIDEO_PLAYER_MESSAGE_PORT", true);
                MessagePortInstance.Listen();
                PhotoMessagePortInstance = new MessagePort("PHOTO_PLAYER_MESSAGE_PORT", true);
                PhotoMessagePortInstance.Listen();
                MCLogger.E("Global init photo message listen port");

                // The filter arrays differ only by which extra entries they carry: the Pvr ones
                // add the recorded label, the Aot ones add the document label, and the Ptp one
                // keeps only all, videos and photos. getFilterByText chooses among them.
                PvrFilterByText = new string[]
                {
                    Resources.SID_ALL_ABBR_FULLTRANSALTION,
                    Resources.COM_SID_VIDEOS,
                    Resources.COM_SID_PHOTOS,
                    Resources.COM_TV_SID_MUSIC,
                    Resources.COM_RECORDED_KR_CONTENT
                };
                PvrAotFilterByText = new string[]
                {
                    Resources.SID_ALL_ABBR_FULLTRANSALTION,
                    Resources.COM_SID_VIDEOS,
                    Resources.COM_SID_PHOTOS,
                    Resources.COM_TV_SID_MUSIC,
                    Resources.COM_RECORDED_KR_CONTENT,
                    Resources.TV_SID_CHI_HOME_CCJUL_DOCUMENT
                };
                FilterByText = new string[]
                 {
                    Resources.SID_ALL_ABBR_FULLTRANSALTION,
                    Resources.COM_SID_VIDEOS,
                    Resources.COM_SID_PHOTOS,
                    Resources.COM_TV_SID_MUSIC
                };
                AotFilterByText = new string[]
                {
                    Resources.SID_ALL_ABBR_FULLTRANSALTION,
                    Resources.COM_SID_VIDEOS,
                    Resources.COM_SID_PHOTOS,
                    Resources.COM_TV_SID_MUSIC,
                    Resources.TV_SID_CHI_HOME_CCJUL_DOCUMENT
                };
                // The Pvr sort list adds a channel entry to title and date; getSortText chooses
                // between the two lists.
                PvrSortText = new string[]
                {
                    Resources.COM_SID_TITLE,
                    Resources.COM_SID_DATE,
                    Resources.COM_SID_CHANNEL_KR_SPACE
                };
                SortText = new string[]
                {
                    Resources.COM_SID_TITLE,
                    Resources.COM_SID_DATE
                };
                PtpFilterByText = new string[]
                {
                    Resources.SID_ALL_ABBR_FULLTRANSALTION,
                    Resources.COM_SID_VIDEOS,
                    Resources.COM_SID_PHOTOS
                };
                IsReversed = IsOSDReversed();
                ReturnKeyFromSource = true;
                PauseType = MCCommonDefine.PauseType.None;
                bool isTTSOn = false;
                // The return code is only logged; IsTTSOn takes whatever value the out parameter
                // holds.
                int ret = Tizen.TV.System.Vconf.GetBool(MCCommonDefine.DB_SETTING_ACCESSIBILITY_TTS, out isTTSOn);
                IsTTSOn = isTTSOn;
                MCLogger.E(string.Format("... ret = [{0}], value = [{1}]", ret, isTTSOn));

                IsAotSupport = Tizen.TV.System.Config.system_info.GetCustomBoolean(MCCommonDefine.FMS_KEY_AOT_SUPORT);
                MCLogger.E(string.Format("... IsAotSupport: [{0}]", IsAotSupport));
                // IsApkSupport is read only on Aot models, so elsewhere it keeps its default of
                // false.
                if (IsAotSupport)
                {
                    int res = -1, apkRet = -1;
                    res = Vconf.GetInt(MCCommonDefine.DB_APK_INSTALL, out apkRet);
                    MCLogger.E(string.Format("... apk res: [{0}], apkRet : [{1}]", res, apkRet));
                    // A stored value of 1 or -1 counts as supported, for example apkRet 1 gives
                    // true while 0 gives false.
                    IsApkSupport = ((1 == apkRet) || (-1 == apkRet)) ? true : false;
                    MCLogger.E(string.Format("check apk end IsApkSupport : [{0}]", IsApkSupport));
                }
                MCLogger.E("...check aot end");
            }
            catch (Exception e)
            {
                MCLogger.E("Global constract error e: [" + e.Message + "]");
            }
        }

        /// <summary>
        /// Returns the same shared object on every call; callers share all of its state.
        /// </summary>
        public static MCGlobal GetInstance()
        {
            return instance;
        }

        public BrowserView MainViewInstance { get; set; }
        public bool NoContentFlag { get; set; } = false;
        public bool HidePopupFlag { get; set; } = true;
        public string CurrentPath { get; set; }
        public string CurrentFilter { get; set; } = "";
        /// <summary>
        /// Name spelled as it stands; other code refers to it by this name.
        /// </summary>
        public string PrevoiusFilter { get; set; } = "";
        public bool FocusFlag { get; set; } = true;

        public bool PowerOff { get; set; } = false;
        public bool Preloading { get; set; } = false;
        public bool IsReversed { get; set; }
        public bool KeyBlock { get; set; } = false;

        public bool IsFirstLaunch { get; set; } = true;
        public bool IsFirstShowMemory { get; set; } = false;
        public bool IsTTSOn { get; set; } = false;
        public bool WaitRefresh { get; set; } = false;

        public int SortByLastIndex { get; set; } = 0;
        public int FilterByLastIndex { get; set; } = 0;

        public int UsbDeviceCount { get; set; } = 0;
        public int ContentCount { get; set; } = 0;

        public bool DeviceRemoveFlag { get; set; } = false;
        public bool DlnaInitDone { get; set; }

        public bool ReturnKeyFromSource { get; set; }
        public bool ApkInstalling { get; set; } = false;
        public MCCommonDefine.PauseType PauseType { set; get; }

        public bool IsAotSupport { get; set; } = false;
        public bool IsApkSupport { get; set; } = false;
        public bool SmartViewFirstEnterFlag { get; set; }
        public bool MouseSupport { get; set; } = false;
        public bool TouchSupport { get; set; } = false;
        public bool UHDFlag { get; set; }

        public bool ambientFolder { get; set; }
        public string language { get; set; }
        public string CurrentUSBId { get; set; } = null;

        private bool wallTVSupport { get; set; } = false;
        private bool musicTVSupport { get; set; } = false;
        private bool touchCheck = false;
        private bool mouseCheck = false;
        private bool checkMusicTVFlag = false;
        private bool checkWallTVFlag = false;

        /// <summary>
        /// Returns true when the locale starts with the Urdu, Persian, Arabic, Hebrew or Central
        /// Kurdish code followed by an underscore, which are right-to-left scripts. For example
        /// "ar_AE" gives true, while a bare "ar" gives false because the underscore is required. A
        /// null language throws, which the constructor's catch absorbs.
        /// </summary>
        private bool GetUIDirection(string language)
        {
            MCLogger.E("GetUIDirection language: [" + language + "]");

            if (language.StartsWith("ur_")
                || language.StartsWith("fa_")
                || language.StartsWith("ar_")
                || language.StartsWith("he_")
                || language.StartsWith("ckb_"))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Records the direction in OSDDirection as well as returning it; the constructor stores
        /// the result in IsReversed.
        /// </summary>
        private bool IsOSDReversed()
        {
            MCLogger.E("IsOSDReversed");

            OSDDirection = GetUIDirection(this.language);
            MCLogger.E(string.Format("IsOSDReversed language = [{0}], OSDDirection: [{1}]",
                this.language, OSDDirection));

            return OSDDirection;
        }

        /*
         * MediaIdStack function
         */
        public void PushMediaId(string id)
        {
            mediaIdStack.Push(id);
        }

        /// <summary>
        /// Returns an empty string when the stack is empty instead of throwing, so callers cannot
        /// tell an empty stack from a pushed empty id.
        /// </summary>
        public string PopMediaId()
        {
            if (mediaIdStack.Count > 0)
            {
                return mediaIdStack.Pop();
            }
            else
            {
                return "";
            }
        }
        /// <summary>
        /// Stack ToArray lists entries top first, so index 0 is the most recently pushed id.
        /// </summary>
        public string[] GetMediaIdArray()
        {
            return mediaIdStack.ToArray();
        }

        public int GetMediaIdStackDepth()
        {
            int dep = mediaIdStack.Count;
            MCLogger.E(string.Format("GetMediaIdStackDepth dep: [{0}]", dep));
            return dep;
        }

        /// <summary>
        /// Unlike PopMediaId this has no empty check, so calling it on an empty stack throws
        /// InvalidOperationException to the caller.
        /// </summary>
        public string PeekMediaIdPath()
        {
            return mediaIdStack.Peek();
        }

        /// <summary>
        /// Pops one entry at a time until the count reaches zero; the end result is the same as
        /// calling Clear.
        /// </summary>
        public void ClearMediaIdStack()
        {
            MCLogger.E("ClearMediaIdStack");

            while (mediaIdStack.Count > 0)
            {
                mediaIdStack.Pop();
            }
            MCLogger.E("ClearMediaIdStack end");
        }

        /// <summary>
        /// Top first: element 0 is the most recently pushed path, the last element the first folder
        /// entered.
        /// </summary>
        public string[] GetFolderPathArray()
        {
            return pathStack.ToArray();
        }

        public void PushPath(string path)
        {
            pathStack.Push(path);
        }

        /// <summary>
        /// On an empty stack Pop throws, and the catch turns that into an empty string plus a log
        /// line.
        /// </summary>
        public string PopPath()
        {
            string path = "";
            try
            {
                path = pathStack.Pop();
            }
            catch (Exception e)
            {
                MCLogger.E("PopPath Exception: [" + e.Message + "]");
            }
            return path;
        }

        /// <summary>
        /// Hands out the live stack rather than a copy, so pushes and pops by the caller change
        /// this object's history directly.
        /// </summary>
        public Stack<string> GetPathStack()
        {
            return pathStack;
        }

        public int GetPathStackDepth()
        {
            int dep = pathStack.Count;
            MCLogger.E(string.Format("GetPathStackDepth dep: [{0}]", dep));
            return dep;
        }

        /// <summary>
        /// Same empty-stack handling as PopPath: it returns "" and logs instead of throwing.
        /// </summary>
        public string PeekPath()
        {
            string path = "";
            try
            {
                path = pathStack.Peek();
            }
            catch (Exception e)
            {
                MCLogger.E("Peek Path exception: [" + e.Message + "]");
            }
            return path;
        }

        public void ClearPathStack()
        {
            MCLogger.E("ClearPathStack");

            while (pathStack.Count > 0)
            {
                pathStack.Pop();
            }
            MCLogger.E("ClearPathStack end");
        }

        /// <summary>
        /// Trims CurrentPath back to just before the last place the given segment occurs, also
        /// dropping the one character in front of it, normally the separator. For example
        /// CurrentPath "/a/b/c" with path "c" gives index 5 and a result of "/a/b". A match at
        /// index 0 or 1 leaves an empty string because of Math.Max. CurrentPath must be set, since
        /// a null value throws here.
        /// </summary>
        public void RemovePath(string path)
        {
            int index = 0;
            index = CurrentPath.LastIndexOf(path);
            MCLogger.E(string.Format("RemovePath index: [{0}]", index));

            // No match leaves CurrentPath as it is.
            if (index < 0)
            {
                return;
            }
            CurrentPath = CurrentPath.Substring(0, Math.Max(0, index - 1));
            MCLogger.E("RemovePath CurrentPath: [" + CurrentPath + "]");
        }

        /// <summary>
        /// True while the status machine is either at its end state or still at its initial state,
        /// meaning the app is not in an active browsing state.
        /// </summary>
        public bool GetTerminateStatus()
        {
            bool flag = false;
            if (MCStatusMachine.GetCurrentStatus() == StatusMachine_Status.MYCONTENT_END ||
                MCStatusMachine.GetCurrentStatus() == StatusMachine_Status.INITIAL)
            {
                flag = true;
            }

            return flag;
        }

        /// <summary>
        /// Checks the device families in order and returns the first match; a type that matches
        /// none falls back to "USB", the same as a real USB device.
        /// </summary>
        public string getDeviceTypeString(MCCommonDefine.DeviceType devType)
        {
            MCLogger.I(string.Format("getDeviceTypeString devType: [{0}]", devType));
            string type = "USB";

            if (MCCommonFunction.IsUSBDevice(devType))
            {
                type = "USB";
            }
            else if (MCCommonFunction.IsDLNADevice(devType))
            {
                type = "DLNA";
            }
            else if (MCCommonFunction.IsSmartViewDevice(devType))
            {
                type = "SMARTVIEW";
            }
            else if (MCCommonFunction.IsPTPDevice(devType))
            {
                type = "PTP";
            }
            return type;
        }

        /// <summary>
        /// Maps a localized filter label back to a fixed English key by comparing it with the
        /// current Resources strings. Null or empty input gives "All", and so does any label not
        /// listed here, such as the document label in the Aot arrays.
        /// </summary>
        public string getFilterString(string filter)
        {
            MCLogger.I("getFilterString filter: [" + filter + "]");
            string ret = "All";

            if (string.IsNullOrEmpty(filter))
            {
                MCLogger.I("null filter, return all");
                return ret;
            }

            if (filter.Equals(Resources.SID_ALL_ABBR_FULLTRANSALTION))
            {
                ret = "All";
            }
            else if (filter.Equals(Resources.COM_SID_VIDEOS))
            {
                ret = "Video";
            }
            else if (filter.Equals(Resources.COM_SID_PHOTOS))
            {
                ret = "Photo";
            }
            else if (filter.Equals(Resources.COM_TV_SID_MUSIC))
            {
                ret = "Music";
            }
            else if (filter.Equals(Resources.COM_RECORDED_KR_CONTENT))
            {
                ret = "Recorded";
            }

            return ret;
        }

        /// <summary>
        /// Returns an empty string for any item type without a case below.
        /// </summary>
        public string getItemTypeString(MCCommonDefine.ContentItemType mediaType)
        {
            MCLogger.I(string.Format("getDeviceTypeString devType: [{0}]", mediaType));
            string typeString = "";

            switch (mediaType)
            {
                case MCCommonDefine.ContentItemType.eItemPhoto:
                    typeString = "Photo";
                    break;

                case MCCommonDefine.ContentItemType.eItem360Photo:
                    typeString = "360photo";
                    break;

                case MCCommonDefine.ContentItemType.eItemVideo:
                    typeString = "Video";
                    break;

                case MCCommonDefine.ContentItemType.eItem360Video:
                    typeString = "360video";
                    break;

                case MCCommonDefine.ContentItemType.eItemMusic:
                    typeString = "Music";
                    break;

                case MCCommonDefine.ContentItemType.eItemUHDVideo:
                    typeString = "UHD";
                    break;

                case MCCommonDefine.ContentItemType.eItemPvr:
                    typeString = "Recorder TV";
                    break;

                case MCCommonDefine.ContentItemType.eItemUpFolder:
                    typeString = "UpFolder";
                    break;

                case MCCommonDefine.ContentItemType.eItemFolder:
                    typeString = "Folder";
                    break;
            }
            return typeString;
        }
        /// <summary>
        /// Filled once by the constructor in the culture active then; the getters return these same
        /// array objects, so a caller that edits an element changes it for everyone.
        /// </summary>
        public string[] SortText;
        public string[] FilterByText;
        public string[] AotFilterByText;
        public string[] PvrFilterByText;
        public string[] PvrAotFilterByText;
        public string[] PtpFilterByText;
        public string[] PvrSortText;

        /// <summary>
        /// Record support on a USB device picks a Pvr list, a PTP device picks the short Ptp list,
        /// and everything else gets the plain list; in the Pvr and plain cases IsAotSupport adds
        /// the document entry. For example a USB launch with record support on an Aot model returns
        /// PvrAotFilterByText with six entries.
        /// </summary>
        public string[] getFilterByText()
        {
            MCLogger.E("getFilterByText");
            MCLogger.E(string.Format(" IsAotSupport = [{0}]", IsAotSupport));
            string[] text;
            if (MCUtility.GetInstance().GetRecordSupportFlag()
                    && MCCommonFunction.IsUSBDevice(MCLaunchParamters.GetInstance().DeviceType))
            {
                if (IsAotSupport)
                {
                    text = PvrAotFilterByText;
                }
                else
                {
                    text = PvrFilterByText;
                }
            }
            else if (MCCommonFunction.IsPTPDevice(MCLaunchParamters.GetInstance().DeviceType))
            {
                text = PtpFilterByText;
            }
            else
            {
                if (IsAotSupport)
                {
                    text = AotFilterByText;
                }
                else
                {
                    text = FilterByText;
                }
            }

            return text;
        }

        /// <summary>
        /// Uses the same record support and USB test as getFilterByText, so the channel sort entry
        /// appears only when the Pvr filter lists do.
        /// </summary>
        public string[] getSortText()
        {
            MCLogger.E("getSortText");
            string[] text;
            if (MCUtility.GetInstance().GetRecordSupportFlag()
                 && MCCommonFunction.IsUSBDevice(MCLaunchParamters.GetInstance().DeviceType))
            {
                text = PvrSortText;
            }
            else
            {
                text = SortText;
            }

            return text;
        }

        /// <summary>
        /// Groups DLNA with both smart view device types, all read from the launch parameters.
        /// </summary>
        public bool DLNADeviceFlag()
        {
            if ((MCLaunchParamters.GetInstance().DeviceType == MCCommonDefine.DeviceType.DEVICE_TYPE_DLNA)
                || (MCLaunchParamters.GetInstance().DeviceType == MCCommonDefine.DeviceType.DEVICE_TYPE_MOBILE_SMARTVIEW)
                || (MCLaunchParamters.GetInstance().DeviceType == MCCommonDefine.DeviceType.DEVICE_TYPE_PC_SMARTVIEW))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The result is cached through touchCheck, but only the final path below sets it, so calls
        /// that returned true earlier query the config again on the next call. A pensee product is
        /// treated as touch capable outright. Product type 4 with LFD touch support takes the touch
        /// enable setting. Every other case, including an exception, ends at the bottom with false
        /// and marks the check done.
        /// </summary>
        public bool IsTouchSupport()
        {
            try
            {
                MCLogger.Log(string.Format("Check whether it support touch. : {0}",TouchSupport));
                if(touchCheck)
                {
                    MCLogger.Log( "checked status. return.");
                    return TouchSupport;
                }
                bool penseeSupport = Tizen.TV.System.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/pensee_support");
                MCLogger.Log("pensee_support = " + penseeSupport);
                if(penseeSupport)
                {
                    MCLogger.Log( "This is Flip product, support touch.");
                    TouchSupport = true;
                    return true;
                }
                int productType = Tizen.TV.System.Config.system_info.GetCustomInt("com.quavilor/featureconf/product.product_type");
                MCLogger.Log("ProductType = "+ productType);
                if ((productType == 0x04) && !penseeSupport)
                {
                    bool lfdSupport = Tizen.TV.System.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/lfd_touch_support");
                    MCLogger.Log("lfd_touch_support = " + lfdSupport);
                    if(!lfdSupport)
                    {
                        MCLogger.Log( "This is LFD model and not support touch functional!");
                        TouchSupport = false;
                        return false;
                    }
                    bool touchEnable = false;
                    Tizen.TV.System.Vconf.GetBool("db/menu/system/touch_control/touch_enable", out touchEnable);
                    MCLogger.Log("touchEnable = " + touchEnable);
                    // When touchEnable is false the code falls through to the end, which records
                    // false and marks the check done.
                    TouchSupport = touchEnable;                    
                    if (touchEnable == true)
                    {
                        MCLogger.Log("This is LFD model and support touch.");
                        return true;
                    }
                }
            }
            catch (Exception e)
            {
                TouchSupport = false;
                MCLogger.Log("Exception e = " + e.Message);
            }
            TouchSupport = false;
            touchCheck = true;
            return false;
        }

        /// <summary>
        /// Smart monitor products and Aot models report mouse support; any other product, or an
        /// exception while reading config, records false. Every path that reaches a decision sets
        /// mouseCheck, so later calls return the cached MouseSupport without reading config again.
        /// </summary>
        public bool IsMousePointingSupport()
        {
            try
            {
                if( mouseCheck)
                {
                    MCLogger.Log( string.Format( "mouse is checked, MouseSupport : {0}",MouseSupport));
                    return MouseSupport;
                }
                bool smartMonitorSupport = Tizen.TV.System.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/product.smart_monitor_feature_support");                
                MouseSupport = smartMonitorSupport;
                MCLogger.Log("mouseSupport: "+smartMonitorSupport);                
                if (smartMonitorSupport)
                {
                    MCLogger.Log("This is Smart Monitor product,  need support Mouse Pointing.");
                    mouseCheck = true;
                    return true;
                }
				
                if(IsAotSupport) {
                    MCLogger.Log("support mouse in aot model");
                    MouseSupport = true;
                    mouseCheck = true;
                    return true;
                }
            }
            catch (Exception e)
            {
                MCLogger.Log("exception : " + e.ToString());
            }
            MouseSupport = false;
            mouseCheck = true;
            return false;
        }

        /// <summary>
        /// Success is judged only by whether the lookup throws: a returned app object of any value
        /// gives true and any exception gives false; the object itself is not examined.
        /// </summary>
        public bool IsInstalledApp(string appID)
        {
            MCLogger.E("appID = " + appID);
            try
            {
                AppDB db = new AppDB();
                DownloadableApp app = db.GetDownloadableApp(appID);
                return true;
            }
            catch (Exception exception)
            {
                MCLogger.E(string.Format("GetAppInfo Exception: [{0}]", exception));
                return false;
            }
        }

        /// <summary>
        /// Reads the wall feature flag once; an exception counts as false, and either way the
        /// answer is cached for every later call.
        /// </summary>
        public bool IsWallTV()
        {
            MCLogger.E("");
            if (checkWallTVFlag)
            {
                MCLogger.E(string.Format("wallTVSupport : {0}", wallTVSupport));
                return wallTVSupport;
            }

            try
            {
                wallTVSupport = Tizen.TV.System.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/the_wall_support");
            }
            catch (Exception e)
            {
                wallTVSupport = false;
                MCLogger.E("exception: [" + e.Message + "]");
            }
            checkWallTVFlag = true;
            MCLogger.E(string.Format("... wallTVSupport : {0}", wallTVSupport));

            return wallTVSupport;
        }

        /// <summary>
        /// The USB and wall checks return false without setting the cache flag, so a later call
        /// with a USB device on a non-wall TV still reaches the installed-app check. Once that
        /// check has run, the cached result is returned for any device type passed afterwards.
        /// </summary>
        public bool IsSupportMusicTV(MCCommonDefine.DeviceType deviceType)
        {
            MCLogger.E("");
            if (checkMusicTVFlag)
            {
                MCLogger.E(string.Format("checked musicTVSupport : {0}", musicTVSupport));
                return musicTVSupport;
            }

            bool result = false;
            if (!MCCommonFunction.IsUSBDevice(deviceType))
            {
                MCLogger.E("not USB, not support MusicTV");
                return result;
            }

            if(IsWallTV())
            {
                MCLogger.E("it is wall TV, not support MusicTV");
                return result;
            }

            try
            {
                MCLogger.E("Package ID : [com.quavilor.tv.tunestationcs-dev2]");
                // The installed-app check decides support only after the device is known to be USB
                // and the TV is not a wall model.
                if (IsInstalledApp("3201903018086"))
                {
                    result = true;
                }
                else
                {
                    result = false;
                }
                MCLogger.E(string.Format("ret: [{0}]", result));
            }
            catch (Exception e)
            {
                MCLogger.E("error : [" + e.Message + "]");
                result = false;
            }
            musicTVSupport = result;
            checkMusicTVFlag = true;
            MCLogger.E(string.Format("... musicTVSupport : {0}", musicTVSupport));

            return musicTVSupport;
        }
    }
}
