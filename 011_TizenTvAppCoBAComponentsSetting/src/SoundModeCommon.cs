/*
 * Shared helpers for the sound-mode setting decide whether selecting the menu must be blocked, and
 * show the reason in a message box. The message boxes are built from resource strings, each with a
 * single Cancel button. The class keeps a static cached AI sound flag and reports whether output
 * currently goes to an external speaker rather than the TV speaker. UpdateAiSoundStatus has to run
 * before AIStatus is read if the value must be current, since nothing else here refreshes it.
 * FlagSoundBarMode and ShowDisableInfomation both query the current speaker route through the
 * audio manager.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Multimedia;
using Tizen.TV.Multimedia.Audio;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.BPI.MessageBox;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System;
using Tizen.TV.System.Avoc;


namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class SoundModeCommon
    {
        /* Sound Out 0 check while Game mode */
        public static bool ShowDisableInfomation(bool flagEnable, bool flagGameSoundMode = false)
        {
            // Game sound mode takes precedence: it shows the game-mode information popup and
            // returns true whatever flagEnable is.
            if (flagGameSoundMode)
            {
                return ShowErrorInfomation();
            }

            // An enabled menu is not blocked, so false tells the caller to carry on with its
            // normal selection handling.
            if (flagEnable)
            {
                return false;
            }

            // ALL is only the starting value; if the query leaves it unchanged, the default branch
            // below is taken.
            SoundTvOutputRoute speakerSelection = SoundTvOutputRoute.ALL;
            Audio.SoundManagerGetSpeakerSelection(ref speakerSelection);
            FSLogger.DebugC("speakerSelection: %s1", FSLogger.GetEnumName(speakerSelection));
            // Every branch returns true: the TV_SPEAKER route gets the FunctionUnavailable text,
            // and any other route gets the SpearkerUnavailable text.
            switch (speakerSelection)
            {
                case SoundTvOutputRoute.TV_SPEAKER:
                    ShowErrorInfomation(SoundModeCommon.MessageType.FunctionUnavailable);
                    return true;       

                default:
                    ShowErrorInfomation(SoundModeCommon.MessageType.SpearkerUnavailable);
                    return true;                    
            }
        }

        /* Error message with Resource */
        public enum MessageType
        {
            SpearkerUnavailable,
            FunctionUnavailable,
            SoundModeUnavailable,
        }

        /// <summary>
        /// The title is the menu title for SoundModeUnavailable and the main popup text for the
        /// other two types; the body comes from ContentsText.
        /// </summary>
        public static void ShowErrorInfomation(SoundModeCommon.MessageType type)
        {
            List<MessageBox.Button> kButtonList = new List<MessageBox.Button>
            {
                new MessageBox.Button(ResourceSoundMode.Text(ResourceSoundMode.TextType.Button_Cancel))
            };

            var kTitle = type == SoundModeCommon.MessageType.SoundModeUnavailable ? ResourceSoundMode.Text(ResourceSoundMode.TextType.MenuTitle) : ResourceSoundMode.Text(ResourceSoundMode.TextType.Popup_Main_Text);
            MessageBox kMessage = new MessageBox(kTitle, ContentsText(type), kButtonList);
            kMessage.Show();
        }

        /// <summary>
        /// This parameterless overload is the one picked by ShowDisableInfomation in game sound
        /// mode. The game-mode template is filled through string.Format with three resource strings
        /// as placeholders {0} to {2}. It always returns true, so the caller can return its result
        /// directly.
        /// </summary>
        private static bool ShowErrorInfomation()
        {
            var kContent = ResourcePictureMode.Text(ResourcePictureMode.TextType.PictureMode_GameSoundMode_InfomationMsg);
            kContent = string.Format(kContent, ResourceSoundMode.Text(ResourceSoundMode.TextType.Popup_Main_Text), ResourcePictureMode.Text(ResourcePictureMode.TextType.Information), ResourcePictureMode.Text(ResourcePictureMode.TextType.Game_Mode));

            List<MessageBox.Button> kButtonList = new List<MessageBox.Button>
            {
                new MessageBox.Button(ResourceSoundMode.Text(ResourceSoundMode.TextType.Button_Cancel))
            };

            var kTitle = ResourceSoundMode.Text(ResourceSoundMode.TextType.Popup_Main_Text);
            MessageBox kMessage = new MessageBox(kTitle, kContent, kButtonList);
            kMessage.Show();
            
            return true;
        }

        /// <summary>
        /// Each of the three MessageType values maps to its own resource text; any other value
        /// falls through to an empty string.
        /// </summary>
        private static string ContentsText(SoundModeCommon.MessageType type)
        {
            switch (type)
            {
                case MessageType.SoundModeUnavailable:
                    return ResourceSoundMode.Text(ResourceSoundMode.TextType.TV_Only_Available_For_Equalizer_Setting);

                case MessageType.SpearkerUnavailable:
                    return ResourceSoundMode.Text(ResourceSoundMode.TextType.Equalizer_TV_speaker_no_off);

                case MessageType.FunctionUnavailable:
                    return ResourceSoundMode.Text(ResourceSoundMode.TextType.Equalizer_TV_speaker_no_sub);
            }
            return "";
        }

        /* AI SoundMode*/
        public static bool AIStatus { get; set; } = false;

        /// <summary>
        /// AIStatus becomes true if the vconf flag reads 1, or else if Avoc reports scene-based AI
        /// audio as 1; otherwise it ends false. A failed vconf read is only logged and falls
        /// through to the Avoc query.
        /// </summary>
        public static void UpdateAiSoundStatus()
        {            
            if (Vconf.GetInt("db/aisound-app/ava_onoff_flag", out int nVal) != (int)Vconf.Result.VCONF_OK) //0x00000000: VCONF_OK
            {
                FSLogger.InfoC("Get db/aisound-app/ava_onoff_flag falied");
            }
            else if (nVal == 1)
            {
                FSLogger.InfoC("AVA On");
                AIStatus = true;
                return;
            }

            // The CheckDeadlock object is disposed when the block ends, so it spans only the Avoc
            // call and its handling.
            using (new CheckDeadlock("AvocGetAiAudioSceneBased", "UpdateAiSoundStatus"))
            {
                try
                {
                    int ret = Avocd.AvocGetAiAudioSceneBased(out int isAiAudioSceneBased);
                    // A nonzero return is only logged; isAiAudioSceneBased is still read and
                    // compared afterwards.
                    if (ret != (int)Vconf.Result.VCONF_OK) //0x00000000: VCONF_OK
                    {
                        FSLogger.ErrorC("AvocGetAiAudioSceneBased failed");
                    }
                    //isAiAudioSceneBased == 1 is AI mode On
                    FSLogger.DebugC("AvocGetAiAudioSceneBased: %d1", isAiAudioSceneBased);
                    if (isAiAudioSceneBased == 1)
                    {
                        AIStatus = true;
                        return;
                    }
                }
                catch (Exception e)
                {
                    // The exception is logged and swallowed, so execution reaches the assignment
                    // below and AIStatus ends false.
                    FSLogger.Exception(e);
                }
            }

            // Reached on every path that did not return early with true.
            AIStatus = false;
        }


        /* For SoundBar mode */
        public static bool FlagSoundBarMode()
        {
            int nVal;
            // nVal holds the external speaker handshaking config value; it only matters when the
            // route is not a TV speaker route.
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.EXTERNAL_SPK_HANDSHAKING, out nVal);
            FSLogger.DebugC("extSpeakerHandshaking: %d1", nVal);

            // 2. TV SPK가 실제 Selection 인지 체크.
            SoundTvOutputRoute speakerSelection = SoundTvOutputRoute.ALL;
            Audio.SoundManagerGetSpeakerSelection(ref speakerSelection);
            FSLogger.DebugC("speakerSelection: %s1", FSLogger.GetEnumName(speakerSelection));

            // Worked cases: TV_SPEAKER or TV_SPEAKER_AUDIO_RECEIVER gives false whatever nVal is.
            // Any other route with nVal 0 gives false, and any other route with nVal 1 gives true.
            switch (speakerSelection)
            {
                case SoundTvOutputRoute.TV_SPEAKER:
                case SoundTvOutputRoute.TV_SPEAKER_AUDIO_RECEIVER:
                    return false;

                default:
                    if (nVal == 0)
                    {
                        return false;
                    }                    
                    break;
            }

            return true;
        }
    }
}
