/*
 * Builds the JSON payload describing one app's preview tile in the multiview add screen, keyed by
 * a store id. Data first takes the title, ids and icon from the downloadable-app record. It then
 * uses the installed package, found by GetPackageByStoreId, only to fill a title or icon that is
 * still empty. Last it serialises the nested UIData/Extension objects with Json.NET, so the JSON
 * member names are the C# member names.
 */
using System.IO;

using Tizen.Applications;
using Tizen.TV.DownloadableApplications;
using Newtonsoft.Json;

using Tizen.TV.UIFW.UIConfig;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;


namespace Tizen.Tv.App.CoBA.Components.MVContents
{
    public class ResourceMVContents
    {
        public static readonly string PACKAGE_ID = "com.quavilor.tv.multiscreen";

        private static string basePath = null;
        /// <summary>
        /// Lazily resolved "&lt;root&gt;/res/" of the multiscreen package. An empty string comes
        /// back uncached when the package is missing.
        /// </summary>
        private static string BASE_PATH
        {
            get
            {
                if (basePath == null)
                {
                    var pkg = Applications.PackageManager.GetPackage(PACKAGE_ID);
                    if (pkg == null)
                    {
                        FSLogger.Error("pkg is null. " + PACKAGE_ID);
                        return string.Empty;
                    }
                    basePath = pkg.RootPath + "/res/";
                    FSLogger.Info("[" + PACKAGE_ID + "] Resource Base Path : [" + basePath + "]");
                }
                return basePath;
            }
        }

        public string Data(string storeId, bool current_source)
        {
            UIData ui = new UIData(true);
            ui.type = "MVAddPreview";
            ui.extension.check_icon = ResourceUtility.GetResourcePath("com.quavilor.tv.multiscreen", "icon_selected.png");
            ui.extension.current_source = current_source;
            ui.select_loading_time = 20;

            FSLogger.Info("ResourceMVContents Data : " + storeId);
            DownloadableApp app = FSWebApp.GetAppInfoByStoreIdOrAppId(storeId);
            ui.title = app?.Title;
            // A missing record or an empty id falls back to the raw store id. For example, when
            // app is null, both nativeId and appId equal storeId and title stays null.
            ui.extension.nativeId = string.IsNullOrEmpty(app?.NativeID) ? storeId : app?.NativeID;
            ui.extension.appId = string.IsNullOrEmpty(app?.AppId) ? storeId : app?.AppId;

            string iconPath = FSWebApp.GetWasIcon(app, FSWebApp.WasIconType.NORMAL);

            Package pkg = GetPackageByStoreId(storeId);
            if (pkg != null)
            {
                // Package data only fills gaps: a non-empty icon or title from the app record is
                // kept.
                if (string.IsNullOrEmpty(iconPath) && !string.IsNullOrEmpty(pkg.IconPath))
                {
                    iconPath = pkg.IconPath;
                }
                if (string.IsNullOrEmpty(ui.title) && !string.IsNullOrEmpty(pkg.Label))
                {
                    ui.title = pkg.Label;
                }
            }

            // This only logs. The path is still stored in focused_icon, even when it is null or
            // the file is absent, because File.Exists returns false for null.
            if(!File.Exists(iconPath))
			{
			    FSLogger.Error("Icon file does not exist.");
			}

            FSLogger.Info("storeId : " + storeId + " icon : " + iconPath);
            ui.focused_icon = iconPath;

            return JsonConvert.SerializeObject(ui);
        }

        /// <summary>
        /// Resolves the installed package for a store id. It first maps the id to a package name
        /// and, if that mapping reports failure, treats the store id itself as the package name.
        /// Any exception gives null, which Data treats as "no package".
        /// </summary>
        private Package GetPackageByStoreId(string storeId)
        {
            string packageName = string.Empty;
            try
            {
                if(Singleton<WebAppCommon>.GetInstance().GetPackageName2(storeId, ref packageName))
                {
                    FSLogger.Error($"GetPackageByStoreId storeId : {storeId}, packageName : {packageName}");
                    return Applications.PackageManager.GetPackage(packageName);
                }
                else
                {
                    FSLogger.Error($"Fail to get {storeId} package name. get package from storeid");
                    return Applications.PackageManager.GetPackage(storeId);
                }
            }
            catch(global::System.Exception e)
            {
                // packageName may still be empty here when the mapping call itself threw.
                FSLogger.Error($"Fail to get package {packageName} error = {e.Message}");
                return null;
            }
        }

        class UIData
        {
            public string title { get; set; }
            public string subtitle { get; set; }
            public string focused_icon { get; set; }
            public string unfocused_icon { get; set; }
            public string type { get; set; }
            public int select_loading_time { get; set; }
            /// <summary>
            /// Json.NET serialises public fields as well as properties, so this appears in the
            /// output, as null when the object was built without an extension.
            /// </summary>
            public Extension extension = null;

            public UIData(bool withExtension = false)
            {
                // Data passes true, which is why it can set extension members without a null
                // check.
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

        /// <summary>
        /// Nested object under "extension". Its property names become the JSON keys as written.
        /// </summary>
        public class Extension
        {
            public string check_icon { get; set; }
            public bool current_source { get; set; }
            public string nativeId { get; set; }
            public string appId { get; set; }
        }
    }
}
