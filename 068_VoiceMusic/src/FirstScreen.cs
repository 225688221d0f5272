/*
 * Reads the TV's first-screen (Eden) state from two Vconf keys and turns changes to them into .NET
 * events. IsEdenVisible reads an integer key, GetShowStatus maps a string key to ShowStatus, and
 * IsEdenPartialVisible combines the two. Each of the two static events registers one Vconf
 * key-change callback when its first handler is added and unregisters it when its last handler is
 * removed. Both callbacks fill the same argument type by re-reading both keys, so subscribers
 * always get current visibility and show status, whichever key changed. LaunchFullHome is
 * independent and only sends a launch request.
 */
using System;
using Tizen;
using Tizen.TV.System;

namespace VoiceMusic
{
    public class FirstScreen
    {
        /// <summary>
        /// Filled by re-reading both keys when a callback fires. ToString gives, for example,
        /// "IsVisible:True  ShowStatus:Partial" for logging.
        /// </summary>
        public class FirstScreenStateEventArgs : EventArgs
        {
            public bool IsVisible { get; set; }
            public ShowStatus ShowStatus { get; set; }

            public override string ToString()
            {
                string strRet = "";
                strRet += "IsVisible:" + IsVisible.ToString();
                strRet += "  ShowStatus:" + ShowStatus.ToString();
                return strRet;
            }
        };

        /// <summary>
        /// Unknown covers a failed read and any show-status string other than the two exact
        /// lowercase values.
        /// </summary>
        public enum ShowStatus
        {
            Unknown = 0,
            Full,
            Partial,
        };

        static string m_firstScreenStateKey = "memory/volt/firstscreen_state";
        static string m_showStatusKey = "memory/eden/show_status";

        /// <summary>
        /// Kept statically so the delegate instance passed to NotifyKeyChanged can later be handed
        /// to IgnoreKeyChanged. Null means no registration is active.
        /// </summary>
        static Vconf.VconfCallBack m_firstScreenStateCallback;
        static Vconf.VconfCallBack m_edenShowStatusCallback;

        public static bool IsEdenVisible()
        {
            bool bVisible = false;
            int nShowStatus;
            Vconf.GetInt(m_firstScreenStateKey, out nShowStatus);
            Log.Debug("VOICEMUSIC", "firstScreenState:" + nShowStatus.ToString());
            // Any nonzero value counts as visible: 2 gives true, 0 gives false.
            if (nShowStatus != 0)
            {
                bVisible = true;
            }
            return bVisible;
        }

        public static bool IsEdenPartialVisible()
        {
            // Short-circuits, so the show-status key is read only when the first screen is
            // visible. A Partial status while not visible still returns false.
            if (IsEdenVisible() && GetShowStatus() == ShowStatus.Partial)
            {
                return true;
            }
            return false;
        }

        public static void LaunchFullHome()
        {
            Log.Info("VOICEMUSIC", "");
            Tizen.Applications.AppControl appControl = new Tizen.Applications.AppControl();
            appControl.ApplicationId = "com.quavilor.tv.csfs";
            // The caller gets no result; a launch failure is only logged.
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

        public static ShowStatus GetShowStatus()
        {
            ShowStatus showStatus = ShowStatus.Unknown;
            try
            {
                string showStatusStr = Vconf.GetString(m_showStatusKey);
                Log.Debug("VOICEMUSIC", "showStatusStr:" + showStatusStr);
                // Matching is exact and case-sensitive, so "Full", an empty string or null all
                // leave Unknown.
                switch (showStatusStr)
                {
                    case "full":
                        showStatus = ShowStatus.Full;
                        break;
                    case "partial":
                        showStatus = ShowStatus.Partial;
                        break;
                }
            }
            catch (Exception e)
            {
                // A failed read is logged and also yields Unknown instead of propagating.
                Log.Warn("VOICEMUSIC", "exception:" + e);
            }
            return showStatus;
        }

        private static event EventHandler<FirstScreenStateEventArgs> m_firstScreenStateEvent;
        /// <summary>
        /// Runs when the first-screen key changes. It ignores node and userData and raises the
        /// event with a null sender because the event is static. Exceptions from the reads or from
        /// subscribers are caught and logged so they do not escape into the Vconf callback.
        /// </summary>
        private static void OnFirstScreenStateChanged(IntPtr node, IntPtr userData)
        {
            try
            {
                Log.Info("VOICEMUSIC", "");
                if (m_firstScreenStateEvent != null)
                {
                    FirstScreenStateEventArgs eventArgs = new FirstScreenStateEventArgs();
                    eventArgs.IsVisible = IsEdenVisible();
                    eventArgs.ShowStatus = GetShowStatus();
                    m_firstScreenStateEvent(null, eventArgs);
                }
            }
            catch (Exception e)
            {
                Log.Error("VOICEMUSIC", "exception:" + e);
            }
        }

        public static event EventHandler<FirstScreenStateEventArgs> FirstScreenStateEvent
        {
            add
            {
                // The callback field doubles as the registration flag. Only the first add
                // registers, and the -= in remove sets the field back to null, so a later add
                // registers again.
                if (m_firstScreenStateCallback == null)
                {
                    m_firstScreenStateCallback += OnFirstScreenStateChanged;
                    Vconf.NotifyKeyChanged(m_firstScreenStateKey, m_firstScreenStateCallback, System.IntPtr.Zero);
                }
                m_firstScreenStateEvent += value;
            }
            remove
            {
                m_firstScreenStateEvent -= value;
                // Unregisters only when the last handler is gone, so removing one of several
                // handlers leaves the key watched.
                if (m_firstScreenStateEvent == null)
                {
                    if (m_firstScreenStateCallback != null)
                    {
                        Vconf.IgnoreKeyChanged(m_firstScreenStateKey, m_firstScreenStateCallback);
                        m_firstScreenStateCallback -= OnFirstScreenStateChanged;
                    }
                }
            }
        }

        private static event EventHandler<FirstScreenStateEventArgs> m_edenShowStatusEvent;
        /// <summary>
        /// Same pattern as the first-screen event, but keyed on the show-status key. The arguments
        /// still carry both values.
        /// </summary>
        private static void OnEdenShowStatusChanged(IntPtr node, IntPtr userData)
        {
            try
            {
                Log.Info("VOICEMUSIC", "");
                if (m_edenShowStatusEvent != null)
                {
                    FirstScreenStateEventArgs eventArgs = new FirstScreenStateEventArgs();
                    eventArgs.IsVisible = IsEdenVisible();
                    eventArgs.ShowStatus = GetShowStatus();
                    m_edenShowStatusEvent(null, eventArgs);
                }
            }
            catch (Exception e)
            {
                Log.Error("VOICEMUSIC", "exception:" + e);
            }
        }

        public static event EventHandler<FirstScreenStateEventArgs> EdenShowStatusEvent
        {
            add
            {
                if (m_edenShowStatusCallback == null)
                {
                    m_edenShowStatusCallback += OnEdenShowStatusChanged;
                    Vconf.NotifyKeyChanged(m_showStatusKey, m_edenShowStatusCallback, System.IntPtr.Zero);
                }
                m_edenShowStatusEvent += value;
            }
            remove
            {
                m_edenShowStatusEvent -= value;
                if (m_edenShowStatusEvent == null)
                {
                    if (m_edenShowStatusCallback != null)
                    {
                        Vconf.IgnoreKeyChanged(m_showStatusKey, m_edenShowStatusCallback);
                        m_edenShowStatusCallback -= OnEdenShowStatusChanged;
                    }
                }
            }
        }
    }
}
