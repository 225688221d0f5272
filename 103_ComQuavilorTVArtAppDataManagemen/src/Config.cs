/*
 * Gathers the art app's constants and device-derived settings into one static class: platform
 * directory variables, app directory paths, file-name prefixes, resource paths, application and
 * store identifiers, and a few device queries. Path strings are built once, when the nested Path
 * class is first touched, by joining fields declared above them, so declaration order is what lets
 * each one see its parts. Device facts come from SystemInfoUtil, LifestyleCapability and
 * FSConfigAdapter. Flash size is queried on every read, while the first-screen app and chipset
 * strings are cached in static fields after the first non-empty answer. Resource lookups use a
 * fixed package name unless a caller passes one.
 */
using System;
using System.IO;
using Tizen.Applications;
using Tizen.System;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.UIFW.UIConfig;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class Config
    {
        public const string ContentProviderID = "d2d-provider";
        /// <summary>
        /// Only echoes ART_APP_VERSION, which nothing here assigns, so it stays null until some
        /// caller sets that property.
        /// </summary>
        public static string APP_VERSION
        {
            get { return Config.ART_APP_VERSION; }
        }

        /// <summary>
        /// Forwards to FLASH_SIZE_INFO without caching, so every read queries the system again.
        /// </summary>
        public static Define.FlashSize FLASH_SIZE
        {
            get { return Config.FLASH_SIZE_INFO; }
        }

        public static string ART_APP_VERSION { get; set; }

        public static Define.FlashSize FLASH_SIZE_INFO
        {
            // The cast maps the numeric result by underlying value, so 0 gives Flash_4G and 1
            // gives Flash_8G; a number outside 0 to 4 gives an unnamed value that matches no
            // member.
            get { return (Define.FlashSize)SystemInfoUtil.GetFlashSize(); }
        }

        /// <summary>
        /// All fields here are static readonly and run in textual order on first access. Data,
        /// Resource and SharedTrusted read Application.Current, so if that is null at that moment
        /// type initialization fails and every later access throws TypeInitializationException.
        /// </summary>
        public class Path
        {
            public static readonly string TZ_SYS_DATA = PlatformConfig.GetEnv("TZ_SYS_DATA");
            public static readonly string TZ_SYS_SHARE = PlatformConfig.GetEnv("TZ_SYS_SHARE");
            public static readonly string TZ_SYS_HOME = PlatformConfig.GetEnv("TZ_SYS_HOME");
            public static readonly string TZ_SYS_RW_APP = PlatformConfig.GetEnv("TZ_SYS_RW_APP");
            public static readonly string TZ_SYS_RO_SHARE = PlatformConfig.GetEnv("TZ_SYS_RO_SHARE");

            /// <summary>
            /// Interpolation adds no separators: DownloadContentPrePath writes "data/" straight
            /// after SharedTrusted, so these base directories supply their own trailing slash or
            /// the joined paths run together.
            /// </summary>
            public static readonly string Data = Application.Current.DirectoryInfo.Data;
            public static readonly string Resource = Application.Current.DirectoryInfo.Resource;
            public static readonly string SharedTrusted = Application.Current.DirectoryInfo.SharedTrusted;

            /// <summary>
            /// ArtApp can be null through its null-conditional read; a null interpolates as empty,
            /// giving TZ_SYS_DATA followed by "//".
            /// </summary>
            public static readonly string PreinstalledContentPrePath = $"{Config.Path.TZ_SYS_DATA}/{Define.ApplicationID.ArtApp}/";
            public static readonly string DownloadContentPrePath = $"{Config.Path.SharedTrusted}data/";
            /// <summary>
            /// GetPreinstalledContentDirectory reads PreinstalledContentPrePath, which works only
            /// because that field is declared above. Moved below, it would still be null here and
            /// the result would be a bare "preinstalled_contents/" with no root.
            /// </summary>
            public static readonly string PreinstalledContentDirectory = Config.GetPreinstalledContentDirectory();

            public static readonly string DownloadContentDirectoryName = "download_contents";
            /// <summary>
            /// Yields SharedTrusted + "data/download_contents" with no trailing slash;
            /// OriginalImagePreFix below adds it, while the thumbnail directory keeps its own
            /// slash.
            /// </summary>
            public static readonly string DownloadContentDirectory = $"{Config.Path.DownloadContentPrePath}{Config.Path.DownloadContentDirectoryName}";

            public static readonly string DownloadThumbnailContentDirectoryName = "download_thumbnail_contents";
            public static readonly string DownloadThumbnailContentDirectory = $"{Config.Path.DownloadContentPrePath}{Config.Path.DownloadThumbnailContentDirectoryName}/";
            public static readonly string OriginalImagePreFix = $"{Config.Path.DownloadContentDirectory}/";
            /// <summary>
            /// Appending an identifier such as 42 gives
            /// ".../download_thumbnail_contents/small_thumb_42"; the large prefix works the same
            /// way.
            /// </summary>
            public static readonly string SmailThumbnailPreFix = $"{Config.Path.DownloadThumbnailContentDirectory}small_thumb_";
            public static readonly string LargeThumbnailPreFix = $"{Config.Path.DownloadThumbnailContentDirectory}large_thumb_";

            /// <summary>
            /// These two are bare name fragments with no directory part.
            /// </summary>
            public static readonly string PartnerThumbnailPreFix = "partner_";
            public static readonly string AutoFreeTrialImagePreFix = "auto_free_trial_";

            public static readonly string RecoveredPreinstallDirectoryName = "recovered_preinstall_contents";
            /// <summary>
            /// The directory is rooted at SharedTrusted, but the three Recovered prefixes below
            /// start from the directory name only, so they are relative paths.
            /// </summary>
            public static readonly string RecoveredPreinstallDirectory = $"{Config.Path.SharedTrusted}{Config.Path.RecoveredPreinstallDirectoryName}";
            public static readonly string RecoveredOriginalImagePreFix = $"{Config.Path.RecoveredPreinstallDirectoryName}/";
            public static readonly string RecoveredSmailThumbnailPreFix = $"{Config.Path.RecoveredPreinstallDirectoryName}/small_thumb_";
            public static readonly string RecoveredLargeThumbnailPreFix = $"{Config.Path.RecoveredPreinstallDirectoryName}/large_thumb_";
            public static readonly string MyPhotoDirectory = $"{Config.Path.DownloadContentPrePath}my_photo/";
            public static readonly string EdenImageDirectory = $"{Config.Path.DownloadContentPrePath}eden/";
            public static readonly string SpotlightImageDirectory = $"{Config.Path.DownloadContentPrePath}spotlight/";
            /// <summary>
            /// Repeats the ContentProviderID value as a literal, so changing that constant does not
            /// change this path.
            /// </summary>
            public static readonly string CossImageDirectory = $"{Config.Path.MyPhotoDirectory}coss/d2d-provider/d2d/";

            public static readonly string Fullscreen = $"{Config.Path.DownloadContentPrePath}fullscreen.jpg";
            public static readonly string FullscreenPreview = $"{Config.Path.DownloadContentPrePath}fullscreen_pre.jpg";

            /// <summary>
            /// Resolved once during initialization through the single-argument overload, so all
            /// these resource paths are looked up under the fixed package name.
            /// </summary>
            public static readonly string DefaultResourcePath = Config.GetResourcePath("");
            public static readonly string DefaultFullscreen = Config.GetResourcePath(@"art/ArtDefaultFullScreen.jpg");
            public static readonly string DisneyDefaultFullscreen = Config.GetResourcePath(@"art/DisneyDefaultFullScreen.jpg");
            public static readonly string DefaultFullscreenComposedPortrait = Config.GetResourcePath(@"art/ArtDefaultFullScreenPortrait.jpg");
            public static readonly string DisneyDefaultFullscreenComposedPortrait = Config.GetResourcePath(@"art/DisneyDefaultFullScreenPortrait.jpg");
            public static readonly string DefaultSmallThumbnail = Config.GetResourcePath(@"art/small_thumb.jpg");
            public static readonly string DisneyDefaultSmallThumbnail = Config.GetResourcePath(@"art/disney_small_thumb.jpg");
            public static readonly string MigrationNotificationIcon = Config.GetResourcePath(@"frame_notification_icon_artmode.svg");

            public static readonly string EdenViewThumbnailPreFix = $"{Config.Path.EdenImageDirectory}edenViewThumbnail";
            public static readonly string EdenViewImageTypePreFix = $"{Config.Path.EdenImageDirectory}EdenViewImage";

            public static readonly string FullScreenInfo = $"{Config.Path.SharedTrusted}data/FullscreenInfo";
            public static readonly string ArtBootFilePath = $"{Config.Path.SharedTrusted}art_boot";

            public static readonly string AmbientBlackBG = Config.GetResourcePath("ambient/wallpaper/lifestyle_wallpaper_3840_27_black.jpg");

            /// <summary>
            /// Flag files sit directly under SharedTrusted; FlashResetFlagPath instead lives under
            /// TZ_SYS_HOME and inserts its own slash.
            /// </summary>
            public static readonly string AutoFreeTrialResetFlag = $"{Config.Path.SharedTrusted}auto_free_trial_reset_flag";
            public static readonly string LifestyleHomeResetFlag = $"{Config.Path.SharedTrusted}lifestyle_home_reset_flag";

            public static readonly string PowerOffGuideFlag = $"{Config.Path.SharedTrusted}lifestyle_poweroff_guide_flag";
            public static readonly string FlashResetFlagPath = $"{Config.Path.TZ_SYS_HOME}/owner/share/artapp_flashreset_flag";
        }

        public static string GetResourcePath(string fileName)
        {
            // Uses the fixed package name "org.tizen.art-app" rather than ApplicationID.ArtApp,
            // which is read from the running application.
            return Tizen.TV.UIFW.UIConfig.ResourceUtility.GetResourcePath("org.tizen.art-app", fileName);
        }

        /// <summary>
        /// Lets a caller resolve a resource that belongs to another package.
        /// </summary>
        public static string GetResourcePath(string packageName, string fileName)
        {
            return Tizen.TV.UIFW.UIConfig.ResourceUtility.GetResourcePath(packageName, fileName);
        }

        public class Define
        {
            public class TaskName
            {
                public const string Data = "ArtDataManager";
                public const string Server = "ArtServerManager";
                public const string Mobile = "ArtMobileManager";
                public const string ServerPost = "ArtServerPostManager";
            }

            public class LaunchContentExtraData
            {
                public static readonly string ViewControlDataType = "viewcontrol";
                public static readonly string NotHandleViewControl = "notHandle";
            }

            public class ApplicationID
            {
                /// <summary>
                /// Read once from the running application; it stays null if ApplicationInfo is
                /// null.
                /// </summary>
                public static readonly string ArtApp = Tizen.Applications.Application.Current.ApplicationInfo?.ApplicationId;
                /// <summary>
                /// Holds the first non-empty first-screen answer so later reads skip the
                /// FSConfigAdapter call.
                /// </summary>
                private static string csfsApp = null;  //cache
                public static string CSFSApp
                {
                    get
                    {
                        try
                        {
                            // An empty or null answer is not treated as cached, so the next read
                            // asks FSConfigAdapter again.
                            if (string.IsNullOrEmpty(csfsApp))
                            {
                                string CSFSAppValue;
                                FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.FIRSTSCREENTYPE, out CSFSAppValue);
                                ArtLog.E("FirstScreenType : " + CSFSAppValue);
                                csfsApp = CSFSAppValue;
                            }

                            return csfsApp;
                        }
                        catch (Exception e)
                        {
                            // On failure the getter returns null and leaves the cache as it was,
                            // so a later read retries.
                            ArtLog.Exception(e);
                            return null;
                        }
                    }
                }

                public const string Billing = "com.quavilor.tv.CSBilling";
                public const string Browser = "org.tizen.browser";
                public const string ChannelSearch = "org.tizen.channel-search";
                public const string HomeSetting = "org.tizen.homesetting";
                public const string PhotoPlayerTv = "org.tizen.photo-player-tv";
                public const string CSFSArtApp = "com.quavilor.tv.home.art";
                public const string SWU = "org.tizen.tv.swu";
                public const string Store = "com.quavilor.tv.store";
                public const string TvViewer = "org.tizen.tv-viewer";
                public const string Wizard = "org.tizen.wizard";
                public const string WelcomeMode = "org.tizen.welcome-mode";
                public const string VideoPlayerTv = "org.tizen.video-player-tv";
                public const string VoiceApp = "org.tizen.voice-app";
                public const string VoiceClient = "org.tizen.voice-client";
                public const string MyContentsApp = "com.quavilor.tv.mycontents";
                public const string SearchApp = "com.quavilor.tv.searchall";
                public const string SysPopup = "org.tizen.alert-syspopup";
                public const string ContentImageApp = "com.quavilor.tv.contentimageapp";
                public const string AmbientSupport = "com.quavilor.tv.ambient-support";
                public const string AmbientFte = "com.quavilor.tv.ambientfte";
                public const string Bouroullec = "com.quavilor.tv.nui-bouroullec-app";
                public const string FirePlace = "com.quavilor.tv.cinemagraph-firePlace";
                public const string AutoGallery = "com.quavilor.tv.autolayout-tpl";
                public const string LightGrid = "com.quavilor.tv.lightgrid-tpl";
                public const string Tlog = "com.quavilor.tv.tlog-app";
                public const string BMPlayer = "org.tizen.bmplayer";
                public const string VoiceAssistantMusic = "com.quavilor.tv.voiceassistant-music";
                public const string SmarthubConnectionTest = "org.tizen.smarthub-connection-test";
                public const string NetworkSetting = "org.tizen.NetworkSetting-Tizen"; 
                public const string Workspace = "com.quavilor.tv.coba.pconscreen"; 
                public const string VirtualRemote = "com.quavilor.tv.virtual-remote";
                public const string ArtHome = "com.quavilor.tv.coba.art"; 
                public const string FunctionOsd = "org.tizen.function-osd";
            }

            public class StoreID
            {
                public const string AutoGallery = "3201909019150";
                public const string LightHouse = "3202208028275";
                public const string Bouroullec = "3201812017568";
                public const string LightGrid = "3201807016696";
                public const string Blossom = "3202107024480";
                public const string Tlog = "3202206027638";
            }

            public class SourceStorage
            {
                public const string Butterfly = "FTV";
            }

            public class SourceID
            {
                public const string Butterfly = "2021_LUXO_Butterfly";
            }

            public class MetaData
            {
                public const string KeyResetMyPhoto = "AmbientContentAppResetMyPhoto";
                public const string KeyResetMyPhotoFilePath = "AmbientContentAppResetMyPhotoFilePath";
                public const string KeyUseNetwork = "http://quavilor.com/tv/metadata/use.network";
                public const string ValueTrue = "true";
                public const string KeyTouchSupport = "AmbientContentTouchSupport";
            }

            public class PlatformVersion
            {
                public const float Tizen55 = 5.5f;
                public const float Tizen60 = 6.0f;
                public const float Tizen65 = 6.5f;
                public const float Tizen70 = 7.0f;
            }

            /// <summary>
            /// Underlying values 0 to 4 follow declaration order, and FLASH_SIZE_INFO casts into
            /// exactly these positions, so reordering or inserting members changes which size a
            /// number maps to.
            /// </summary>
            public enum FlashSize
            {
                Flash_4G,
                Flash_8G,
                Flash_16G,
                Flash_32G,
                Flash_64G
            }
        }

        public static bool IsFrame8GFlash
        {
            get
            {
                // True only when both hold: the flash size is Flash_8G and the lifestyle type is
                // Frame; either check failing gives false.
                if (Config.FLASH_SIZE != Config.Define.FlashSize.Flash_8G || SystemInfoUtil.LifeStyleType != LifeStyleTypes.Frame)
                {
                    return false;
                }
                return true;
            }
        }

        public static bool IsSupportToBuyContent()
        {
            bool res = false;
            ArtLog.E($"support to buy content ? : {res}");
            return res;
        }

        /// <summary>
        /// Filled by the out argument below, which writes straight into this field.
        /// </summary>
        private static string chipset;
        public static string Chipset
        {
            get
            {
                try
                {
                    // Only an empty or null field triggers the query, so an empty answer is
                    // fetched again on each read.
                    if (string.IsNullOrEmpty(chipset))
                    {
                        FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.ARTMODE_CHIPSET_ID, out chipset);
                        ArtLog.E("Chipset:" + chipset);
                    }
                    return chipset;
                }
                catch (Exception e)
                {
                    // Unlike CSFSApp, failure here yields an empty string rather than null; the
                    // field keeps whatever the call had written.
                    ArtLog.E(e.ToString());
                    return "";
                }
            }
        }

        private static string GetPreinstalledContentDirectory()
        {
            // Picks which preinstalled folder under PreinstalledContentPrePath to use: the plain
            // one, or the "_DISNEY" variant when the collaboration capability reports support.
            if (!LifestyleCapability.Instance.IsDisneyCollaborationSupported())
            {
                return $"{Config.Path.PreinstalledContentPrePath}preinstalled_contents/";
            }
            else
            {
                return $"{Config.Path.PreinstalledContentPrePath}preinstalled_contents_DISNEY/";
            }
        }
    }
}
