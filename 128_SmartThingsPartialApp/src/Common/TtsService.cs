using System;
using Tizen.TV.System;
using Tizen.Uix.Tts;

namespace SmartThingsPartialApp.Common
{
    // Written for the build: ToastPopup reads its message aloud through this service, which no
    // file of the part held. It speaks only while the TV's screen reader setting is on.
    internal class TtsService
    {
        private static readonly TtsService instance = new TtsService();
        private TtsClient client;

        public static TtsService Instance => instance;

        private TtsService()
        {
        }

        public void Play(string contents)
        {
            Vconf.GetBool("db/setting/accessibility/tts", out bool ttsOn);
            if (!ttsOn)
            {
                return;
            }
            try
            {
                if (client == null)
                {
                    client = new TtsClient { CurrentMode = Mode.ScreenReader };
                    client.StateChanged += (s, e) =>
                    {
                        if (e.Current == State.Ready)
                        {
                            client.Play();
                        }
                    };
                    client.Prepare();
                }
                client.AddText(string.IsNullOrEmpty(contents) ? " " : contents, "", 0, 0);
                if (client.CurrentState == State.Ready)
                {
                    client.Play();
                }
            }
            catch (InvalidOperationException e)
            {
                Logger.Error("TTS failed: " + e.Message);
            }
        }
    }
}
