/*
 * Builds the JSON description of a mobile or PC preview entry for a multiview UI. Data fills a
 * UIData and its Extension and sets a loading time that depends on the graphic zoom setting.
 * SetMobileUIData then sets the title and icons from previewId, and Data serializes the result
 * with Json.NET. Icon paths come from ResourceUtility for the multiscreen package, with a .png or
 * .svg extension chosen by FSSystemProperty.IsTizenLite.
 */
using System.IO;
using Newtonsoft.Json;
using static Tizen.TV.Service.CoBA.Common.FSConfigAdapter;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.UIFW.UIConfig;
using Tizen.Applications;


namespace Tizen.Tv.App.CoBA.Components.MVMobile
{
    public class ResourceMVMobile
    {
        public static readonly string PACKAGE_ID = "com.quavilor.tv.multiscreen";

        private static string BASE_PATH
        {
            get
            {
                // The path is cached only after a package lookup succeeds. A missing package
                // yields an empty string and is retried on the next read.
                if (basePath == null)
                {
                    Package pkg = PackageManager.GetPackage(PACKAGE_ID);
                    if (pkg == null)
                    {
                        return string.Empty;
                    }
                    basePath = pkg.RootPath + "/res/";
                    FSLogger.Info("[" + PACKAGE_ID + "] Resource Base Path : [" + basePath + "]");
                }
                return basePath;
            }
        }

        private static string basePath = null;

        public string Data(string previewId, bool isCurrentSource, string title)
        {
            // Passing true is required so that extension exists. Without it, extension stays null
            // and the assignments below would throw a NullReferenceException.
            UIData uiData = new UIData(true);
            uiData.type = "MVAddPreview";
            uiData.extension.check_icon = ResourceUtility.GetResourcePath(PACKAGE_ID, "icon_selected.png");
            uiData.extension.current_source = isCurrentSource;
            uiData.extension.width = 18;
            uiData.extension.icon_fit = true;
            uiData.extension.appId = Config.SCREEN_MIRRORING_APPID;

            // When graphic zoom is enabled, this field keeps its default of 0, and that 0 is still
            // written to the JSON.
            if (!CommonConfig.IsGraphicZoomEnabled())
            {
                uiData.select_loading_time = 20;
            }

            FSLogger.Info("ResourceMVContents Data : " + previewId);
            SetMobileUIData(uiData, title, previewId);
            // Json.NET writes public properties and the public extension field under their member
            // names, so the lowercase names are the JSON keys. masking is never set here, so it
            // serializes as false.
            return JsonConvert.SerializeObject(uiData);
        }

        private class UIData
        {
            public string title { get; set; }
            public string subtitle { get; set; }
            public string focused_icon { get; set; }
            public string unfocused_icon { get; set; }
            public string type { get; set; }
            public int select_loading_time { get; set; }

            /// <summary>
            /// This is null unless the constructor receives true. Under Json.NET's default settings
            /// a null value is written as null, not left out.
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
            public string check_icon { get; set; }
            public bool current_source { get; set; }
            public int width { get; set; }
            public bool masking { get; set; }
            public bool icon_fit { get; set; }
            public string appId { get; set; }
        }

        private void SetMobileUIData(UIData uiData, string title, string previewId)
        {
            uiData.title = title;
            // The comparison is ordinal and case-sensitive against "PC", so any other value,
            // including null or "Mobile", takes the mobile branch.
            if (previewId == Globals.INSTANCE_ID_PC)
            {
                // One path is used for both the focused and the unfocused state.
                string resIcon = ResourceUtility.GetResourcePath(PACKAGE_ID, "contextual_menu/multiview_icon_contents_notepc" + (FSSystemProperty.IsTizenLite ? ".png" : ".svg"));
                uiData.focused_icon = resIcon;
                uiData.unfocused_icon = resIcon;
            }
            else
            {
                // Only the focused icon depends on DB.PACKAGE_NAME. The unfocused icon is always
                // multiview_icon_eden_mobile, so when the names match, both states use the same
                // file.
                string resIcon = DB.PACKAGE_NAME == PACKAGE_ID ? "multiview_icon_eden_mobile" : "multiview_icon_contents_mobile_f";
                uiData.focused_icon = ResourceUtility.GetResourcePath(PACKAGE_ID, resIcon + (FSSystemProperty.IsTizenLite ? ".png" : ".svg"));
                uiData.unfocused_icon = ResourceUtility.GetResourcePath(PACKAGE_ID, "multiview_icon_eden_mobile" + (FSSystemProperty.IsTizenLite ? ".png" : ".svg"));
            }

            FSLogger.Info("m_SetMobileUIData : [" + title + "|" + uiData.focused_icon + "|" + uiData.unfocused_icon + "]");
        }
    }
}
