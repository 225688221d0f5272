/*
 * Maps game mode enum values to localized strings and builds the JSON preview for the game mode
 * quick setting tile. Text looks up one string by a fixed key through ResourceSettingHelper. Data
 * fills a ResourcePreview with the title, dim flag, subtitle and icon paths for the chosen state,
 * then serializes it with Json.NET. Neither method keeps state, so they can be called in any
 * order. Both log and return an empty string for a value outside the declared enum members.
 */
using Tizen.Tv.App.CoBA.Components.Hotel;
namespace Tizen.Tv.App.CoBA.Components.Setting
{
    using Newtonsoft.Json;
    using Tizen.TV.Service.CoBA.Common;

    /// <summary>
    /// This sealed class defines resource list for GameMode.
    /// </summary>
    public sealed class ResourceGameMode
    {
        /// <summary>
        /// Each alias has the same underlying value as the member it is assigned, so it reaches
        /// that member's case in Text. For example, Menu_GameModeSetting returns the same string as
        /// GotoGameModeSetting.
        /// </summary>
        public enum TextType
        {
            GameMode,
            NotAvailable,
            NotAvailableExternalSource,
            FunctionIsNotReady,
            GotoGameModeSetting,
            GotoInputDeviceManager,
            Ok,
            Skip,
            Information,
            On,
            Auto,
            EnergyRegulation,
            GameModePerformance,

            // The names the hotel and setting components (013, 011) give these.
            Menu_GameModeSetting = GotoGameModeSetting,
            /// <summary>
            /// NotAvailable has two aliases here, so Msg_Disabled and Msg_Disabled_CloudGame always
            /// return the same text.
            /// </summary>
            Msg_Disabled = NotAvailable,
            Msg_Disabled_CloudGame = NotAvailable,
            Msg_Disabled_NoExternalDevice = NotAvailableExternalSource,
            Title_GameMode = GameMode,
        }

        /// <summary>
        /// GameMode_Game_Settings equals On, so Data handles it exactly like On, including the
        /// choice of boost icon.
        /// </summary>
        public enum UIType
        {
            Off,
            On,
            Auto,

            // The names the hotel and setting components (013, 011) give these.
            GameMode_Game_Settings = On,
        }

        /// <summary>
        /// Each text type resolves to one fixed string key, and the result comes from
        /// ResourceSettingHelper.Text. An alias resolves through the case of the member it equals.
        /// </summary>
        public static string Text(TextType type)
        {
            switch (type)
            {
                case TextType.GameMode:
                    return ResourceSettingHelper.Text("COM_SID_GAME_MODE_KR_MONITOR_ABBR_10");
                case TextType.NotAvailable:
                    return ResourceSettingHelper.Text("TV_SID_QUICKSETTINGS_GAME_MODE_NOT_AVAILABLE");
                case TextType.NotAvailableExternalSource:
                    return ResourceSettingHelper.Text("TV_SID_QUICK_SETTINGS_GAME_MODE_AVAIL_CURRRENT_SOUCE_EXTERNAL");
                case TextType.FunctionIsNotReady:
                    return ResourceSettingHelper.Text("COM_TV_SID_THIS_FUNCTION_ISNT_AVAILABLE");
                case TextType.GotoGameModeSetting:
                    return ResourceSettingHelper.Text("TV_SID_QUICKSETTINGS_GO_TO_GAMEMODE_SETTINGS");
                case TextType.GotoInputDeviceManager:
                    return ResourceSettingHelper.Text("TV_SID_QUICKSETTINGS_GO_INPUT_DEVICE_MANAGER");
                case TextType.Ok:
                    return ResourceSettingHelper.Text("COM_SID_OK");
                case TextType.Skip:
                    return ResourceSettingHelper.Text("COM_SID_SKIP");
                case TextType.Information:
                    return ResourceSettingHelper.Text("COM_SID_INFORMATION_FEMALEID");
                case TextType.On:
                    return ResourceSettingHelper.Text("COM_SID_SECURITY_ON");
                case TextType.Auto:
                    return ResourceSettingHelper.Text("COM_SID_AUTO_MALEID");
                case TextType.EnergyRegulation:
                    return ResourceSettingHelper.Text("TV_SID_QUICKSETTINGS_MIX_CAJUL_CHANGE_THIS_MAY_INCREASE_PWR_OK");
                case TextType.GameModePerformance:
                    return ResourceSettingHelper.Text("TV_SID_CONNECTION_CBAUG_DURING_GAME_MODE_PERFORMANCE");
                // Every declared value has a case, so this branch is reached only when an integer
                // outside 0 to 12 is cast to TextType. It logs the enum name and returns an empty
                // string instead of throwing.
                default:
                    FSLogger.DebugC("Wrong type !!! : %s1", 9999999, 9999999, 9999999, 9999999, 9999999, FSLogger.GetEnumName(type), null, null, null, null, 9999999, 9999999, 9999999, 9999999, 9999999);
                    return "";
            }
        }

        /// <summary>
        /// The extension.dim field gets flagDim for every state. boostOn matters only for On, where
        /// it replaces the regular icon with the boost icon. For example, Data(UIType.On, false,
        /// true) gives the on subtitle with the 59 boost icon. Data(UIType.Auto, true, true)
        /// ignores boostOn and gives the auto icon with dim set.
        /// </summary>
        public static string Data(UIType type, bool flagDim, bool boostOn = false)
        {
            ResourcePreview res = new ResourcePreview();
            // The title uses the same string key as Text(TextType.GameMode), so the tile title
            // matches the game mode text.
            res.title = ResourceSettingHelper.Text("COM_SID_GAME_MODE_KR_MONITOR_ABBR_10");
            res.extension.dim = flagDim;
            switch (type)
            {
                case UIType.Off:
                    res.subtitle = ResourceSettingHelper.Text("COM_SID_SECURITY_OFF");
                    // The focused and unfocused icons use the same file, so the tile icon does not
                    // change with focus.
                    res.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/57_gamemode_Off.json");
                    res.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/57_gamemode_Off.json");
                    break;
                case UIType.On:
                    res.subtitle = ResourceSettingHelper.Text("COM_SID_SECURITY_ON");
                    if (boostOn == true)
                    {
                        res.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/59_gamemode_game boost.json");
                        res.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/59_gamemode_game boost.json");
                    }
                    else
                    {
                        res.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/56_gamemode_On.json");
                        res.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/56_gamemode_On.json");
                    }
                    break;
                case UIType.Auto:
                    res.subtitle = ResourceSettingHelper.Text("COM_SID_AUTO_MALEID");
                    res.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/58_gamemode_Auto.json");
                    res.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/58_gamemode_Auto.json");
                    break;
                // This branch is reached only for values other than Off, On and Auto. The caller
                // then gets an empty string instead of JSON, so code that parses the result must
                // handle that case.
                default:
                    FSLogger.DebugC("Wrong type !!! : %s1", 9999999, 9999999, 9999999, 9999999, 9999999, FSLogger.GetEnumName(type), null, null, null, null, 9999999, 9999999, 9999999, 9999999, 9999999);
                    return "";
            }
            // Only the three valid states get here, and each has already set its subtitle and both
            // icons.
            return JsonConvert.SerializeObject(res);
        }
    }
}
