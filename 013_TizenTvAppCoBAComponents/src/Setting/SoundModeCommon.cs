/*
 * Decides whether the sound mode menu may open and, when it may not, shows a one-button message
 * box saying why. ShowDisableInfomation checks, in this order, the TV speaker config, a game-sound
 * flag, the caller's enable flag and the audio route, then picks a MessageType that
 * ShowErrorInfomation turns into a title and a body through ContentsText. UpdateAiSoundStatus
 * refreshes the shared static AIStatus, and FlagSoundBarMode reports the sound bar case from the
 * route and a handshaking config value.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Multimedia;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System;
using Tizen.TV.System.Avoc;
using static Tizen.TV.System.Avoc.LibavocEnum;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class SoundModeCommon
    {
        public enum MessageType
        {
            SpearkerUnavailable,
            FunctionUnavailable,
            SoundModeUnavailable,
        }

        /// <summary>
        /// Process-wide flag written only by UpdateAiSoundStatus; readers see the value from its
        /// last call, and false before any call.
        /// </summary>
        public static bool AIStatus
        {
            get; set;
        }
    
        /// <summary>
        /// Returns true when a message box was shown and the caller should stop, and false only
        /// when flagEnable is true and neither of the first two checks fired. Example: speaker mode
        /// reads on, flagGameSoundMode is false, flagEnable is false and the route is TV_OUT_OFF,
        /// so SpearkerUnavailable is shown and true is returned; with route BOTH,
        /// FunctionUnavailable is shown instead.
        /// </summary>
        public static bool ShowDisableInfomation(bool flagEnable, bool flagGameSoundMode = false)
        {
            //Check TV Speaker Mode
            bool tvSpeakerMode;
            // If the config value cannot be read, this check is skipped rather than treated as
            // off.
            if (FSConfigAdapter.GetInstance().GetConfigBool (FSConfigAdapter.BoolKey.TV_SPEAKER_MODE, out tvSpeakerMode))
            {
                if (!tvSpeakerMode)
                {
                    ShowErrorInfomation(MessageType.FunctionUnavailable);
                    return true;
                }
            }

            // The game-sound message takes precedence over flagEnable, so it is shown even for an
            // enabled menu.
            if(flagGameSoundMode)
                return ShowErrorInfomation();

            if(flagEnable)  return false;

            SoundTvOutputRoute speakerSelection = SoundTvOutputRoute.SOUND_TV_OUT_OFF;
            Tizen.TV.Multimedia.Audio.SoundManagerGetSpeakerSelection(ref speakerSelection);
            FSLogger.DebugC("speakerSelection: %s1", s1: FSLogger.GetEnumName(speakerSelection));
            //SoundManagerSpeakerSelection returns filtered data.
            if (speakerSelection != SoundTvOutputRoute.SOUND_TV_OUT_BOTH)
            {
                ShowErrorInfomation(MessageType.SpearkerUnavailable);
                return true;
            }

            ShowErrorInfomation(MessageType.FunctionUnavailable);
            return true;
        }

        public static void ShowErrorInfomation(MessageType type)
        {
            List<MessageBox.Button> buttons = new List<MessageBox.Button>(){ new MessageBox.Button(ResourceSoundMode.Text(ResourceSoundMode.TextType.VOICE_CONTEXT_LABEL_OPEN_BTN)) };
            string title = (type == MessageType.SoundModeUnavailable)? ResourceSoundMode.Text(ResourceSoundMode.TextType.MENU_SUBTITLE) : ResourceSoundMode.Text(ResourceSoundMode.TextType.MENU_TITLE);
            MessageBox box = new MessageBox(title, ContentsText(type), buttons);
            box.Show();
        }
    
        /// <summary>
        /// Game-sound variant: fills the GAME_PICTURE_OFF template's format arguments with the
        /// sound menu title and then two picture submenu names, and always returns true so
        /// ShowDisableInfomation can return its result directly.
        /// </summary>
        private static bool ShowErrorInfomation()
        {
            string content = ResourcePictureMode.Text(ResourcePictureMode.TextType.GAME_PICTURE_OFF);
            content = string.Format(content, ResourceSoundMode.Text(ResourceSoundMode.TextType.MENU_TITLE), ResourcePictureMode.Text(ResourcePictureMode.TextType.MENU_PICTURE_SUBMENU1_NAME), ResourcePictureMode.Text(ResourcePictureMode.TextType.MENU_PICTURE_SUBMENU2_NAME));

            List<MessageBox.Button> buttons = new List<MessageBox.Button>(){ new MessageBox.Button(ResourceSoundMode.Text(ResourceSoundMode.TextType.VOICE_CONTEXT_LABEL_OPEN_BTN)) };
            string title = ResourceSoundMode.Text(ResourceSoundMode.TextType.MENU_TITLE);
            MessageBox box = new MessageBox(title, content, buttons);
            box.Show();
            return true;
        }

        private static string ContentsText(MessageType type)
        {
            switch (type)
            {
                 case MessageType.SoundModeUnavailable:
                    return ResourceSoundMode.Text(ResourceSoundMode.TextType.GAME_MODE_TV_ON);
                case MessageType.SpearkerUnavailable:
                    return ResourceSoundMode.Text(ResourceSoundMode.TextType.GAME_MODE_TV_M);
                case MessageType.FunctionUnavailable:
                    return ResourceSoundMode.Text(ResourceSoundMode.TextType.GAME_MODE_PIC_ON);
                default:
                    return "";
            }
        }

        /// <summary>
        /// AIStatus becomes true if the vconf flag reads 1, or otherwise if the Avoc scene-based
        /// query reports 1. A failed vconf read, an Avoc result other than 1, or an exception falls
        /// through to false. Example: the vconf read fails and Avoc returns 1, so AIStatus is true.
        /// </summary>
        public static void UpdateAiSoundStatus()
        {
            int iValue;
            if (Vconf.GetInt("db/aisound-app/ava_onoff_flag", out iValue) != 0)
            {
                FSLogger.InfoC ("Get db/aisound-app/ava_onoff_flag falied");
            }
            else
            {
                if(1 == iValue)
                {
                    FSLogger.InfoC ("AVA On");
                    AIStatus = true;
                    return;
                }
            }
            // The using block disposes the CheckDeadlock scope on every exit, including the early
            // return and the catch path.
            using(new CheckDeadlock("AvocGetAiAudioSceneBased"))
            {
                try
                {
                    int enable;
                    // A non-success code is only logged; enable is still tested below.
                    if (Avocd.AvocGetAiAudioSceneBased(out enable) != (int)AvocRetValue.AVOC_SUCCESS)
                    {
                        FSLogger.ErrorC("AvocGetAiAudioSceneBased failed");
                    }

                    FSLogger.DebugC("AvocGetAiAudioSceneBased: %d1", d1: enable);
                    if(1 == enable)
                    {
                        AIStatus = true;
                        return;
                    }
                }
                catch(Exception e)
                {
                    FSLogger.Exception(e);
                }
            }
            AIStatus = false;
        }

        /// <summary>
        /// True only when the route is neither BOTH nor EXTERNAL and the handshaking value is
        /// nonzero. Example: handshaking 1 with route OFF gives true; handshaking 1 with route
        /// EXTERNAL gives false, and handshaking 0 gives false with any route.
        /// </summary>
        public static bool FlagSoundBarMode()
        {
            int extSpeakerHandshaking;
            // The boolean result of this read is ignored; the out value is used as it is.
            FSConfigAdapter.GetInstance().GetConfigInt (FSConfigAdapter.IntKey.EXT_SPEAKER_HANDSHAKING, out extSpeakerHandshaking);

            FSLogger.DebugC("extSpeakerHandshaking: %d1", d1: extSpeakerHandshaking);

            SoundTvOutputRoute speakerSelection = SoundTvOutputRoute.SOUND_TV_OUT_OFF;
            Tizen.TV.Multimedia.Audio.SoundManagerGetSpeakerSelection(ref speakerSelection);
            FSLogger.DebugC("speakerSelection: %s1", s1: FSLogger.GetEnumName(speakerSelection));
            if(!((speakerSelection == SoundTvOutputRoute.SOUND_TV_OUT_BOTH) ||
                (speakerSelection == SoundTvOutputRoute.SOUND_TV_OUT_EXTERNAL)) &&
                extSpeakerHandshaking != 0)
            {
                return true;
            }

            return false;
        }
    }
}
