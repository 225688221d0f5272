// Written for the guide's pages (PageBase, PageIndex, ContainerViewIndex, ButtonViewIndex), which
// read their texts out through it and hold no copy of it; modelled on the other apps' wrappers
// (068's VoiceMusic.TtsWrapper).
using System;
using Tizen.TV.System.Information;
using Tizen.Uix.Tts;

namespace com.quavilor.tv.remoteguide
{
    /// <summary>
    /// Reads texts out while the TV's voice guide is on: one screen-reader TTS client for the app,
    /// made on the first text.
    /// </summary>
    public class TtsWrapper
    {
        public static TtsWrapper Instance { get; } = new TtsWrapper();

        private TtsClient client;

        private TtsWrapper()
        {
        }

        /// <summary>
        /// Says the text (an empty one is not said). With stopPrevious the text said before is cut
        /// off, else the new one follows it.
        /// </summary>
        public void Play(string text, bool stopPrevious = true)
        {
            SystemSettings.GetValueBool(SystemSettingsKey.UsageVoiceGuide, out bool voiceGuide);
            if (!voiceGuide || string.IsNullOrEmpty(text))
            {
                return;
            }
            try
            {
                if (client == null)
                {
                    client = new TtsClient();
                    client.CurrentMode = Mode.ScreenReader;
                    client.Prepare();
                }
                if (stopPrevious && (client.CurrentState == State.Playing || client.CurrentState == State.Paused))
                {
                    client.Stop();
                }
                client.AddText(text, null, 0, 0);
                client.Play();
                Logger.Info("TTS: " + text);
            }
            catch (Exception e)
            {
                Logger.Error("TTS failed: " + e.Message);
            }
        }
    }
}
