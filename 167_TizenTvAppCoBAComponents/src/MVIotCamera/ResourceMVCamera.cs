/*
 * Builds the JSON that shows one app as an image-and-text preview item. Data fills a UIData with a
 * fixed type and loading time, a check icon and current-source flag in its Extension, and the
 * title and icon looked up for the given app id. It then serializes the result with
 * Newtonsoft.Json. BASE_PATH resolves and caches a resource folder under the multiscreen package
 * root, lazily, like the getters in Globals.
 */
using Tizen.Applications;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.UIFW.UIConfig;
using TVSrvWebApp = Tizen.TV.DownloadableApplications;
using Newtonsoft.Json;

namespace Tizen.Tv.App.CoBA.Components.MVIotCamera
{
    public class ResourceMVCamera
    {
        private static string BASE_PATH
        {
            get
            {
                if (basePath == null)
                {
                    Package pkg = PackageManager.GetPackage(PACKAGE_ID);
                    if (pkg == null)
                    {
                        FSLogger.Error("pkg is null. " + PACKAGE_ID);
                        return string.Empty;
                    }

                    // Cached only on success. The early empty return above keeps basePath null, so
                    // the lookup runs again next time.
                    basePath = pkg.RootPath + "/res/";

                    FSLogger.Info("[" + PACKAGE_ID + "] Resource Base Path : [" + basePath + "]");
                }

                return basePath;
            }
        }

        public static readonly string PACKAGE_ID = "com.quavilor.tv.multiscreen";
        private static string basePath = null;

        /// <summary>
        /// Each property name is written to the JSON as a key exactly as spelled, so renaming one
        /// changes the output format.
        /// </summary>
        private class UIData
        {
            public string title
            {
                get;
                set;
            }

            public string subtitle
            {
                get;
                set;
            }

            public string focused_icon
            {
                get;
                set;
            }

            public string unfocused_icon
            {
                get;
                set;
            }

            public string type
            {
                get;
                set;
            }

            public int select_loading_time
            {
                get;
                set;
            }

            /// <summary>
            /// Newtonsoft serializes this public field alongside the properties. It stays null,
            /// written as null, unless the constructor is asked to create it.
            /// </summary>
            public Extension extension = null;

            public UIData(bool withExtension = false)
            {
                if (withExtension)
                {
                    extension = new Extension();
                }
            }

            public string ToJson()
            {
                return JsonConvert.SerializeObject(this);
            }
        }

        public class Extension
        {
            public string check_icon
            {
                get;
                set;
            }

            public bool current_source
            {
                get;
                set;
            }
        }

        public string Data(string appId, bool isCurrentSource)
        {
            // Passing true is required because the lines below write into extension, which would
            // otherwise be null.
            UIData uiData = new UIData(true);

            uiData.type = "ImageTextPreview";
            uiData.extension.check_icon = ResourceUtility.GetResourcePath(PACKAGE_ID, "icon_selected.png");
            uiData.extension.current_source = isCurrentSource;
            uiData.select_loading_time = 20;

            FSLogger.Info("ResourceMVCamera Data : " + appId);

            TVSrvWebApp.DownloadableApp app = FSWebApp.GetAppInfoByStoreIdOrAppId(appId);
            // When the lookup finds no app, title becomes null instead of throwing.
            uiData.title = app?.Title;

            string icon = FSWebApp.GetWasIcon(app, FSWebApp.WasIconType.MYAPPLIST_NORMAL);
            FSLogger.Info("appId : " + appId + " icon : " + icon);

            uiData.focused_icon = icon;

            // Nothing here sets subtitle or unfocused_icon, so they appear as null in the output
            // under default serializer settings.
            return JsonConvert.SerializeObject(uiData);
        }
    }
}
