using System;
using Tizen.TV.System;
using Tizen.Uix.Tts;

namespace Tizen.Tv.App.FirstScreen.Hotel.PopupPackage.Common
{
    /// <summary>
    /// Speaks the popup's voice guide through one screen-reader TTS client, only while the TV's
    /// voice guide setting is on. A screen's entry guide (onEnterVoiceGuideDone) cuts off what is
    /// being spoken; other texts are queued behind it.
    /// </summary>
    internal class TtsService
    {
        private const string VoiceGuideVconfKey = "db/setting/accessibility/tts";

        private static TtsService instance;
        private TtsClient client;

        public static TtsService Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new TtsService();
                }
                return instance;
            }
        }

        private TtsService()
        {
        }

        public void Play(string text, bool onEnterVoiceGuideDone = false)
        {
            int voiceGuide;
            if (Vconf.GetInt(VoiceGuideVconfKey, out voiceGuide) != 0 || voiceGuide == 0)
            {
                Logger.Debug("Voice guide is off");
                return;
            }
            if (string.IsNullOrEmpty(text))
            {
                return;
            }

            if (client == null)
            {
                client = new TtsClient();
                client.CurrentMode = Mode.ScreenReader;
            }
            if (client.CurrentState == State.Created)
            {
                client.Prepare();
            }

            bool speaking = client.CurrentState == State.Playing || client.CurrentState == State.Paused;
            if (speaking && onEnterVoiceGuideDone)
            {
                client.Stop();
                speaking = false;
            }

            client.AddText(text, null, 0, 0);
            // A queued text follows the one being spoken without a new Play.
            if (!speaking && client.CurrentState == State.Ready)
            {
                client.Play();
            }
        }
    }
}
