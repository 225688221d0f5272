using System;

using Tizen;
using Tizen.TV.System;
using Tizen.Applications;

/// <summary>
/// Provide Aov mode APIs
/// </summary>
namespace VoiceMusic
{
    /// <summary>
    /// Offer Aov mode APIs (Before APIs were not visible from C#)
    /// </summary>
    public class AovMode
    {
        /// <summary>
        /// Key for getting Aov mode
        /// </summary>
        private static string m_aovModeKey = "db/multi-assistant/aov_normal_off";

        /// <summary>
        /// Aov Service App Id
        /// </summary>
        private static string m_aovServiceAppId = "com.quavilor.tv.aov-service";

        /// <summary>
        /// Vconf callback for getting aov mode state
        /// </summary>
        private static Vconf.VconfCallBack m_aovModeCallback = null;

        /// <summary>
        /// EventArgs which delivering event information
        /// </summary>
        public class AovModeEventArgs : EventArgs
        {
            /// <summary>
            /// Aov mode status
            /// </summary>
            public bool IsAovActive { get; set; }

            /// <summary>
            /// Overriden ToString
            /// </summary>
            /// <returns></returns>
            public override string ToString()
            {
                return "IsAovActive:" + IsAovActive.ToString();
            }
        }

        /// <summary>
        /// Check if Aov mode is active
        /// </summary>
        /// <returns></returns>
        public static bool IsAovActive()
        {
            // Return value ignored; on a failed read the out value is false, so the mode reads as
            // inactive.
            Vconf.GetBool(m_aovModeKey, out bool bAovActive);

            Log.Info(LogTag.TAG, "bAovActive:" + bAovActive.ToString());

            return bAovActive;
        }

        /// <summary>
        /// Terminate Aov mode(async)
        /// </summary>
        public static void TerminateAoV()
        {
            try
            {
                Log.Info(LogTag.TAG, "");
                AppControl appControl = new AppControl()
                {
                    ApplicationId = m_aovServiceAppId
                };
                // Leaving the mode is done by sending a state change to the service app; the call
                // only sends the request and returns before the mode changes.
                appControl.ExtraData.Add("setstate", "normal-open");
                AppControl.SendLaunchRequest(appControl);
                Log.Info(LogTag.TAG, "SendLaunchRequest() done");
            }
            catch (Exception ex)
            {
                Log.Warn(LogTag.TAG, "SendLaunchRequest exception:" + ex);
            }
        }

        #region private
        /// <summary>
        /// Raised when Aov mode state is changed
        /// </summary>
        private static event EventHandler<AovModeEventArgs> m_aovModeEvent;

        /// <summary>
        /// Invoked when Aov mode state is changed
        /// </summary>
        private static void OnAovModeChanged(System.IntPtr node, System.IntPtr userData)
        {
            try
            {
                // The state is read again only when someone is subscribed, and the fresh value is
                // delivered because the key callback itself carries no parsed value.
                if (m_aovModeEvent != null)
                {
                    AovModeEventArgs ea = new AovModeEventArgs();
                    ea.IsAovActive = IsAovActive();
                    m_aovModeEvent(null, ea);
                }

            }
            catch (Exception ex)
            {
                Log.Warn(LogTag.TAG, "exception:" + ex);
            }
        }

        /// <summary>
        /// Let an external callback handle the event.
        /// </summary>
        public static event EventHandler<AovModeEventArgs> AovModeEvent
        {
            add
            {
                // The native callback is registered once for the first subscriber and held in a
                // static field so it stays alive while registered.
                if (m_aovModeCallback == null)
                {
                    m_aovModeCallback = OnAovModeChanged;
                    Vconf.NotifyKeyChanged(m_aovModeKey, m_aovModeCallback, System.IntPtr.Zero);
                }
                m_aovModeEvent += value;
            }
            remove
            {
                m_aovModeEvent -= value;

                // Unregister only after the last handler is removed and a registration exists.
                if (m_aovModeEvent == null && m_aovModeCallback != null)
                {
                    Vconf.IgnoreKeyChanged(m_aovModeKey, m_aovModeCallback);
                    m_aovModeCallback = null;
                }
            }
        }

        #endregion private
    }
}
