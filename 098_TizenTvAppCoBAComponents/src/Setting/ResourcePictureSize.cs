/*
 * Supplies the picture size entry's localized text and its JSON preview, one variant per aspect
 * ratio. Data sets a shared title and the dim flag, then switches on UIType to pick the subtitle
 * key and icon file, and serializes the result with Json.NET. For Custom, GetCustomSID chooses the
 * subtitle key at call time from the current menu language, so the same UIType can give different
 * text after a language change.
 */
using Newtonsoft.Json;
using System;
using Tizen.Tv.App.CoBA.Components.Hotel;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class ResourcePictureSize
    {
        public enum TextType
        {
            GotoPictureSetup,

            // The names the hotel and setting components (013, 011) give these.
            TextMenu = GotoPictureSetup,
        }

        /// <summary>
        /// Values run from 0 to 4 in declaration order; the x-named members are aliases with the
        /// same values, so Ratio16x9 and Ratio16to9 are interchangeable in Data.
        /// </summary>
        public enum UIType
        {
            Ratio4to3,
            Ratio16to9,
            Custom,
            Ratio21to9,
            Ratio32to9,

            // The names the hotel and setting components (013, 011) give these.
            Ratio4x3 = Ratio4to3,
            Ratio16x9 = Ratio16to9,
            Ratio21x9 = Ratio21to9,
            Ratio32x9 = Ratio32to9,
        }

        /// <summary>
        /// Only GotoPictureSetup, or its alias TextMenu, has a key; an undefined value is logged
        /// and yields an empty string.
        /// </summary>
        public static string Text(TextType type)
        {
            switch (type)
            {
                case TextType.GotoPictureSetup: return ResourceSettingHelper.Text("TV_SID_GO_TO_PICTURE_SETUP");
                default:
                    FSLogger.DebugC("Wrong type !!! : %s1", type.GetEnumName());
                    return "";
            }
        }

        public static string Data(UIType type, bool flagDim)
        {
            ResourcePreview preview = new ResourcePreview();
            preview.title = ResourceSettingHelper.Text("COM_SID_PICTURE_SIZE");
            preview.extension.dim = flagDim;
            // Each case uses one file for both the focused and unfocused icon, so ratios differ
            // only in subtitle and file.
            switch (type)
            {
                case UIType.Ratio4to3:
                    preview.subtitle = ResourceSettingHelper.Text("SID_4_COLON_3");
                    preview.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/70_picture size_4;3.json");
                    preview.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/70_picture size_4;3.json");
                    break;
                case UIType.Ratio16to9:
                    preview.subtitle = ResourceSettingHelper.Text("TV_SID_16_9_STANDARD");
                    preview.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/71_picture size_16;9.json");
                    preview.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/71_picture size_16;9.json");
                    break;
                case UIType.Custom:
                    preview.subtitle = ResourceSettingHelper.Text(GetCustomSID());
                    preview.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/74_picture size_custome.json");
                    preview.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/74_picture size_custome.json");
                    break;
                case UIType.Ratio21to9:
                    preview.subtitle = ResourceSettingHelper.Text("TV_SID_21_9_STANDARD");
                    preview.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/72_picture size_21;9.json");
                    preview.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/72_picture size_21;9.json");
                    break;
                case UIType.Ratio32to9:
                    preview.subtitle = ResourceSettingHelper.Text("COM_MTR_SID_CAFEB_TT_COLON_N");
                    preview.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/73_picture size_32;9.json");
                    preview.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/73_picture size_32;9.json");
                    break;
                // Reached only by a value cast from an integer outside 0 to 4; the caller then
                // gets an empty string instead of JSON.
                default:
                    FSLogger.DebugC("Wrong type !!! : %s1", type.GetEnumName());
                    return "";
            }
            return JsonConvert.SerializeObject(preview);
        }
        /// <summary>
        /// Returns a string id, not translated text; Data passes it through
        /// ResourceSettingHelper.Text. Contains matches the locale tag anywhere in the menu
        /// language string, so a value holding sk_SK selects SID_CUSTOM_FEMALEID and every other
        /// language selects COM_SID_CUSTOM_KR_D.
        /// </summary>
        private static string GetCustomSID()
        {
            string menuLanguage = Singleton<MenuLanguageUtil>.GetInstance().MenuLanguage();
            if (menuLanguage.Contains("sk_SK"))
            {
                return "SID_CUSTOM_FEMALEID";
            }
            else
            {
                return "COM_SID_CUSTOM_KR_D";
            }
        }
    }
}
