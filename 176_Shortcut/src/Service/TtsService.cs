/*
 * Speaks short strings through the platform text-to-speech client in screen-reader mode when the
 * TTS option in ConfigData is on. The client is created lazily on the first Play. Each Play stops
 * any speech in progress before queuing the new text, so a new string interrupts the previous one.
 * The finalizer unprepares and disposes the client.
 */
using System;
using Tizen.Uix.Tts;
using Shortcut.Data;

namespace Shortcut.Service
{
    class TtsService
    {
        private static TtsService instance;
        private static object sync = new object();
        TtsClient tts;

        private TtsService() {}
        ~TtsService()
        {
            if (tts != null)
            {
                tts.Unprepare();
                tts.Dispose();
                tts = null;
            }
        }

        public static TtsService Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (sync)
                    {
                        if (instance == null)
                            instance = new TtsService();
                    }
                }
                return instance;
            }
        }

        public void Create()
        {
            if (!ConfigData.TTS) return;
            try
            {
                tts = new TtsClient();
                tts.CurrentMode = Mode.ScreenReader;
                tts.Prepare();
            }
            catch (Exception e)
            {
                Logger.Error(e.Message);
            }
        }

        public void Play(string str)
        {
            if (!ConfigData.TTS) return;
            if (String.IsNullOrEmpty(str)) return;
            if (tts == null) Create();
            try
            {
                Tizen.Uix.Tts.State state = tts.CurrentState;
                // Brings the client to Ready: a freshly created client is prepared, and playing or
                // paused speech is stopped. Any other state is left as it is.
                switch (state)
                {
                    case Tizen.Uix.Tts.State.Created:
                        Logger.Debug("TTS Preapre");
                        tts.Prepare();
                        break;
                    case Tizen.Uix.Tts.State.Playing:
                    case Tizen.Uix.Tts.State.Paused:
                        Logger.Debug("TTS Stop");
                        tts.Stop();
                        break;
                    default:
                        break;
                }

                // If the state is still not Ready after that step, the text is dropped rather than
                // queued.
                if (tts.CurrentState != Tizen.Uix.Tts.State.Ready)
                {
                    Logger.Error("TTS not ready (" + tts.CurrentState.ToString() + ")");
                    return;
                }

                if (tts.CurrentState == Tizen.Uix.Tts.State.Ready)
                {
                    tts.AddText(str, null, 0, 0);
                    tts.Play();
                    Logger.Debug("TTS Play: " + str);
                }
            }
            catch (Exception e)
            {
                Logger.Error(e.Message);
            }
        }
    }
}
