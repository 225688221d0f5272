/*
 * Maps screen-ratio text kinds to resource keys and localized strings, and builds the JSON preview
 * for the screen-ratio setting. SID returns only the key, while Text looks the same key up through
 * ResourceSettingHelper.Text in the current menu language. Data combines Text with local icon
 * paths in a ResourcePreview and serializes it with Newtonsoft.Json.
 */
using Tizen.TV.Service.CoBA.Common;
using Newtonsoft.Json;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class ResourceScreenRatio
    {
        /// <summary>
        /// NOT_SUPPORT_MESSAGE shares the value of FunctionNotAvailable, so both names reach the
        /// same case in SID and Text.
        /// </summary>
        public enum TextType
        {
            FunctionNotAvailable,
            ScreenRatio,
            Sixteen_To_Nine,
            Twenty_One_To_Nine,
            Thirty_Two_To_Nine,
            Nine_To_Sixteen,
            Nine_To_Twenty_One,
            Nine_To_Thirty_Two,
            // The name the screen-ratio component (022) gives the message it shows when unavailable.
            NOT_SUPPORT_MESSAGE = FunctionNotAvailable,
        }

        /// <summary>
        /// Returns the resource key for a kind without loading any text; an integer cast outside
        /// the enum reaches the default case, which logs and returns an empty string.
        /// </summary>
        public static string SID(TextType type)
        {
            switch (type)
            {
                case TextType.FunctionNotAvailable:
                    return "COM_TV_SID_THIS_FUNCTION_ISNT_AVAILABLE"; //This function isn't available.

                case TextType.ScreenRatio:
                    return "COM_MTR_SID_PBP_SCREEN_RATIO"; //Screen Ratio

                case TextType.Sixteen_To_Nine:
                    return "SID_16_COLON_9"; 

                case TextType.Twenty_One_To_Nine:
                    return "COM_LFD_SID_20_9";

                case TextType.Thirty_Two_To_Nine:
                    return "COM_MTR_SID_CAFEB_TT_COLON_N";
                
                case TextType.Nine_To_Sixteen:
                    return "COM_TV_SID_ARK_CCMAR_9_16_TEXT";

                case TextType.Nine_To_Twenty_One:
                    return "COM_SID_ARK_CCAPR_9_21";

                case TextType.Nine_To_Thirty_Two:
                    return "COM_SID_ARK_CCAPR_9_32";

                default:
                    FSLogger.Info("Wrong type !!! : " + type.ToString());
                    return "";
            }
        }

        /// <summary>
        /// Each key here matches the one SID returns for the same kind. Unlike the default case, a
        /// known key whose lookup yields null or empty makes ResourceSettingHelper.Text throw, so a
        /// missing translation surfaces as an exception rather than an empty label.
        /// </summary>
        public static string Text(TextType type)
        {
            switch (type)
            {
                case TextType.FunctionNotAvailable:
                    return ResourceSettingHelper.Text("COM_TV_SID_THIS_FUNCTION_ISNT_AVAILABLE"); //This function isn't available.


                case TextType.ScreenRatio:
                    return ResourceSettingHelper.Text("COM_MTR_SID_PBP_SCREEN_RATIO"); //Screen Ratio

                case TextType.Sixteen_To_Nine:
                    return ResourceSettingHelper.Text("SID_16_COLON_9"); 

                case TextType.Twenty_One_To_Nine:
                    return ResourceSettingHelper.Text("COM_LFD_SID_20_9");

                case TextType.Thirty_Two_To_Nine:
                    return ResourceSettingHelper.Text("COM_MTR_SID_CAFEB_TT_COLON_N");
                
                case TextType.Nine_To_Sixteen:
                    return ResourceSettingHelper.Text("COM_TV_SID_ARK_CCMAR_9_16_TEXT");

                case TextType.Nine_To_Twenty_One:
                    return ResourceSettingHelper.Text("COM_SID_ARK_CCAPR_9_21");

                case TextType.Nine_To_Thirty_Two:
                    return ResourceSettingHelper.Text("COM_SID_ARK_CCAPR_9_32");

                default:
                    FSLogger.Info("Wrong type !!! : " + type.ToString());
                    return "";
            }
        }

        /// <summary>
        /// Leaves title null and sets only subtitle, dim and the two icon paths, with the flag
        /// copied into extension.dim. Any exception from Text propagates out before serialization.
        /// The result is the JSON of all public fields, including the nested extension and the type
        /// "SettingPreview".
        /// </summary>
        public static string Data(bool flagDim)
        {
            ResourcePreview resource = new ResourcePreview();
            resource.subtitle = Text(TextType.ScreenRatio);

            //아이콘 경로 
            FSLogger.Info("[Screen Ratio] icon res path");
            resource.extension.dim = flagDim;
            resource.focused_icon = ResourceSettingHelper.GetLocalResourcePath("ark_screen_ratio.json");
            resource.unfocused_icon = ResourceSettingHelper.GetLocalResourcePath("/ark_screen_ratio.json");

            FSLogger.Info("[Screen Ratio] icon res path "+ resource.focused_icon);

            return JsonConvert.SerializeObject(resource);
        }
    }
}
