/*
 * ResourceSoundMode turns sound mode enum values into localized text and JSON preview resources.
 * Text maps each TextType to a string id resolved through ResourceSettingHelper.Text. Data fills a
 * ResourcePreview with a fixed title, the caller's dim flag, and a subtitle and icon path chosen
 * by UIType, then serializes it with Json.NET. Both methods log and return an empty string for a
 * value that no case handles. Each enum also declares alias members that share values with primary
 * members, so the switches never list the aliases yet still handle them.
 */
using Newtonsoft.Json;
using Tizen.TV.Service.CoBA.Common;
using Tizen.Tv.App.CoBA.Components.Hotel;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    /// <summary>
    /// The class manages sound modes
    /// </summary>
    public sealed class ResourceSoundMode
    {

        /// <summary>
        /// The method provides text used by sound modes by the text type
        /// </summary>
        /// <param name="type">The enum of the text</param>
        /// <returns>The text of string</returns>
        public static string Text(TextType type)
        {
            // Alias members are equal to their primary members, so for example TextType.MENU_TITLE
            // matches case SoundMode and returns the same string.
            switch (type)
            {
                case TextType.SetupSoundMode:
                    return ResourceSettingHelper.Text("TV_SID_EQUALIZER_SETUP");
                case TextType.SoundMode:
                    return ResourceSettingHelper.Text("SID_SOUND_MODE");
                case TextType.SpeakerUnavailable:
                    return ResourceSettingHelper.Text("TV_SID_SOUND_MODE_UNAVAIL_SPEAKER");
                case TextType.EqualizerUnavailable:
                    return ResourceSettingHelper.Text("TV_SID_EDEN_EQUALIZER_AVAIL_SOUND_MODE_STANDARD");
                case TextType.FunctionUnavailable:
                    return ResourceSettingHelper.Text("COM_TV_SID_THIS_FUNCTION_ISNT_AVAILABLE");
                case TextType.Ok:
                    return ResourceSettingHelper.Text("COM_SID_OK");
                // Only a value outside the six primary members reaches here, such as (TextType)6,
                // and the caller gets an empty string, not a resource text.
                default:
                    FSLogger.Debug($"Wrong type !!! : {FSLogger.GetEnumName(type)}");
                    return "";
            }
        }

        /// <summary>
        /// This method provides the contents of resources for the sound mode directly.
        /// </summary>
        /// <param name="type">The enum of sound mode UI type</param>
        /// <param name="flagDim">It is true if the quick panel's dim is covered otherwise it is false.</param>
        /// <param name="flagAiSoundStatus">true if Ai sound status is on or false if Ai sound status is off</param>
        /// <returns>Recource string for each Ui type (UI type for preview)</returns>
        public static string Data(UIType type, bool flagDim, bool flagAiSoundStatus)
        {
            // Title and dim are set before the switch for every type, so each case only has to
            // fill the subtitle and the two icon paths.
            ResourcePreview res = new ResourcePreview();

            res.title = ResourceSettingHelper.Text("SID_SOUND_MODE");
            res.extension.dim = flagDim;
            FSLogger.Debug($"UIType: {FSLogger.GetEnumName(type)}, flagDim: {(flagDim ? "T" : "F")}, flagAiSoundStatus: {(flagAiSoundStatus ? "T" : "F")}");

            // Each case assigns the same path to focused_icon and unfocused_icon, so the preview
            // icon does not change when focus moves.
            switch (type)
            {
                case UIType.Amplify:
                    res.subtitle = ResourceSettingHelper.Text("COM_SID_AMPLIFY");
                    // flagAiSoundStatus is read only here and in the Standard case; every other
                    // mode ignores it and always gets the same icon.
                    if (flagAiSoundStatus == true)
                    {
                        res.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/89_AI_sound mode_amplify.json");
                        res.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/89_AI_sound mode_amplify.json");
                    }
                    else
                    {
                        res.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/27_soundmode_Amplify.json");
                        res.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/27_soundmode_Amplify.json");
                    }
                    break;

                // The TV and soundbar variants of a mode share one case, so both produce the same
                // subtitle and icon.
                case UIType.ClearVoice:
                case UIType.SoundbarSpeech:
                    res.subtitle = ResourceSettingHelper.Text("COM_SID_CLEAR_VOICE");
                    res.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/22_soundmode_Clear.json");
                    res.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/22_soundmode_Clear.json");
                    break;
                case UIType.Movie:
                case UIType.SoundbarMovie:
                    res.subtitle = ResourceSettingHelper.Text("COM_SID_MOVIE_KR_SOUND");
                    res.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/24_soundmode_Movie.json");
                    res.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/24_soundmode_Movie.json");
                    break;
                case UIType.Music:
                case UIType.SoundbarMusic:
                    res.subtitle = ResourceSettingHelper.Text("COM_TV_SID_MUSIC");
                    res.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/25_soundmode_Music.json");
                    res.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/25_soundmode_Music.json");
                    break;
                // Optimize and SoundbarSmart use the same Smart Audio icon file but different
                // subtitle text ids.
                case UIType.Optimize:
                    res.subtitle = ResourceSettingHelper.Text("TV_SID_SPEAKER_OPTIMIZED_MALEID");
                    res.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/30_soundmode_Smart Audio.json");
                    res.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/30_soundmode_Smart Audio.json");
                    break;
                // This text id is also used by SoundbarAdaptive, but that case picks a different
                // icon file.
                case UIType.Adative:
                    res.subtitle = ResourceSettingHelper.Text("TV_SID_AITECH_ADAPTIVE_SOUND_KR_SETTINGS");
                    res.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/130_soundmode_adaptive_sound.json");
                    res.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/130_soundmode_adaptive_sound.json");
                    break;
                case UIType.Standard:
                case UIType.SoundbarStandard:
                    res.subtitle = ResourceSettingHelper.Text("COM_SID_STANDARD_KR_SOUND_MALEID");
                    // The check covers both Standard and SoundbarStandard. With the flag true,
                    // either one gets the AI standard icon (87), and with false it gets the plain
                    // standard icon (21).
                    if (flagAiSoundStatus == true)
                    {
                        res.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/87_AI_sound mode_standard.json");
                        res.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/87_AI_sound mode_standard.json");
                    }
                    else
                    {
                        res.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/21_soundmode_Standard.json");
                        res.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/21_soundmode_Standard.json");
                    }
                    break;
                case UIType.SoundbarDtsVirtualX:
                    // This subtitle is a literal and does not go through
                    // ResourceSettingHelper.Text, so it is the same in every UI language.
                    res.subtitle = "DTS Virtual:X";
                    res.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/126_soundmode_dts_virtualx.json");
                    res.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/126_soundmode_dts_virtualx.json");
                    break;
                case UIType.Game:
                case UIType.SoundbarGame:
                    res.subtitle = ResourceSettingHelper.Text("COM_SID_GAME");
                    res.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/23_soundmode_Game.json");
                    res.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/23_soundmode_Game.json");
                    break;
                case UIType.SoundbarSport:
                    res.subtitle = ResourceSettingHelper.Text("SID_SPORTS");
                    res.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/26_soundmode_Sports.json");
                    res.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/26_soundmode_Sports.json");
                    break;
                case UIType.SoundbarNight:
                    res.subtitle = ResourceSettingHelper.Text("SID_NIGHT");
                    res.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/29_soundmode_Night.json");
                    res.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/29_soundmode_Night.json");
                    break;
                case UIType.SoundbarSurround:
                    res.subtitle = ResourceSettingHelper.Text("COM_TV_SID_SURROUND_MODE");
                    res.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/28_soundmode_Surround.json");
                    res.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/28_soundmode_Surround.json");
                    break;
                case UIType.SoundbarSmart:
                    res.subtitle = ResourceSettingHelper.Text("TV_SID_SPEAKER_SOUND_OPTION_SMART");
                    res.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/30_soundmode_Smart Audio.json");
                    res.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/30_soundmode_Smart Audio.json");
                    break;
                // SoundbarAdaptive and SoundbarAdaptivePlus differ only in subtitle and share this
                // icon file.
                case UIType.SoundbarAdaptive:
                    res.subtitle = ResourceSettingHelper.Text("TV_SID_AITECH_ADAPTIVE_SOUND_KR_SETTINGS");
                    res.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/109_AI_soundmode_defalut.json");
                    res.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/109_AI_soundmode_defalut.json");
                    break;
                case UIType.SoundbarBassBoost:
                    res.subtitle = ResourceSettingHelper.Text("TV_SID_SOUNDMODE_CAOCT_BASS_BOOST");
                    res.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/137_soundmode_BassBoost.json");
                    res.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/137_soundmode_BassBoost.json");
                    break;
                case UIType.SoundbarAdaptivePlus:
                    res.subtitle = ResourceSettingHelper.Text("TV_SID_SETTINGS_ADAPTIVE_SOUND_PLUS");
                    res.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/109_AI_soundmode_defalut.json");
                    res.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/109_AI_soundmode_defalut.json");
                    break;
                // The partly filled res is discarded here. A value with no case, such as
                // (UIType)21, returns an empty string instead of JSON, so callers cannot parse the
                // result in that case.
                default:
                    FSLogger.Debug($"Wrong type !!! : {FSLogger.GetEnumName(type)}");
                    return "";
            }
            // The whole ResourcePreview is serialized, including the title and dim set before the
            // switch.
            return JsonConvert.SerializeObject(res);
        }

        /// <summary>
        /// The enum of the text
        /// </summary>
        public enum TextType
        {
            /// <summary>
            /// The six primary members take the values 0 to 5 in declaration order.
            /// </summary>
            SetupSoundMode,
            SoundMode,
            SpeakerUnavailable,
            EqualizerUnavailable,
            FunctionUnavailable,
            Ok,

            // The names the hotel and setting components (013, 011) give these.
            MENU_TITLE = SoundMode,
            /// <summary>
            /// This alias and the next resolve to SetupSoundMode, so they return the equalizer
            /// setup text rather than a title string.
            /// </summary>
            MENU_SUBTITLE = SetupSoundMode,
            VOICE_CONTEXT_LABEL_OPEN_BTN = SetupSoundMode,
            /// <summary>
            /// All three GAME_MODE aliases resolve to FunctionUnavailable, so each yields the same
            /// "function isn't available" text.
            /// </summary>
            GAME_MODE_PIC_ON = FunctionUnavailable,
            GAME_MODE_TV_M = FunctionUnavailable,
            GAME_MODE_TV_ON = FunctionUnavailable,
        }

        /// <summary>
        /// The enum of the UI type for each sound mode
        /// </summary>
        public enum UIType
        {
            /// <summary>
            /// The primary members take the values 0 to 20 in declaration order. The aliases below
            /// refer to them by name, so they stay equal to their targets even if members here are
            /// reordered.
            /// </summary>
            Amplify,
            ClearVoice,
            Movie,
            Music,
            Optimize,
            Adative,
            Standard,
            Game,
            SoundbarStandard,
            SoundbarDtsVirtualX,
            SoundbarMusic,
            SoundbarSpeech,
            SoundbarSport,
            SoundbarMovie,
            SoundbarNight,
            SoundbarSurround,
            SoundbarSmart,
            SoundbarGame,
            SoundbarAdaptive,
            SoundbarBassBoost,
            SoundbarAdaptivePlus,

            // The names the hotel and setting components (013, 011) give these.
            ADAPTIVE = Adative,
            /// <summary>
            /// AVAXLASQ resolves to Optimize, so Data gives it the speaker optimized subtitle and
            /// the Smart Audio icon.
            /// </summary>
            AVAXLASQ = Optimize,
            /// <summary>
            /// Each SoundBar alias differs from its target only in casing. Because they share
            /// values, the Soundbar cases in Data handle them without separate labels.
            /// </summary>
            SoundBarStandard = SoundbarStandard,
            SoundBarDTSVirtualX = SoundbarDtsVirtualX,
            SoundBarMusic = SoundbarMusic,
            SoundBarSpeech = SoundbarSpeech,
            SoundBarSport = SoundbarSport,
            SoundBarMovie = SoundbarMovie,
            SoundBarNight = SoundbarNight,
            SoundBarSurround = SoundbarSurround,
            SoundBarSmart = SoundbarSmart,
            SoundBarGame = SoundbarGame,
            SoundBarAdaptive = SoundbarAdaptive,
            SoundBarBassBoost = SoundbarBassBoost,
            SoundBarAdaptivePlus = SoundbarAdaptivePlus,
        }
    }
}
