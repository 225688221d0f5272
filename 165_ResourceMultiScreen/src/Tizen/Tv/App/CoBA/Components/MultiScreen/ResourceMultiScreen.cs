/*
 * Builds localized UI strings and JSON card descriptors for a multiview launcher, its layers and
 * its preview cards. Each Text overload maps an enum value to one or more resource keys and
 * resolves them through the nested ResourceHelper. ResourceHelper reads the device UI language,
 * loads a matching satellite resource assembly once per locale and looks the key up with that
 * culture. Data sends a UIType to a private builder, which fills a UIData object and serializes it
 * with Json.NET; RecommendedData is the entry point for recommended cards. Two config flags are
 * read once and cached in static nullable fields, and enum alias names share values with base
 * members so they reach the same switch case.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.Loader;
using Tizen.Applications;
using Tizen.TV.Application.Utility;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System;
using Tizen.TV.UIFW.UIConfig;
using TextResources = Tizen.Tv.App.QuareMex.Components.MultiScreen.Text.TextResources;
using Config = Tizen.TV.System.Config;

namespace Tizen.Tv.App.CoBA.Components.MultiScreen
{
    /// <summary>
    /// The Text overloads are static, while Data and RecommendedData are instance methods that read
    /// no instance state, so any instance gives the same output.
    /// </summary>
    public class ResourceMultiScreen
    {
        /// <summary>
        /// BASE_PATH uses this id to find the package root; ResourceHelper keeps its own copy of
        /// the same string and uses that copy for text lookups.
        /// </summary>
        public static readonly string PACKAGE_ID = "com.quavilor.tv.coba.multiscreen";
        /// <summary>
        /// m_IsCamSupport reads this key as a custom boolean from the system config.
        /// </summary>
        public static readonly string FMS_MULTIVIEW_CAM_SUPPORT = "com.quavilor/featureconf/multiview.iot_cam";
        /// <summary>
        /// Every icon path built below is resolved against this app id, so icons come from that
        /// app's resources and not from PACKAGE_ID.
        /// </summary>
        private const string MULTISCREEN_APPID = "com.quavilor.tv.multiscreen";
        static string basePath = null;
        /// <summary>
        /// Resolved lazily; if the package is not found it returns an empty string without caching,
        /// so the next read tries again, but once a path is cached it is never refreshed.
        /// </summary>
        private static string BASE_PATH
        {
            get
            {
                if (basePath == null)
                {
                    Package package = PackageManager.GetPackage(PACKAGE_ID);
                    if (package == null)
                        return string.Empty;

                    basePath = package.RootPath + "/shared/res/";
                    FSLogger.Debug("[MVP] [" + PACKAGE_ID + "] Resource Base Path : [" + basePath + "]");
                }

                return basePath;
            }
        }

        /// <summary>
        /// Tri-state cache: null means the config has not been read yet.
        /// </summary>
        private static bool? isAppsDownloadable = null;
        private static bool IsAppsDownloadable
        {
            get
            {
                if (!isAppsDownloadable.HasValue)
                {
                    // The call's return value is not checked, so whatever the out parameter holds
                    // is cached and reused for the life of the process.
                    FSConfigAdapter.GetInstance().GetConfigBool(FSConfigAdapter.BoolKey.APPS_DOWNLOAD_SUPPORTED, out bool value);
                    FSLogger.Error($"AppsDownloadable:{value}");
                    isAppsDownloadable = value;
                }
                return isAppsDownloadable.Value;
            }
        }
        /// <summary>
        /// Same lazy, read-once pattern as isAppsDownloadable, for the B2B option flag.
        /// </summary>
        private static bool? isB2bOptionSupport = null;
        private static bool IsB2bOptionSupport
        {
            get
            {
                if (!isB2bOptionSupport.HasValue)
                {
                    FSConfigAdapter.GetInstance().GetConfigBool(FSConfigAdapter.BoolKey.B2B_APP_OPTION_SUPPORTED, out bool value);
                    FSLogger.Error($"B2bOptionSupport:{value}");
                    isB2bOptionSupport = value;
                }
                return isB2bOptionSupport.Value;
            }
        }

        public enum MenuItem
        {
            DELETE,
            DELETE_ALL,
        }
        /// <summary>
        /// A value outside the two members, such as a cast integer, is logged and yields an empty
        /// string.
        /// </summary>
        public static string Text(MenuItem type)
        {
            switch (type)
            {
                case MenuItem.DELETE: return ResourceHelper.Text("COM_SID_DELETE");
                case MenuItem.DELETE_ALL: return ResourceHelper.Text("COM_SID_DELETE_ALL");
                default: FSLogger.Debug("[MVP] Wrong type !!! : " + type.ToString()); return "";
            }
        }

        public enum ToastPopupType
        {
            DELETE_COMPLETE,
            GRAPHIC_ZOOM,

            // The names the components (080) use; the app-count toast has no text in the
            // resources, so it reads as a wrong type (empty).
            POPUP_DESIGN_TILE_DELETED = DELETE_COMPLETE,
            MULTIVIEW_SUPPORT_ONLY_DEFAULT_ZOOM = GRAPHIC_ZOOM,
            UNSUPPORTED_ZOOM = GRAPHIC_ZOOM,
            /// <summary>
            /// Implicit numbering continues from the alias just above: DELETE_COMPLETE is 0 and
            /// GRAPHIC_ZOOM is 1, so this member gets 2 and matches no case in Text.
            /// </summary>
            POPUP_MESSAGE_MP_APPCNT_MAX,
        }
        public static string Text(ToastPopupType type)
        {
            switch (type)
            {
                case ToastPopupType.DELETE_COMPLETE: return ResourceHelper.Text("COM_TV_SID_DELETED_SUCCESSFULLY_KR_ED");
                // The format string's placeholders are filled in argument order, first with the
                // multi view name text and then with the magnification label.
                case ToastPopupType.GRAPHIC_ZOOM: return string.Format(ResourceHelper.Text("TV_SID_ACC_MIX_CAOCT_FUNCTION_NOT_AVAIL_USING_KR_MULTIVIEW"), ResourceHelper.Text("TV_SID_MULTI_VIEW_NAME_KR_REMOTE"), ResourceHelper.Text("TV_SID_SETTINGS_CCJUL_MAGNIFICATION"));
                default: FSLogger.Debug("[MVP] Wrong type !!! : " + type.ToString()); return "";
            }
        }

        public enum MessageType
        {
            DELETE,
            DELETE_ALL,
            INFORMATION,
            CURRENT_FUNCTION_UNAVAIL_INSTEAD,
            MVIEW_MIX_NOT_AVAIL_MSG,
            NOT_CONNECTED_TO_INTERNET,
            ERROR,

            // The names the components (080) use, on the texts the resources hold.
            NOT_ACCESSABLE_NETWORK = NOT_CONNECTED_TO_INTERNET,
            B2B_IS_ON_CHECK_SETTINGS = CURRENT_FUNCTION_UNAVAIL_INSTEAD,
            POPUP_TITLE_DTCPIP = INFORMATION,
            POPUP_DESC_NOT_SUPPORTED_APP = MVIEW_MIX_NOT_AVAIL_MSG,
            POPUP_DESC_NOT_SUPPORTED_GAME_APP = MVIEW_MIX_NOT_AVAIL_MSG,
        }

        /// <summary>
        /// Alias names resolve by value, so NOT_ACCESSABLE_NETWORK lands on the
        /// NOT_CONNECTED_TO_INTERNET case and both POPUP_DESC names land on
        /// MVIEW_MIX_NOT_AVAIL_MSG.
        /// </summary>
        public static string Text(MessageType type)
        {
            switch (type)
            {
                case MessageType.DELETE: return ResourceHelper.Text("COM_SID_MUSIC_MIX_WANT_DELETE");
                case MessageType.DELETE_ALL: return ResourceHelper.Text("COM_TV_SID_DO_YOU_WANT_TO_DELETE_ALL_ITEMS");
                case MessageType.INFORMATION: return ResourceHelper.Text("COM_SID_INFORMATION_KR_AENNAE");
                case MessageType.CURRENT_FUNCTION_UNAVAIL_INSTEAD: return string.Format(ResourceHelper.Text("TV_SID_MVIEW_MIX_CANOV_CURRENT_FUNCTION_UNAVAIL_APP_INSTEAD"), ResourceHelper.Text("TV_SID_MULTI_VIEW_NAME_KR_REMOTE"));
                // The same multi view name text is passed for both format arguments.
                case MessageType.MVIEW_MIX_NOT_AVAIL_MSG: return string.Format(ResourceHelper.Text("TV_SID_MVIEW_MIX_CANOV_APP_WATCH_RECENT_NOT_AVAIL_MSG"), ResourceHelper.Text("TV_SID_MULTI_VIEW_NAME_KR_REMOTE"), ResourceHelper.Text("TV_SID_MULTI_VIEW_NAME_KR_REMOTE"));
                case MessageType.NOT_CONNECTED_TO_INTERNET: return ResourceHelper.Text("COM_SID_NOT_CONNECTED_INTERNET_FEATURE_NETWROK");
                case MessageType.ERROR: return ResourceHelper.Text("COM_SID_ERROR");
                // Unlike the other overloads, an unknown value falls back to the DELETE question
                // text instead of an empty string.
                default: FSLogger.Debug("[MVP] Wrong type !!! : " + type.ToString()); return ResourceHelper.Text("COM_SID_MUSIC_MIX_WANT_DELETE");
            }
        }

        public enum ButtonType
        {
            OK,
            CANCEL,
            LAUNCH,

            // The names the components (080) use.
            YES = OK,
            NO = CANCEL,
        }

        /// <summary>
        /// YES and NO share values 0 and 1 with OK and CANCEL, so they return the same button
        /// texts.
        /// </summary>
        public static string Text(ButtonType type)
        {
            switch (type)
            {
                case ButtonType.OK: return ResourceHelper.Text("COM_SID_OK");
                case ButtonType.CANCEL: return ResourceHelper.Text("COM_SID_CANCEL");
                case ButtonType.LAUNCH: return ResourceHelper.Text("TV_SID_MULTIVIEW_CAOCT_LAUNCH");
                default: FSLogger.Debug("[MVP] Wrong type !!! : " + type.ToString()); return string.Empty;
            }
        }

        public enum PreviewType
        {
            ADD_VIEW,
            CONTENTS,

            // The names the components (080) use for the source and setup groups.
            TXT_SOURCE = ADD_VIEW,
            Setting = ADD_VIEW,
        }
        /// <summary>
        /// TXT_SOURCE and Setting both equal ADD_VIEW (0), so they return the add-view text.
        /// </summary>
        public static string Text(PreviewType type)
        {
            switch (type)
            {
                case PreviewType.ADD_VIEW: return ResourceHelper.Text("TV_SID_MVIEW_CADEC_ADD_VIEW_ABBR_IMG");
                case PreviewType.CONTENTS: return ResourceHelper.Text("TV_SID_MULTIVIEW_CAOCT_CONTENT_WATCH_SIMULTANEOUSLY");
                default: FSLogger.Debug("[MVP] Wrong type !!! : " + type.ToString()); return string.Empty;
            }
        }

        /// <summary>
        /// GetTitleByPreviewId compares preview ids against these constants case-sensitively, so
        /// "apps" would not match APPS_LAYER_ID.
        /// </summary>
        public const string PRESET_LAYER_ID = "Preset";
        public const string SAVED_LAYER_ID = "Saved";
        public const string RECENT_LAYER_ID = "Recent";
        public const string APPS_LAYER_ID = "APPS";
        public const string AMBIENT_APP_NAME = "Ambient";

        /// <summary>
        /// appName must not be null, since Equals is called on it. Only an exact match with
        /// "Ambient" is swapped for the localized wall text; any other name is inserted into the
        /// provider-content format unchanged, so "Ambient" gives the format filled with the wall
        /// text.
        /// </summary>
        public static string GetContentsLayerGroupTitle(string appName)
        {
            //Ambient
            if (appName.Equals(AMBIENT_APP_NAME))
            {
                appName = ResourceHelper.Text("TV_SID_THEWALL_WALL");
            }

            return string.Format(ResourceHelper.Text("TV_SID_MVIEW_MIX_CBJAN_ADD_PROVIDER_CONTENT"), appName);
        }

        /// <summary>
        /// Aliases take their base member's value; ROOT, BACKGROUND, Layout_Saved, RecentLayer and
        /// Apps all equal LAYER (1), so Data sends each of them to MultiScreenLayerData.
        /// </summary>
        public enum UIType
        {
            LAUNCHER,
            LAYER,
            PREVIEW_SETUP,
            PREVIEW_MMO,
            PREVIEW_SAVED,
            PREVIEW_SAVED_VIRTICAL,
            PREVIEW_RECOMMENDED,
            PREVIEW_AUTO_RUN,

            // The names the components (080) use for the same cards and layers.
            MULTIVIEW = LAUNCHER,
            ROOT = LAYER,
            BACKGROUND = LAYER,
            Layout_Saved = LAYER,
            RecentLayer = LAYER,
            Apps = LAYER,
            MMO = PREVIEW_MMO,
            SETUP_PREVIEW_TILE = PREVIEW_SETUP,
            SETUP_PREVIEW_VIDEO_VIEW = PREVIEW_SETUP,
            MULTISCREEN_RECENT_HORIZONTAL_TILE = PREVIEW_SAVED,
            MULTISCREEN_RECENT_VERTICAL_TILE = PREVIEW_SAVED_VIRTICAL,
            SAVED_LAYER_LANDSCAPE = PREVIEW_SAVED,
            SAVED_LAYER_PORTRAIT = PREVIEW_SAVED_VIRTICAL,
            MULTISCREEN_AUTORUN_TILE = PREVIEW_AUTO_RUN,
        }
        /// <summary>
        /// Aliases equal SHOW (0) or HIDE (1), and the value alone reaches PreviewSavedData.
        /// </summary>
        public enum TitleShowType
        {
            SHOW,
            HIDE,

            // The names the components (080) use.
            SHOW_TITLE = SHOW,
            NOT_SHOW_TITLE = HIDE,
            BottomAtFocused = SHOW,
            ALWAYS_DYNAMIC = SHOW,
        }
        /// <summary>
        /// Each builder reads only the arguments it needs: previewId goes to the launcher, layer,
        /// MMO and saved builders, while savedData and titleShowType go only to the saved builders.
        /// PREVIEW_RECOMMENDED has no case and returns an empty string, because recommended cards
        /// are built through RecommendedData.
        /// </summary>
        public string Data(
            UIType type,
            string previewId = "",
            string savedData = null,
            TitleShowType titleShowType = TitleShowType.SHOW)
        {
            switch (type)
            {
                case UIType.LAUNCHER: return LauncherData(previewId);
                case UIType.LAYER: return MultiScreenLayerData(previewId);
                case UIType.PREVIEW_SETUP: return PreviewSetup();
                case UIType.PREVIEW_MMO: return PreviewMMOData(previewId);
                case UIType.PREVIEW_SAVED: return PreviewSavedData(previewId, savedData, titleShowType, false);
                case UIType.PREVIEW_SAVED_VIRTICAL: return PreviewSavedData(previewId, savedData, titleShowType, true);
                case UIType.PREVIEW_AUTO_RUN: return PreviewAutoRunData();
                default: return "";
            }
        }

        /// <summary>
        /// Logs the three inputs and hands them unchanged to PreviewRecommendedData.
        /// </summary>
        public string RecommendedData(string title, string subTitle, string thumbnailURL)
        {
            FSLogger.Error("[MVP] RecommendedData title:[" + title + "], subTitle:[" + subTitle + "], thumbnailURL:[" + thumbnailURL + "]");
            return PreviewRecommendedData(title, subTitle, thumbnailURL);
        }

        /// <summary>
        /// Serialized as a nested object under the extra_data key of UIData.
        /// </summary>
        class ExtraData
        {
            public string saved_data { get; set; }
            public string btn_text { get; set; }
        }
        public class Extension
        {
            public string btn_text { get; set; } = null;
        }

        /// <summary>
        /// Property and field names are written to JSON exactly as declared, since no naming
        /// attributes are applied. Json.NET also serializes the two public fields, so extra_data
        /// and extension appear as null when the constructor did not create them. Unset ints appear
        /// as 0.
        /// </summary>
        class UIData
        {
            public string title { get; set; }
            public string subtitle { get; set; }
            public string focused_icon { get; set; }
            public string unfocused_icon { get; set; }
            public string focused_bg_icon { get; set; }
            public string unfocused_bg_icon { get; set; }
            public string type { get; set; }
            public int group_gap { get; set; }
            public string titleShow { get; set; }
            /// <summary>
            /// Stays 0 unless a preview builder sets it to 20 because graphic zoom is disabled.
            /// </summary>
            public int select_loading_time { get; set; }

            public ExtraData extra_data = null;
            public Extension extension = null;

            /// <summary>
            /// Only builders that write btn_text or saved_data pass withExtra: true; otherwise
            /// those members stay null and assigning through them would throw.
            /// </summary>
            public UIData(bool withExtra = false)
            {
                if (withExtra)
                {
                    extra_data = new ExtraData();
                    extension = new Extension();
                }

            }
            /// <summary>
            /// Same result as the direct JsonConvert.SerializeObject calls the builders make.
            /// </summary>
            public string ToJson()
            {
                return JsonConvert.SerializeObject(this);
            }

        }

        static class ResourceHelper
        {
            public static readonly string PACKAGE_ID = "com.quavilor.tv.coba.multiscreen";

            static string basePath = null;
            /// <summary>
            /// Computed on first read from PackageManagerAgent and cached whatever string results;
            /// unlike the outer BASE_PATH there is no null check on the package.
            /// </summary>
            public static string BASE_PATH
            {
                get
                {
                    if (basePath == null)
                    {
                        basePath = PackageManagerAgent.GetInstance().Path(PACKAGE_ID) + "/shared/res/";
                        FSLogger.Debug("[MVP] [" + PACKAGE_ID + "] Base Path : [" + basePath + "]");
                    }

                    return basePath;
                }
            }

            /// <summary>
            /// The language is read again on every call, so a change of UI language takes effect on
            /// the next lookup. A null name returns null, an exception during lookup is logged and
            /// returns null, and a key missing from every culture also gives null from GetString.
            /// </summary>
            public static string Text(string propertyName)
            {
                FSLogger.Debug("[MVP] Ver.2");

                if (propertyName == null)
                {
                    FSLogger.Debug("[MVP] No Property Name ==> return...");
                    return null;
                }

                FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.DEVICE_UI_LANGUAGE, out string menuLangugage);
                CultureInfo cultureInfo = LanguageUtil.ConvertTizenLocaleToCultureInfo(menuLangugage);

                // Loads the satellite assembly before the lookup, so it is already in the default
                // load context when the resource manager looks for the culture.
                LoadTextResourceByCultureInfo(menuLangugage);

                string text = null;
                try
                {
                    // The culture is passed explicitly, so the resource manager's usual fallback
                    // from specific to parent to neutral culture applies when the key is missing
                    // for that locale.
                    text = TextResources.Resources.ResourceManager.GetString(propertyName, cultureInfo);
                    FSLogger.Debug(string.Format("[MVP]  {0} - {1} : {2}", cultureInfo, propertyName, text));
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }

                return text;
            }

            private static readonly string TEXT_RESOURCE_LOCAL_DLL = "TextResourceMultiScreen.resources.dll";
            /// <summary>
            /// Holds only locales whose assembly loaded; a failed load is not recorded, so it is
            /// tried again on every Text call.
            /// </summary>
            private static List<string> dllCultures = new List<string>();
            private static void LoadTextResourceByCultureInfo(string menuLanguage)
            {
                try
                {
                    string dotNetLocale = LanguageUtil.ConvertTizenLocaleToDotnetLocale(menuLanguage);
                    if (dllCultures.Contains(dotNetLocale))
                    {
                        FSLogger.Debug("[MVP] [" + dotNetLocale + "] resource already loaded");
                        return;
                    }
                    // For a .NET locale named "ko-KR" the load path is BASE_PATH followed by
                    // "/ko-KR/" and the DLL name.
                    string dirPath = BASE_PATH + "/" + dotNetLocale + "/";
                    FSLogger.Debug("[MVP] Load dll path : " + dirPath);
                    // LoadFromAssemblyPath throws when the file cannot be loaded; the catch below
                    // logs it and the locale is left out of dllCultures.
                    Assembly resassem = AssemblyLoadContext.Default.LoadFromAssemblyPath(dirPath + TEXT_RESOURCE_LOCAL_DLL);

                    if (resassem == null)
                    {
                        FSLogger.Error("[MVP] Failed LoadFromAssemblyPath");
                        return;
                    }
                    FSLogger.Error("[MVP] " + resassem.FullName);
                    dllCultures.Add(dotNetLocale);
                }
                catch (Exception e)
                {
                    FSLogger.Error(e);
                }
            }
        }

        /// <summary>
        /// Only the id "TILE" sets both icons; any other id sets focused_icon alone, so
        /// unfocused_icon is null in the JSON. Both paths pick .webp on Tizen Lite and .svg
        /// elsewhere.
        /// </summary>
        private string LauncherData(string previewId)
        {
            // ResourceHelper.Text passes its own culture to GetString, so this setting does not
            // decide the lookups made through it in these builders.
            TextResources.Resources.Culture = CultureInfo.CurrentCulture;
            UIData uiItemData = new UIData();

            uiItemData.type = "HomeMenuView";
            uiItemData.title = ResourceHelper.Text("TV_SID_MULTI_VIEW_NAME_KR_REMOTE");

            if (previewId == "TILE")
            {
                uiItemData.focused_icon = ResourceUtility.GetResourcePath(MULTISCREEN_APPID, "home_i_icon_system_multiview" + (FSSystemProperty.IsTizenLite ? ".webp" : ".svg"));
                uiItemData.unfocused_icon = ResourceUtility.GetResourcePath(MULTISCREEN_APPID, "home_i_icon_system_multiview" + (FSSystemProperty.IsTizenLite ? ".webp" : ".svg"));
            }
            else
            {
                uiItemData.focused_icon = ResourceUtility.GetResourcePath(MULTISCREEN_APPID, "home_i_icon_system_multiview" + (FSSystemProperty.IsTizenLite ? ".webp" : ".svg"));
            }
            FSLogger.Error("focused_icon:[" + uiItemData.focused_icon + "]");
            return JsonConvert.SerializeObject(uiItemData);
        }


        /// <summary>
        /// Sets no culture and no icons; the title comes from the layer id, and unknown or APPS ids
        /// give an empty title.
        /// </summary>
        private string MultiScreenLayerData(string previewId)
        {
            UIData uiItemData = new UIData();

            uiItemData.type = "Layer";
            uiItemData.group_gap = 2;
            uiItemData.title = GetTitleByPreviewId(previewId);

            return JsonConvert.SerializeObject(uiItemData);
        }

        /// <summary>
        /// withExtra is needed because btn_text is written into both nested objects. The same
        /// banner image is set as focused_icon and as unfocused_bg_icon, while unfocused_icon stays
        /// null.
        /// </summary>
        private string PreviewSetup()
        {
            TextResources.Resources.Culture = CultureInfo.CurrentCulture;
            UIData uiItemData = new UIData(withExtra: true);

            uiItemData.type = "SetupPreview";
            uiItemData.title = string.Format(ResourceHelper.Text("COM_TV_SID_SOCIAL_MIX_CBJUL_WELCOME_TO_QUAVILOR_SERVICE"), ResourceHelper.Text("TV_SID_MULTI_VIEW_NAME_KR_REMOTE"));
            uiItemData.subtitle = ResourceHelper.Text("TV_SID_MVIEW_CDJAN_ENJOY_FAVORITE_CONTENT_QUAVILOR_ACCOUNT");
            uiItemData.focused_icon = ResourceUtility.GetResourcePath(MULTISCREEN_APPID, "entry_menu/multiview_img_bg_banner.9.png");
            uiItemData.unfocused_bg_icon = ResourceUtility.GetResourcePath(MULTISCREEN_APPID, "entry_menu/multiview_img_bg_banner.9.png");
            // The button text is left out only when the B2B option is supported and app downloads
            // are not. For example, B2B true with downloadable false leaves both btn_text values
            // null, while B2B false sets them whatever the download flag is.
            if (!IsB2bOptionSupport || IsAppsDownloadable)
            {
                uiItemData.extra_data.btn_text = ResourceHelper.Text("SID_SETUP_NOW");
                uiItemData.extension.btn_text = ResourceHelper.Text("SID_SETUP_NOW");
            }

            return JsonConvert.SerializeObject(uiItemData);
        }

        /// <summary>
        /// The title is the raw previewId, not a localized text.
        /// </summary>
        private string MultiScreenPreviewData(string previewId)
        {
            TextResources.Resources.Culture = CultureInfo.CurrentCulture;
            UIData uiItemData = new UIData();

            uiItemData.type = "MVAddPreview";
            uiItemData.title = previewId;
            // When graphic zoom is disabled the card reports a loading time of 20; otherwise it
            // serializes as 0.
            if (!global::ResourceMultiScreen.ResourceMultiScreen.Common.CommonConfig.IsGraphicZoomEnabled())
            {
                uiItemData.select_loading_time = 20;
            }

            return JsonConvert.SerializeObject(uiItemData);
        }

        /// <summary>
        /// The flag only picks the type string; everything else matches between the two
        /// orientations.
        /// </summary>
        private string PreviewSavedData(string previewId, string savedData, TitleShowType titleShow, bool IsVirtical)
        {
            TextResources.Resources.Culture = CultureInfo.CurrentCulture;
            UIData uiItemData = new UIData(withExtra: true);

            uiItemData.type = IsVirtical ? "MVSavedVirticalPreview" : "MVSavedPreview";
            uiItemData.title = previewId;
            // The name written depends on the value alone, so SHOW_TITLE, BottomAtFocused and
            // ALWAYS_DYNAMIC produce the same text as SHOW.
            uiItemData.titleShow = titleShow.ToString();
            // The saved layout string is stored verbatim and ends up as a string field nested
            // under extra_data, not as parsed JSON.
            uiItemData.extra_data.saved_data = savedData;
            if (!global::ResourceMultiScreen.ResourceMultiScreen.Common.CommonConfig.IsGraphicZoomEnabled())
            {
                uiItemData.select_loading_time = 20;
            }

            return JsonConvert.SerializeObject(uiItemData);
        }
        /// <summary>
        /// Unlike the launcher icon, the Tizen Lite variant here is .png rather than .webp.
        /// </summary>
        private string PreviewMMOData(string previewId)
        {
            TextResources.Resources.Culture = CultureInfo.CurrentCulture;
            UIData uiItemData = new UIData();

            uiItemData.type = "MVMMOPreview";
            uiItemData.title = string.Format(ResourceHelper.Text("TV_SID_MULTIVIEW_CAOCT_MAKE_MY_OWN"), ResourceHelper.Text("TV_SID_MULTI_VIEW_NAME_KR_REMOTE"));
            uiItemData.focused_icon = ResourceUtility.GetResourcePath(MULTISCREEN_APPID, "entry_menu/multiview_icon_preview_mmo" + (FSSystemProperty.IsTizenLite ? ".png" : ".svg"));
            uiItemData.unfocused_icon = ResourceUtility.GetResourcePath(MULTISCREEN_APPID, "entry_menu/multiview_icon_preview_mmo" + (FSSystemProperty.IsTizenLite ? ".png" : ".svg"));
            if (!global::ResourceMultiScreen.ResourceMultiScreen.Common.CommonConfig.IsGraphicZoomEnabled())
            {
                uiItemData.select_loading_time = 20;
            }

            return JsonConvert.SerializeObject(uiItemData);
        }

        /// <summary>
        /// Uses the same type string and icons as the MMO card, with a fixed English title that
        /// does not go through the text resources.
        /// </summary>
        private string PreviewAutoRunData()
        {
            TextResources.Resources.Culture = CultureInfo.CurrentCulture;
            UIData uiItemData = new UIData();

            uiItemData.type = "MVMMOPreview";
            uiItemData.title = "AutoRun On/Off";
            uiItemData.focused_icon = ResourceUtility.GetResourcePath(MULTISCREEN_APPID, "entry_menu/multiview_icon_preview_mmo" + (FSSystemProperty.IsTizenLite ? ".png" : ".svg"));
            uiItemData.unfocused_icon = ResourceUtility.GetResourcePath(MULTISCREEN_APPID, "entry_menu/multiview_icon_preview_mmo" + (FSSystemProperty.IsTizenLite ? ".png" : ".svg"));
            if (!global::ResourceMultiScreen.ResourceMultiScreen.Common.CommonConfig.IsGraphicZoomEnabled())
            {
                uiItemData.select_loading_time = 20;
            }

            return JsonConvert.SerializeObject(uiItemData);
        }

        /// <summary>
        /// The thumbnail URL is used unchanged for both focused and unfocused icons.
        /// </summary>
        private string PreviewRecommendedData(string title, string subTitle, string thumbnailURL)
        {
            TextResources.Resources.Culture = CultureInfo.CurrentCulture;
            UIData uiItemData = new UIData();

            uiItemData.type = "MVPresetPreview";
            uiItemData.title = title;
            uiItemData.subtitle = subTitle;
            uiItemData.focused_icon = thumbnailURL;
            uiItemData.unfocused_icon = thumbnailURL;
            if (!global::ResourceMultiScreen.ResourceMultiScreen.Common.CommonConfig.IsGraphicZoomEnabled())
            {
                uiItemData.select_loading_time = 20;
            }

            return JsonConvert.SerializeObject(uiItemData);
        }

        /// <summary>
        /// The screen count string fills both the title and subtitle formats and picks the matching
        /// preset icon. An id outside the three presets gets the literal text "Default" for both
        /// texts and the 2-screen icon. Fields are changed in place on the object uiData refers to.
        /// </summary>
        private void SetPropertyOfMMOData(string previewId, ref UIData uiData)
        {
            FSLogger.Error("[MVP] SetPropertyOfPresetData PreviewId:[" + previewId + "]");
            switch (previewId)
            {
                case "2screens":
                    uiData.title = string.Format(ResourceHelper.Text("TV_SID_MULTIVIEW_MIX_CAJAN_N_SCRN"), "2");
                    uiData.subtitle = string.Format(ResourceHelper.Text("TV_SID_MULTIVIEW_MIX_CAAUG_ENJOY_CNTNS_ON_A_SCRN"), "2");
                    uiData.focused_icon = ResourceUtility.GetResourcePath(MULTISCREEN_APPID, "multiview_preset_card_2screens" + (FSSystemProperty.IsTizenLite ? ".png" : ".svg"));
                    uiData.unfocused_icon = ResourceUtility.GetResourcePath(MULTISCREEN_APPID, "multiview_preset_card_2screens" + (FSSystemProperty.IsTizenLite ? ".png" : ".svg"));
                    break;

                case "3screens":
                    uiData.title = string.Format(ResourceHelper.Text("TV_SID_MULTIVIEW_MIX_CAJAN_N_SCRN"), "3");
                    uiData.subtitle = string.Format(ResourceHelper.Text("TV_SID_MULTIVIEW_MIX_CAAUG_ENJOY_CNTNS_ON_A_SCRN"), "3");
                    uiData.focused_icon = ResourceUtility.GetResourcePath(MULTISCREEN_APPID, "multiview_preset_card_3screens" + (FSSystemProperty.IsTizenLite ? ".png" : ".svg"));
                    uiData.unfocused_icon = ResourceUtility.GetResourcePath(MULTISCREEN_APPID, "multiview_preset_card_3screens" + (FSSystemProperty.IsTizenLite ? ".png" : ".svg"));
                    break;

                case "4screens":
                    uiData.title = string.Format(ResourceHelper.Text("TV_SID_MULTIVIEW_MIX_CAJAN_N_SCRN"), "4");
                    uiData.subtitle = string.Format(ResourceHelper.Text("TV_SID_MULTIVIEW_MIX_CAAUG_ENJOY_CNTNS_ON_A_SCRN"), "4");
                    uiData.focused_icon = ResourceUtility.GetResourcePath(MULTISCREEN_APPID, "multiview_preset_card_4screens" + (FSSystemProperty.IsTizenLite ? ".png" : ".svg"));
                    uiData.unfocused_icon = ResourceUtility.GetResourcePath(MULTISCREEN_APPID, "multiview_preset_card_4screens" + (FSSystemProperty.IsTizenLite ? ".png" : ".svg"));
                    break;
                default:
                    uiData.title = "Default";
                    uiData.subtitle = "Default";
                    uiData.focused_icon = ResourceUtility.GetResourcePath(MULTISCREEN_APPID, "multiview_preset_card_2screens" + (FSSystemProperty.IsTizenLite ? ".png" : ".svg"));
                    uiData.unfocused_icon = ResourceUtility.GetResourcePath(MULTISCREEN_APPID, "multiview_preset_card_2screens" + (FSSystemProperty.IsTizenLite ? ".png" : ".svg"));
                    break;
            }
        }

        /// <summary>
        /// Matches the layer id constants exactly. APPS returns an empty title without logging, and
        /// any other id logs an error and also returns empty.
        /// </summary>
        private string GetTitleByPreviewId(string previewId)
        {
            FSLogger.Error("[MVP] GetTitleByPreviewId PreviewId:[" + previewId + "]");
            switch (previewId)
            {
                case RECENT_LAYER_ID: return ResourceHelper.Text("COM_SID_RECENT_ABBR_MVIEW");
                case PRESET_LAYER_ID: return ResourceHelper.Text("TV_SID_MULTIVIEW_CAAUG_PRESET");
                case SAVED_LAYER_ID: return ResourceHelper.Text("TV_SID_MLED_CAJUL_SAVED_ABBR_W6");
                case APPS_LAYER_ID: return "";
                default: FSLogger.Error("[MVP] PreviewId is invalid"); return string.Empty;
            }
        }

        /// <summary>
        /// Returns the config value as read and logs the result.
        /// </summary>
        private bool m_IsCamSupport()
        {
            FSLogger.Info("[MVP] m_IsCamSupport");

            bool isCam = false;

            if (Config.system_info.GetCustomBoolean(FMS_MULTIVIEW_CAM_SUPPORT))
                isCam = true;

            FSLogger.Info($"[MVP] {FMS_MULTIVIEW_CAM_SUPPORT} is {isCam}");
            return isCam;
        }
    }
}
