/*
 * Builds the localized strings and the JSON preview for the picture setup entry: Text maps a
 * TextType to translated text, and Data fills a ResourcePreview with the subtitle, icon and dim
 * flag and serializes it with Json.NET.
 */
using Newtonsoft.Json;
using Tizen.Tv.App.CoBA.Components.Hotel;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class ResourcePictureSetup
    {
        public enum TextType
        {
            PictureSetup,
            FunctionNotAvailable,
            Ok,

            // The names the hotel and setting components (013, 011) give these.
            Confirm = Ok,
            PopupDesc = FunctionNotAvailable,
            PopupTitle = PictureSetup,
        }

        /// <summary>
        /// Only an integer cast outside the three defined values reaches the default, which logs
        /// and returns an empty string; aliases such as Confirm share their target's value and so
        /// take its case.
        /// </summary>
        public static string Text(TextType type)
        {
            switch (type)
            {
                case TextType.PictureSetup: return ResourceSettingHelper.Text("TV_SID_PICTURE_SETUP");
                case TextType.FunctionNotAvailable: return ResourceSettingHelper.Text("COM_TV_SID_THIS_FUNCTION_ISNT_AVAILABLE");
                case TextType.Ok: return ResourceSettingHelper.Text("COM_SID_OK");
                default:
                    FSLogger.DebugC("Wrong type !!! : %s1", type.GetEnumName());
                    return "";
            }
        }

        public static string Data(bool flagDim)
        {
            ResourcePreview preview = new ResourcePreview();
            // The focused and unfocused icons point to the same animation file, so only the dim
            // flag changes between calls.
            preview.extension.dim = flagDim;
            preview.subtitle = ResourceSettingHelper.Text("TV_SID_PICTURE_SETUP");
            preview.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/151_picture_settings.json");
            preview.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/151_picture_settings.json");

            return JsonConvert.SerializeObject(preview);
        }
    }
}
