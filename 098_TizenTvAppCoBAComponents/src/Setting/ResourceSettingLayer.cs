/*
 * Maps the voice ids of the setting screens to the string ids sent with voice commands, and
 * serializes the common layer description. GetVoiceId returns raw resource keys rather than
 * translated text, unlike the Text methods of the other resource classes here, which pass keys
 * through ResourceSettingHelper.Text. Data takes no input and describes a layer with item
 * separators.
 */
using Newtonsoft.Json;
using Tizen.Tv.App.CoBA.Components.Hotel;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class ResourceSettingLayer
    {
        /// <summary>
        /// Members are numbered from 0 in order, so the sixteen named ids take 0 to 15 and the
        /// VOICE_CMD_ members take 16 to 30; adding a member in the middle shifts every value after
        /// it.
        /// </summary>
        public enum VoiceId
        {
            Dynamic,
            Standard,
            Movie,
            Natural,
            SoundBarStandard,
            Music,
            ClearVoice,
            Amplify,
            Optimize,
            TvSpeaker,
            DevicesList,
            AudioOutOptical,
            Off,
            On,
            QuickSetting,
            ToastMessage,

            // The voice command ids of the setting root (011 CompSetting.Voice); GetVoiceId gives their names.
            VOICE_CMD_SELECT_ACR,
            VOICE_CMD_SELECT_ALLSETTING,
            VOICE_CMD_SELECT_AUDIO_OUTPUT,
            VOICE_CMD_SELECT_BLUETOOTH,
            VOICE_CMD_SELECT_BOTTONAVIGATION,
            VOICE_CMD_SELECT_CUSTOM_NOTICE,
            VOICE_CMD_SELECT_GAME_MODE,
            VOICE_CMD_SELECT_MRU,
            VOICE_CMD_SELECT_PICTURE_MODE,
            VOICE_CMD_SELECT_POWER_SAVING,
            VOICE_CMD_SELECT_SOUND_MODE,
            VOICE_CMD_SELECT_SUBTITLE,
            VOICE_CMD_SELECT_VISION_INTELLIGENCE,
            VOICE_CMD_SETTINGS,
            VOICE_CMD_TOAST_TARGET,
        }
        /// <summary>
        /// Each defined member returns a fixed key; callers receive a key to look up, not display
        /// text.
        /// </summary>
        public static string GetVoiceId(VoiceId voiceId)
        {
            switch (voiceId)
            {
                case VoiceId.Dynamic: return "COM_SID_DYNAMIC";
                case VoiceId.Standard: return "COM_SID_STANDARD_KR_PICTURE_MALEID";
                case VoiceId.Movie: return "COM_SID_MOVIE";
                case VoiceId.Natural: return "COM_SID_NATURAL";
                case VoiceId.SoundBarStandard: return "COM_SID_STANDARD_KR_SOUND_MALEID";
                case VoiceId.Music: return "COM_TV_SID_MUSIC";
                case VoiceId.ClearVoice: return "COM_SID_CLEAR_VOICE";
                case VoiceId.Amplify: return "COM_SID_AMPLIFY";
                case VoiceId.Optimize: return "TV_SID_SPEAKER_OPTIMIZED_MALEID";
                case VoiceId.TvSpeaker: return "SID_TV_SPEAKER";
                case VoiceId.DevicesList: return "COM_TV_SID_BLUETOOTH_AUDIO_DEVICES_KR_LIST";
                case VoiceId.AudioOutOptical: return "TV_SID_AUDIO_OUT_OPTICAL";
                case VoiceId.Off: return "COM_SID_SECURITY_OFF";
                case VoiceId.On: return "COM_SID_SECURITY_ON";
                case VoiceId.QuickSetting: return "TV_SID_EDEN_QUICK_SETTINGS";
                case VoiceId.ToastMessage: return "TV_SID_FIRST_SCREEN_SET_MENU_NAME_CHANGE_SETTING_PICTURE_MODE";
                // The setting root's voice commands (011 CompSetting.Voice) are named by their own ids.
                case VoiceId.VOICE_CMD_SELECT_ACR:
                case VoiceId.VOICE_CMD_SELECT_ALLSETTING:
                case VoiceId.VOICE_CMD_SELECT_AUDIO_OUTPUT:
                case VoiceId.VOICE_CMD_SELECT_BLUETOOTH:
                case VoiceId.VOICE_CMD_SELECT_BOTTONAVIGATION:
                case VoiceId.VOICE_CMD_SELECT_CUSTOM_NOTICE:
                case VoiceId.VOICE_CMD_SELECT_GAME_MODE:
                case VoiceId.VOICE_CMD_SELECT_MRU:
                case VoiceId.VOICE_CMD_SELECT_PICTURE_MODE:
                case VoiceId.VOICE_CMD_SELECT_POWER_SAVING:
                case VoiceId.VOICE_CMD_SELECT_SOUND_MODE:
                case VoiceId.VOICE_CMD_SELECT_SUBTITLE:
                case VoiceId.VOICE_CMD_SELECT_VISION_INTELLIGENCE:
                case VoiceId.VOICE_CMD_SETTINGS:
                case VoiceId.VOICE_CMD_TOAST_TARGET:
                    // Enum ToString gives the member name, so VoiceId.VOICE_CMD_SETTINGS returns
                    // "VOICE_CMD_SETTINGS"; renaming one of these members changes the id it sends.
                    return voiceId.ToString();

                // Reached only by an integer cast outside 0 to 30; it logs and returns an empty
                // string.
                default:
                    FSLogger.DebugC("Wrong type !!! : %s1", voiceId.GetEnumName());
                    return "";
            }
        }
        /// <summary>
        /// Builds a ResourceCommon of type Layer with item separators turned on and returns it as
        /// JSON; unlike the preview builders it takes no dim flag.
        /// </summary>
        public static string Data()
        {
            ResourceCommon preview = new ResourceCommon();
            preview.type = "Layer";
            preview.item_separator = true;

            return JsonConvert.SerializeObject(preview);
        }
    }
}
