/*
 * Identifies a fixed set of models by their model id, reports whether the light-home app is on,
 * and relaunches it. A static event mirrors the light-home status key. The first subscriber
 * registers one Vconf callback, the last one to leave unregisters it, and each change re-reads the
 * key to fill IsOn.
 */
using System;
using Tizen;
using Tizen.TV.System;

namespace VoiceMusic
{
    public class Luxo
    {
        public class LightHomeStateEventArgs : EventArgs
        {
            public bool IsOn { get; set; }

            public override string ToString()
            {
                return "IsOn:" + IsOn.ToString();
            }
        };

        static string m_lightHomeStateKey = "memory/lighthome/appstatus";

        /// <summary>
        /// Holds the delegate passed to NotifyKeyChanged so IgnoreKeyChanged receives the same
        /// instance. Null means unregistered.
        /// </summary>
        static Vconf.VconfCallBack m_lightHomeStateCallback;

        public static bool IsLuxoModels()
        {
            bool bLuxoModels = false;
            string modelId = "";
            try
            {
                modelId = Vconf.GetString("db/comss/modelid");
                // Exact, case-sensitive comparison against six ids. Any other id, including an
                // empty one, gives false.
                if (modelId == "21_KANTSU2E_FHD_PJT" ||
                    modelId == "21_KANTSU2E_FHD_PJT_CR" ||
                    modelId == "22_KANTSU2E_PJT_FHD" ||
                    modelId == "22_KANTSU2E_PJT_FHD_CR" ||
                    modelId == "23_KANTSU2E_PJT_FHD" ||
                    modelId == "23_KANTSU2E_PJT_FHD_CR")
                {
                    bLuxoModels = true;
                }
            }
            catch (Exception e)
            {
                // A failed read keeps false and leaves modelId empty in the log line below.
                Log.Error("VOICEMUSIC", "excepttion:" + e);
            }
            // Applied after the lookup, so the debug flag forces true even when the model id could
            // not be read.
            if (Dbg.ForceLuxoModel)
            {
                bLuxoModels = true;
            }
            Log.Info("VOICEMUSIC", "modelId:" + modelId + "  " + "bLuxoModels:" + bLuxoModels.ToString() + "  " + "Dbg.ForceLuxoModel:" + Dbg.ForceLuxoModel.ToString());
            return bLuxoModels;
        }

        public static void RestoreLightHome()
        {
            Log.Info("VOICEMUSIC", "");
            Tizen.Applications.AppControl appControl = new Tizen.Applications.AppControl();
            appControl.ApplicationId = "com.quavilor.tv.lighthome";
            try
            {
                Tizen.Applications.AppControl.SendLaunchRequest(appControl);
                Log.Info("VOICEMUSIC", "SendLaunchRequest() done");
            }
            catch (Exception e)
            {
                Log.Warn("VOICEMUSIC", "SendLaunchRequest exception:" + e);
            }
        }

        public static bool IsLightHomeOn()
        {
            string appState = Vconf.GetString(m_lightHomeStateKey);
            Log.Debug("VOICEMUSIC", "appState:" + appState);
            // Only the exact string "on" counts; any other value, or null, gives false. The read
            // is not wrapped in a try, so an exception reaches the caller; OnLightHomeStateChanged
            // catches and logs it.
            return (appState == "on");
        }

        private static event EventHandler<LightHomeStateEventArgs> m_lightHomeStateEvent;
        /// <summary>
        /// Ignores node and userData, re-reads the key and raises the event with a null sender.
        /// Exceptions from the read or from subscribers are logged here.
        /// </summary>
        private static void OnLightHomeStateChanged(IntPtr node, IntPtr userData)
        {
            try
            {
                if (m_lightHomeStateEvent != null)
                {
                    LightHomeStateEventArgs eventArgs = new LightHomeStateEventArgs();
                    eventArgs.IsOn = IsLightHomeOn();
                    m_lightHomeStateEvent(null, eventArgs);
                }
            }
            catch (Exception e)
            {
                Log.Warn("VOICEMUSIC", "exception:" + e);
            }
        }

        public static event EventHandler<LightHomeStateEventArgs> LightHomeStateEvent
        {
            add
            {
                // Registers only on the first add. Remove clears this field with -=, so a later
                // add registers again.
                if (m_lightHomeStateCallback == null)
                {
                    m_lightHomeStateCallback += OnLightHomeStateChanged;
                    Vconf.NotifyKeyChanged(m_lightHomeStateKey, m_lightHomeStateCallback, System.IntPtr.Zero);
                }
                m_lightHomeStateEvent += value;
            }
            remove
            {
                m_lightHomeStateEvent -= value;
                if (m_lightHomeStateEvent == null)
                {
                    if (m_lightHomeStateCallback != null)
                    {
                        Vconf.IgnoreKeyChanged(m_lightHomeStateKey, m_lightHomeStateCallback);
                        m_lightHomeStateCallback -= OnLightHomeStateChanged;
                    }
                }
            }
        }
    }
}
