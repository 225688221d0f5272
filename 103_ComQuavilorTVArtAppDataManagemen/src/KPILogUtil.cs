/*
 * Gathers the values that usage-event logs carry and sends those logs to the platform event logger
 * under an art or ambient service name. SendTVKPILog picks the service name from a KPIServiceType,
 * which GetKPIServiceType derives from the device's lifestyle type, and SendArtOnlyKPILog lets
 * only the art type through. Static setters record the caller app, the current and previous page
 * and several group tags; the getters later read that shared state, so they return null or empty
 * until the matching setter has run. Other helpers read membership, versions, content sizes, panel
 * and sensor data, and map enums to the strings placed in log fields.
 */
using System.Linq;
using System.Collections.Generic;
using System.IO;

using Tizen.Applications;

using Tizen.TV.System.Screen;
using Tizen.TV.System.Avoc;
using Tizen.TV.System.Videoenhancer;
using VideoenhancerEnum = Tizen.TV.System.Videoenhancer.VideoenhancerEnum;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    /// <summary>
    /// Mostly static helpers; only the two Send methods need an object, reached through Instance
    /// because the constructor is private.
    /// </summary>
    public class KPILogUtil
    {
        public static KPILogUtil Instance { get; } = new KPILogUtil();

        /// <summary>
        /// Cache for GetSensorName; it is kept once a SensorUtil lookup returns non-null, so a null
        /// result is looked up again on the next call.
        /// </summary>
        private static string kpiSensorName = null;

        /// <summary>
        /// Static, so one value serves the whole process; SetCallerAppID replaces it and
        /// GetCallerAppPageName maps it to a page name.
        /// </summary>
        static string callerAppID;
        static string currentPage;
        /// <summary>
        /// Written only by SetPreviousPage; SetCurrentPage never moves the old current page here,
        /// so callers must update both.
        /// </summary>
        static string previousPage;
        
        /// <summary>
        /// previousGroupTag is appended after the deep-link names in GetPreviousGroupTag, and
        /// lastGroupTag after that in GetPreviousGroupTagAddLastGroupTag.
        /// </summary>
        static string previousGroupTag;
        static string lastGroupTag;
        /// <summary>
        /// A '|'-separated list; GetPreviousGroupTag treats each part as a category ID and swaps in
        /// its English name.
        /// </summary>
        static string deepLinkGroupTag;
        
        public const string FullScreenPageName = "Fullscreen";
        public const string PreviewPageName = "Preview";

        /// <summary>
        /// SendTVKPILog uses ambientServiceName only for KPIServiceType.Ambient and this name for
        /// every other value.
        /// </summary>
        private readonly string artServiceName = "23_artstore";
        private readonly string ambientServiceName = "23_ambient";

        private KPILogUtil()
        {
            ArtLog.E("Create KPILog Instance");
        }

        /// <summary>
        /// Sends one usage event to the service of the given type (the art store's or ambient's).
        /// </summary>
        public void SendTVKPILog(KPIServiceType type, string eventName, string category, string data)
        {
            string serviceName = type == KPIServiceType.Ambient ? ambientServiceName : artServiceName;
            // The result code is written to the debug log but not returned, since the method is
            // void.
            int ret = Tizen.TV.Logger.Logger.AddEventLogSync(serviceName, eventName, category, data);
            ArtLog.I($"{serviceName} {category} {eventName} ret : {ret}");
        }

        /// <summary>
        /// Sends an event that only the art service keeps: for any other service type it is dropped.
        /// </summary>
        public void SendArtOnlyKPILog(KPIServiceType type, string eventName, string category, string data)
        {
            // Any value other than Art, not just Ambient, makes this return without sending.
            if (type != KPIServiceType.Art)
            {
                ArtLog.I($"{category} is an art only log, not sent for {type}");
                return;
            }
            SendTVKPILog(type, eventName, category, data);
        }

        public enum AccessDeviceTypes
        {
            Remote,
            Voice,
            Mobile,
            Motion,
            Light,
            // names the art UI (067) uses
            Bixby,
        }

        /// <summary>
        /// Keys cover Remote through Light only; Bixby has no entry, so
        /// DicAccessDevice[AccessDeviceTypes.Bixby] throws KeyNotFoundException while TryGetValue
        /// returns false.
        /// </summary>
        public static Dictionary<AccessDeviceTypes, string> DicAccessDevice = new Dictionary<AccessDeviceTypes, string>()
        {
            {AccessDeviceTypes.Remote, "remote" },
            {AccessDeviceTypes.Voice, "voice" },
            {AccessDeviceTypes.Mobile, "mobile" },
            {AccessDeviceTypes.Motion, "motion" },
            {AccessDeviceTypes.Light, "light" },
        };

        /// <summary>
        /// Maps the launching app's ID to the page name logged for it; two IDs share "Home", and an
        /// ID not listed gets no page name.
        /// </summary>
        public static Dictionary<string, string> DicCallerAppID = new Dictionary<string, string>()
        {
            {"com.quavilor.tv.home.art", "Home" },
            {Config.Define.ApplicationID.CSFSApp, "Home" },
            {"com.quavilor.tv.searchall", "Search" },
        };

        public enum ContentType
        {
            Art,
            Ambient,
            MyPhoto,
            SubCategory,
            AlphabetList,
            Image,
            Video,
            // names the art UI (067) uses
            FrameArtist,
            Grid,
            Photo,
        }

        /// <summary>
        /// FrameArtist, Grid and Photo have no entry here, so indexer lookups of them throw
        /// KeyNotFoundException.
        /// </summary>
        public static Dictionary<ContentType, string> DicContentType = new Dictionary<ContentType, string>()
        {
            {ContentType.Art, "art" },
            {ContentType.Ambient, "ambient" },
            {ContentType.MyPhoto, "myphoto" },
            {ContentType.SubCategory, "sub_category" },
            {ContentType.AlphabetList, "alphabet_list" },
            {ContentType.Image, "image" },
            {ContentType.Video, "video" }
        };

        public enum ExitBy
        {
            None,
            HomeKey,
            ExitKey,
            ReturnKey,
            Mobile,
            Voice,
            QuickInfo,
            Detail,
            // names the art UI (067) uses
            Back,
            Bixby,
            EXIT,
            HOME,
            POWER_OFF,
            RETURN,
            RemocomAndHome,
            Routine,
            ServiceHub,
        }

        /// <summary>
        /// Only None through Detail have entries; members from Back onward throw
        /// KeyNotFoundException with the indexer.
        /// </summary>
        public static Dictionary<ExitBy, string> DicExitBy = new Dictionary<ExitBy, string>()
        {
            {ExitBy.None, "N/A" },
            {ExitBy.HomeKey, "homekey" },
            {ExitBy.ExitKey, "exitkey" },
            {ExitBy.ReturnKey, "returnkey" },
            {ExitBy.Mobile, "mobile" },
            {ExitBy.Voice, "voice" },
            {ExitBy.QuickInfo, "quickinfo" },
            {ExitBy.Detail, "detail" },
        };

        public enum NextStatus
        {
            None,
            TV,
            LifeStyleHome,
            Content,
            FTE,
            // names the art UI (067) uses
            ArtHome,
            /// <summary>
            /// An alias with the same numeric value as LifeStyleHome, so DicNextStatus gives
            /// "lifestylehome" for either name.
            /// </summary>
            LifestyleHome = LifeStyleHome,
            ROUTINE,
            SAME_CONTENT,
        }

        /// <summary>
        /// ArtHome has no entry, so looking it up with the indexer throws KeyNotFoundException.
        /// </summary>
        public static Dictionary<NextStatus, string> DicNextStatus = new Dictionary<NextStatus, string>()
        {
            {NextStatus.None,"N/A" },
            {NextStatus.TV,"tv" },
            {NextStatus.LifeStyleHome, "lifestylehome" },
            {NextStatus.Content, "content" },
            {NextStatus.FTE, "fte" },
        };

        /* Membership */
        public static string GetMembershipKPIString()
        {
            // Checked first, so a device in an auto free trial logs "free_trial" whatever the
            // subscription query reports.
            if (DataAutoFreeTrial.Instance.IsAutoFreeTrialStatus())
            {
                return "free_trial";
            }

            // When GetSubscribeStatus returns false, or sets subscribeStatus to false, control
            // falls through to "non_member".
            if (DataManager.Instance.GetSubscribeStatus(out bool subscribeStatus))
            {
                if (subscribeStatus == true)
                {
                    return "member";
                }
            }

            return "non_member";
        }

        /* AppVersion */
        public static string GetAppVersionString()
        {
            string appVersion = Config.APP_VERSION;

            string installedArtHomeAppVersion = string.Empty;

            try
            {
                // Reads the installed version of the art home package; any exception from the
                // lookup gives "NA" instead.
                Package package = PackageManager.GetPackage("com.quavilor.tv.coba.art");

                // A null package leaves the version null, which the concatenation below prints as
                // nothing, giving "ArtHome:|ArtApp:" followed by the app version.
                installedArtHomeAppVersion = package?.Version;
            }
            catch
            {
                installedArtHomeAppVersion = "NA";
            }

            // With a package version of 1.0.5 and an APP_VERSION of 2.3.1 this returns
            // "ArtHome:1.0.5|ArtApp:2.3.1".
            return "ArtHome:" + installedArtHomeAppVersion + "|ArtApp:" + appVersion;
        }

        /* BYTE(long) To MBYTE(string) */
        public static string GetMbyteString(long size)
        {
            // Integer division truncates: 5,767,168 bytes (5.5 MiB) gives "5", and anything under
            // 1,048,576 gives "0".
            return (size / 1024 / 1024).ToString();
        }

        /* Content Size */
        public static long GetTotalSize(List<Content> list, int count)
        {
            long totalSize = 0;

            // Sums the first count entries; an index past the list end throws inside the try, is
            // logged and adds nothing, so a too-large count just sums the entries that exist.
            for (int i = 0; i < count; i++)
            {
                try
                {
                    Content content = list[i];
                    // A FileSize that parses as a number is used as is; otherwise the file at
                    // ImagePath is measured on disk.
                    if (NumericUtil.TryParse(content.FileSize, out long size))
                    {
                        totalSize += size;
                    }
                    else
                    {
                        // FileInfo.Length throws if the file does not exist; the catch below logs
                        // it and that item adds zero.
                        FileInfo fileInfo = new FileInfo(content.ImagePath);
                        totalSize += fileInfo.Length;
                    }
                }
                catch (System.Exception e)
                {
                    ArtLog.I(e.ToString());
                }
            }

            ArtLog.E("size = " + totalSize.ToString());

            return totalSize;
        }

        public static long GetTotalSize(List<string> list, int count)
        {
            long totalSize = 0;

            for (int i = 0; i < count; i++)
            {
                try
                {
                    // Each string is the key for an ImagePath lookup in DBControl, and the file
                    // found there is measured; any failure skips just that entry.
                    DBControl.Instance.GetContentValue(out string path, "ImagePath", list[i]);
                    FileInfo fileInfo = new FileInfo(path);
                    totalSize += fileInfo.Length;
                }
                catch (System.Exception e)
                {
                    ArtLog.I(e.ToString());
                }
            }

            ArtLog.E("size = " + totalSize.ToString());

            return totalSize;
        }

        /* Rotate or Not */
        public static string GetRotateKPIString()
        {
            // "Y" when the panel reports portrait mode, "N" otherwise.
            if (PanelInfo.IsPortraitMode())
            {
                return "Y";
            }

            return "N";
        }

        /* Current Time */
        public static string GetCurrentLocalTime()
        {
            System.DateTime time = System.DateTime.Now;
            System.DateTime localTime = time.ToLocalTime();

            // ToString uses the current culture's default date and time format, so the text
            // differs between locales.
            return localTime.ToString();
        }

        /* Ambient Settings */
        public static int GetBrightness()
        {
            // Returns 0 when the setting cannot be read, which a caller cannot tell from a real 0;
            // the string getters below return null instead.
            if (ArtScreenAPI.GetPictureSetting(ScreenManagerAmbientPictureSetting.Brightness, out int brightness))
            {
                return brightness;
            }
            return 0;
        }

        public static int GetColortone()
        {
            if (ArtScreenAPI.GetPictureSetting(ScreenManagerAmbientPictureSetting.Colortone, out int colortone))
            {
                return colortone;
            }
            return 0;
        }

        public static string GetSaturation()
        {
            if (ArtScreenAPI.GetPictureSetting(ScreenManagerAmbientPictureSetting.Saturation, out int saturation))
            {
                return saturation.ToString();
            }
            return null;
        }

        public static string GetColorR()
        {
            if (ArtScreenAPI.GetPictureSetting(ScreenManagerAmbientPictureSetting.ColorR, out int red))
            {
                return red.ToString();
            }
            return null;
        }

        public static string GetColorG()
        {
            if (ArtScreenAPI.GetPictureSetting(ScreenManagerAmbientPictureSetting.ColorG, out int green))
            {
                return green.ToString();
            }
            return null;
        }

        public static string GetColorB()
        {
            if (ArtScreenAPI.GetPictureSetting(ScreenManagerAmbientPictureSetting.ColorB, out int blue))
            {
                return blue.ToString();
            }
            return null;
        }

        /* Sensor KPI */
        public static string GetSensorName()
        {
            if (kpiSensorName == null)
            {
                kpiSensorName = SensorUtil.GetMotionSensorName();
            }
            return kpiSensorName;
        }

        public static string GetSensorSupportedKPIString()
        {
            if (SensorUtil.IsMotionSensorSupported())
            {
                return "Y";
            }

            return "N";
        }

        /* CallerAppID */
        public static void SetCallerAppID(string appID)
        {            
            ArtLog.I("SetCallerAppID : " + appID);
            callerAppID = appID;
        }

        public static string GetCallerAppPageName()
        {
            // Stays empty when no caller ID was set; TryGetValue overwrites it with null when the
            // ID is not in DicCallerAppID, so an unknown caller yields null.
            string appID = string.Empty;
            if (callerAppID != null)
            {
                DicCallerAppID.TryGetValue(callerAppID, out appID);
            }
            return appID;
        } 

        /* CurrentPage */
        public static void SetCurrentPage(string pageName)
        {
            ArtLog.I("SetCurrentPage : " + pageName);
            currentPage = pageName;
        }

        public static void SetPreviousPage(string pageName)
        {
            ArtLog.I("SetPreviousPage : " + pageName);
            previousPage = pageName;
        }

        public static void SetDeepLinkGroupTag(string groupTag)
        {
            ArtLog.I("SetDeepLinkGroupTag " + groupTag);
            deepLinkGroupTag = groupTag;
        }

        public static string GetCategoryEnglishName(string categoryID)
        {
            // The name comes back through the out parameter, and whatever DBControl leaves there
            // is returned as is.
            DBControl.Instance.GetCategoryEnglishName(out string text, categoryID);
            return text;
        }

        public static string GetCurrentPage()
        {
            ArtLog.E("GetCurrentPage : " + currentPage);
            return currentPage;
        }

        public static string GetPreviousPage()
        {
            ArtLog.E("GetPreviousPage : " + previousPage);
            return previousPage;
        }

        public static void SetPreviousGroupTag(string groupTag)
        {
            ArtLog.I("SetPreviousGropTag : " + groupTag);
            previousGroupTag = groupTag;
        }

        public static void SetLastGroupTag(string groupTag)
        {
            ArtLog.I("SetLastPreviousGroupTag : " + groupTag);
            lastGroupTag = groupTag;
        }

        public static string GetPreviousGroupTag()
        {
            // Split never returns null, so only a null deepLinkGroupTag leads to the empty list
            // below.
            var deepLinkGropTags = deepLinkGroupTag?.Split('|')?.ToList();
            var currentTapList = deepLinkGropTags ?? new List<string>();
            // Each part is looked up by category ID and kept as it is when no English name exists;
            // "c1|c2" with c1 named "Nature" and c2 unnamed gives "Nature|c2".
            var currentTapNames = string.Join("|", currentTapList.Select(tag =>
            {
                string englishTag = GetCategoryEnglishName(tag);
                return !string.IsNullOrEmpty(englishTag) ? englishTag : tag;
            }));

            ArtLog.I("deepLinkGroupTag : " + deepLinkGroupTag + " , groupTag : " + currentTapNames + " , previousGroupTag : " + previousGroupTag);

            // Reached when the joined names are empty, such as when deepLinkGroupTag is null;
            // previousGroupTag is then preferred over the raw deep-link value.
            if (string.IsNullOrEmpty(currentTapNames))
            {
                if (!string.IsNullOrEmpty(previousGroupTag))
                {
                    return previousGroupTag;
                }
                else
                {
                    return deepLinkGroupTag;
                }
            }
            
            if (!string.IsNullOrEmpty(previousGroupTag))
            {
                // Continuing the example, a previousGroupTag of "Popular" makes the result
                // "Nature|c2|Popular".
                currentTapNames = currentTapNames + "|" + previousGroupTag;
            }

            ArtLog.I("GetPreviousGroupTag = " + currentTapNames);
            return currentTapNames;
        }
        
        public static string GetPreviousGroupTagAddLastGroupTag()
        {
            string groupEnglishName = GetPreviousGroupTag();

            ArtLog.I("groupEnglishName : " + groupEnglishName + " , lastGroupTag : " + lastGroupTag);

            // lastGroupTag is added only when both parts are non-empty; "Nature|c2|Popular" with
            // lastGroupTag "Recent" gives "Nature|c2|Popular|Recent", while an empty or null base
            // is returned alone.
            if (string.IsNullOrEmpty(groupEnglishName) || string.IsNullOrEmpty(lastGroupTag))
            {
                return groupEnglishName;
            }
            else
            {
                return groupEnglishName + "|" + lastGroupTag;
            }

        }

        public static void GetAvocColorSensorInfo(out Tizen.TV.System.Avoc.LibavocEnum.AvocColorSensorInfos sensorInfo)
        {
            Avocd.AvocGetColorSensorInfoLibaveBypass(out sensorInfo);
        }

        public static void GetVideoenhancerColorSensorInfo(out VideoenhancerEnum.VEPPIColorSensorInfo_t sensorInfo)
        {
            sensorInfo = default(VideoenhancerEnum.VEPPIColorSensorInfo_t);
            Videoenhancer.CsVeGetColorsensorInfo(out sensorInfo);
        }

        public static KPIServiceType GetKPIServiceType()
        {
            // Every lifestyle type other than Frame counts as Ambient, so only Frame devices
            // resolve to the art service.
            return SystemInfoUtil.LifeStyleType != LifeStyleTypes.Frame ? KPIServiceType.Ambient : KPIServiceType.Art;
        }

        public static ContentType GetContentType(Content content)
        {
            // The MyPhoto tests run before the ambient test, so content matching both is logged as
            // MyPhoto; they are substring tests, and a null attribute fails them through ?. and ==
            // true.
            if (content.RootAttribute?.Contains("photo") == true
                || content.Attribute?.Contains("userdefinedbg") == true
                || content.IsMyPhotoContentType())
            {
                return ContentType.MyPhoto;
            }

            if (content.IsAmbientContentType())
            {
                return ContentType.Ambient;
            }

            // Anything not matched above counts as Art.
            return ContentType.Art;
        }

        public static string GetRelType(ContentDefine.ContentType type)
        {
            // Rebuilt on every call; any enum value without an entry falls back to
            // KPIContentType.None, which is "N/A".
            Dictionary<ContentDefine.ContentType, string> relTypeMap = new Dictionary<ContentDefine.ContentType, string>();

            // ContentType 저장소 타입 따라 rel_type 값을 반환해야 함
            relTypeMap[ContentDefine.ContentType.Preinstall] = KPIContentType.Artwork;
            relTypeMap[ContentDefine.ContentType.Server] = KPIContentType.Artwork;
            relTypeMap[ContentDefine.ContentType.USB] = KPIContentType.MyPhoto;
            relTypeMap[ContentDefine.ContentType.Mobile] = KPIContentType.MyPhoto;
            relTypeMap[ContentDefine.ContentType.RelatedPhoto] = KPIContentType.Image;
            relTypeMap[ContentDefine.ContentType.RelatedVideo] = KPIContentType.Video;
            relTypeMap[ContentDefine.ContentType.LimitedExhibition] = KPIContentType.Artwork;
            // Progressing and Invalid are logged as myphoto, the same as USB and Mobile.
            relTypeMap[ContentDefine.ContentType.Progressing] = KPIContentType.MyPhoto;
            relTypeMap[ContentDefine.ContentType.Invalid] = KPIContentType.MyPhoto;

            string type_str = KPIContentType.None;
            if (relTypeMap.TryGetValue(type, out string relType))
            {
                type_str = relType;
            }

            ArtLog.I($"{type}({type_str})");
            return type_str;
        }
    }

    /// <summary>
    /// Plain data holder whose members are all strings, including Width and Height;
    /// default(ContentInfo) leaves every property null, and assignment copies the whole value.
    /// </summary>
    public struct ContentInfo
    {
        public string ContentID { get; set; }

        public string MatteID { get; set; }
        public string PortraitMatteID { get; set; }

        public string Width { get; set; }
        public string Height { get; set; }
    }
}
