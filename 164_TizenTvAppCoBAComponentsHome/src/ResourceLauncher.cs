/*
 * Maps launcher text and image identifiers to localized strings and resource file paths. Text goes
 * through ResourceHelper.Text and images through ResourceHelper.GetPath.
 */
using Tizen.TV.UIFW.UIConfig;
using Tizen.TV.Application.Utility;
using Tizen.TV.Service.CoBA.Common;
using Tizen.Tv.App.CoBA.Text.Home;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    public class ResourceLauncher
    {
        public enum TextType
        {
            EDIT_TOOLTIP,
            EDIT_GUIDE_MSG,
            LOGIN_TITLE,
            AppAvailMsg,
        }

        public enum ImageType
        {
            LAUNCHER_EDIT_ICON = 0, //  home_i_icon_app_edit.svg
            LOGIN = 1,               // home_i_icon_dumbtv_tile.webp
            LOGIN_RTL = 2,               // home_i_icon_dumbtv_tile_RTL.webp
        }

        /// <summary>
        /// An enum value with no case, such as an int cast, is logged and yields an empty string,
        /// while a matched key whose lookup fails can still yield null from ResourceHelper.Text.
        /// </summary>
        public static string Text(TextType type)
        {
            switch (type)
            {
                case TextType.EDIT_TOOLTIP: return ResourceHelper.Text("TV_SID_HOME_CBAUG_LIST_EIDT");
                case TextType.EDIT_GUIDE_MSG: return ResourceHelper.Text("TV_SID_HOME_CCJAN_EDIT_LIST_PRESS_HOLD_SELECT_BUTTON");
                case TextType.LOGIN_TITLE: return ResourceHelper.Text("TV_SID_HOME_CDMAR_SIGN_IN_FIND_FAVORITE_APPS");
                case TextType.AppAvailMsg: return ResourceHelper.Text("TV_SID_ACCOUNT_CDAPR_APP_AVAIL_CHANGE_DEPENDING_ON_COUNTRY_REGION_MSG");
            }
            FSLogger.DebugC("Wrong type !!! : %s1", LogOption.LineInfo(), type.GetEnumName());
            return "";
        }

        public static string Image(ImageType type)
        {
            switch (type)
            {
                // The extension follows the platform: webp on Tizen Lite, svg otherwise; the other
                // two images are always webp.
                case ImageType.LAUNCHER_EDIT_ICON: return ResourceHelper.GetPath("home_i_icon_app_edit." + (FSSystemProperty.IsTizenLite ? "webp" : "svg"));
                case ImageType.LOGIN: return ResourceHelper.GetPath("home_i_icon_dumbtv_tile.webp");
                case ImageType.LOGIN_RTL: return ResourceHelper.GetPath("home_i_icon_dumbtv_tile_RTL.webp");
            }
            FSLogger.DebugC("Wrong type !!! : %s1", LogOption.LineInfo(), type.GetEnumName());
            return "";
        }
    }
}
