/*
 * Maps setting text identifiers to localized strings by passing the matching key name to
 * ResourceSettingHelper.Text.
 */
namespace Tizen.Tv.App.CoBA.Components.Hotel
{
    public static class ResourceSetting
    {
        public enum TextType
        {
            COM_SID_OK,
            COM_SID_CANCEL,
            COM_TV_SID_THIS_FUNCTION_ISNT_AVAILABLE,
            SID_ON_KR_VOICE,
            TV_SID_EDEN_QUICK_SETTINGS,
            COM_SID_CLOSE,

            // The names the hotel and setting components (013, 011) give these.
            PowerLocked,
            OK = COM_SID_OK,
            SETTING_COMMON_OK = COM_SID_OK,
            SID_SM_Ok = COM_SID_OK,
            SETTING_COMMON_POP_GUIDE = COM_TV_SID_THIS_FUNCTION_ISNT_AVAILABLE,
            // The hotel widget's (145) name.
            Close = COM_SID_CLOSE,
        }

        /// <summary>
        /// Aliases share a base member's value: OK, SETTING_COMMON_OK and SID_SM_Ok hit the
        /// COM_SID_OK case, and Close hits COM_SID_CLOSE. PowerLocked has its own value and no
        /// case, so it returns its name, "PowerLocked", without localization.
        /// </summary>
        public static string Text(TextType type)
        {
            switch (type)
            {
                case TextType.COM_SID_OK: return ResourceSettingHelper.Text("COM_SID_OK");
                case TextType.COM_SID_CANCEL: return ResourceSettingHelper.Text("COM_SID_CANCEL");
                case TextType.COM_TV_SID_THIS_FUNCTION_ISNT_AVAILABLE: return ResourceSettingHelper.Text("COM_TV_SID_THIS_FUNCTION_ISNT_AVAILABLE");
                case TextType.SID_ON_KR_VOICE: return ResourceSettingHelper.Text("SID_ON_KR_VOICE");
                case TextType.TV_SID_EDEN_QUICK_SETTINGS: return ResourceSettingHelper.Text("TV_SID_EDEN_QUICK_SETTINGS");
                case TextType.COM_SID_CLOSE: return ResourceSettingHelper.Text("COM_SID_CLOSE");

            }

            // Reached only for values without a case. An integer cast to TextType that is outside
            // the enum comes back as its number, for example "42".
            return type.ToString();
        }
    }
}
