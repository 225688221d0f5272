/*
 * Speaks text through one shared TTS player, and only when the accessibility text-to-speech
 * setting read from vconf is on.
 */
using Tizen.NUI;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.PConScreen
{
    public static class TTSController
    {
        public static TTSPlayer ttsPlayer;

        public static void PlayTTS(string text)
        {
            FSLogger.Debug("PlayTTS : " + text);
            if (IsTtsOn())
            {
                if (ttsPlayer == null)
                {
                    // The player is created on the first call that finds TTS on, then reused by
                    // later calls.
                    ttsPlayer = TTSPlayer.Get(TTSPlayer.TTSMode.Default);
                }
                ttsPlayer.Play(text);
            }
        }

        public static bool IsTtsOn()
        {
            bool isTtsOn = false;
            VconfUtil.GetVconfValue("db/setting/accessibility/tts", out isTtsOn);
            FSLogger.Info("Accessibility tts setting: " + isTtsOn);
            return isTtsOn;
        }
    }
}
