/*
 * Speaks screen-reader text when the accessibility TTS setting is on, and follows that vconf key
 * through a change callback. One TtsClient in ScreenReader mode is created and prepared at
 * construction, and made again on demand if creation left it null. TtsPlay stops any current
 * speech and, if the client is not Ready, keeps only the latest script. The StateChanged handler
 * replays that script once Ready is reached. The finalizer unprepares and disposes the client.
 */
using Tizen.TV.System;
using System;
using Tizen.Uix.Tts;
using System.Runtime.InteropServices;
using Tizen.TV.Service.CoBA.Common;

namespace com.quavilor.tv.CameraLauncher
{
    internal class TtsService : Singleton<TtsService>
    {
        private TtsClient tts;
        private bool isTtsOn = false;
        private string lastSavedScript = null;

        public TtsService() : base()
        {
            Vconf.NotifyKeyChanged("db/setting/accessibility/tts", TtsVconfChangedCallback, IntPtr.Zero);
            // The initial value is read after the callback is registered, so a change made between
            // the two calls is not lost.
            Vconf.GetBool("db/setting/accessibility/tts", out isTtsOn);

            Create();
        }

        ~TtsService() {
            if (tts != null)
            {
                tts.Unprepare();
                tts.Dispose();
                tts = null;
            }
        }

        public bool IsTTSON()
        {
            Log.Info(Tag, $"TTS is : {isTtsOn}");
            return isTtsOn;
        }

        private void Create()
        {
            Log.Info(Tag, "TTS Create");
            try
            {
                tts = new TtsClient()
                {
                    CurrentMode = Mode.ScreenReader
                };

                tts.Prepare();
                tts.StateChanged += TtsStateChangedCallback;
            }
            catch (Exception e)
            {
                Log.Error(Tag, e.Message);
            }
        }

        public void TtsPlay(string script)
        {
            Log.Info(Tag, "TtsPlay");
            if (!isTtsOn) return;
            if (string.IsNullOrEmpty(script)) return;
            if (tts == null) Create();

            try
            {
                // A Created client is prepared and a playing or paused one stopped, so a new
                // script replaces the old speech instead of queueing behind it; either way the
                // client may not be Ready yet.
                switch (tts.CurrentState)
                {
                    case State.Created:
                        Log.Info(Tag, "TTS Preapre");
                        tts.Prepare();
                        break;
                    case State.Playing:
                    case State.Paused:
                        Log.Info(Tag, "TTS Stop");
                        tts.Stop();
                        break;
                }

                if (tts.CurrentState != State.Ready)
                {
                    Log.Info(Tag, "TTS not ready (" + tts.CurrentState.ToString() + "), save this script.");
                    // Only the latest script is kept; an earlier unsent one is overwritten.
                    lastSavedScript = script;
                    return;
                }

                if (tts.CurrentState == State.Ready)
                {
                    tts.AddText(script, null, 0, 0);
                    tts.Play();
                    Log.Info(Tag, "TTS Play: " + script);
                }
            }
            catch (Exception pe)
            {
                Log.Error(Tag, pe.Message);
            }
        }

        private void TtsVconfChangedCallback(IntPtr node, IntPtr userData)
        {
            var keyNode = Marshal.PtrToStructure<VconfKeyNode>(node);
            string strName = Vconf.KeynodeGetName(ref keyNode);
            int val = Vconf.KeynodeGetBool(ref keyNode);
            // vconf reports the bool as 1 or 0; turning the setting off only blocks later TtsPlay
            // calls and does not stop speech already playing.
            isTtsOn = (val == 1 ? true : false);
            Log.Info(Tag, strName + " is changed to " + isTtsOn.ToString());
        }

        private void TtsStateChangedCallback(object sender, StateChangedEventArgs e)
        {
            // Any change into Ready, including after Stop, replays the saved script once and then
            // clears it.
            if (tts.CurrentState == State.Ready)
            {
                if (lastSavedScript != null)
                {
                    TtsPlay(lastSavedScript);
                    lastSavedScript = null;
                }
            }
        }
    }
}
