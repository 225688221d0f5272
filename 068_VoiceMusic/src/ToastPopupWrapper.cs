/*
 * Shows a short centred toast message, spoken aloud, that closes itself after a few seconds. A
 * single static wrapper is created on the first Show and reused while a toast is up, so a repeated
 * Show only replaces the text and restarts the timer. When the timer fires or Hide is called, the
 * view is destroyed and the static reference cleared. The next Show then builds a new wrapper and
 * view.
 */
using System;

using Tizen.NUI;

using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

using VoiceAssistantMusicTextResources.TextResources;

namespace VoiceMusic
{
    class ToastPopupWrapper
    {
        private const string LogTag = "VOICEMUSIC";

        /// <summary>
        /// The one live wrapper, or null when no toast is shown.
        /// </summary>
        private static ToastPopupWrapper m_toastPopupWrapper = null;
        private PopupToast m_popupToast = null;
        private Timer m_timeoutTimer = new Timer(0);

        private ToastPopupWrapper()
        {
            Tizen.Log.Info(LogTag, "");
            m_timeoutTimer.Tick += TimeoutTimer_Tick;
        }
        public static void ShowNotAvailable()
        {
            Show(TextResources.Resources.COM_SID_NOT_AVAILABLE, false);
        }
        public static void Show(string content, bool bMultiLine = false)
        {
            if (m_toastPopupWrapper == null)
            {
                m_toastPopupWrapper = new ToastPopupWrapper();
            }
            m_toastPopupWrapper.Initialize(content, bMultiLine);
        }
        public static void Hide()
        {
            if (m_toastPopupWrapper != null)
            {
                m_toastPopupWrapper.Destroy();
                m_toastPopupWrapper = null;
            }
        }
        private void Initialize(string content, bool bMultiLine)
        {
            Tizen.Log.Info(LogTag, "content:" + content + "  bMultiLine:" + bMultiLine.ToString());

            // The view is built once per wrapper; later calls only swap the message.
            if (m_popupToast == null)
            {
                m_popupToast = new PopupToast("P_PopupToast_03");
                m_popupToast.PositionUsesPivotPoint = true;
                m_popupToast.ParentOrigin = ParentOrigin.Center;
                m_popupToast.PivotPoint = PivotPoint.Center;
                m_popupToast.Name = "SoundWall ToastPopup";
                Window.Instance.GetDefaultLayer().Add(m_popupToast);
            }

            m_popupToast.MessageText = content;

            UIUtils.playTTS(content);

            // With voice guide on, the toast stays three times longer: 3000 ms becomes 9000 ms.
            uint timeoutMillis = 3000; //3sec
            if (TtsWrapper.IsVoiceGuide())
                timeoutMillis = timeoutMillis * 3;
            m_timeoutTimer.Interval = timeoutMillis;
            m_timeoutTimer.Start();

            return;
        }
        /// <summary>
        /// Clears the static reference so the next Show starts fresh. Returning false stops the
        /// timer.
        /// </summary>
        private bool TimeoutTimer_Tick(object source, Timer.TickEventArgs a)
        {
            Tizen.Log.Info(LogTag, "");
            try
            {
                m_toastPopupWrapper.Destroy();
                m_toastPopupWrapper = null;
            }
            catch (Exception e)
            {
                Tizen.Log.Error(LogTag, "exception:" + e);
            }

            return false;
        }

        /// <summary>
        /// Unhooks Tick because this wrapper is discarded afterwards and its timer is not reused.
        /// </summary>
        private void Destroy()
        {
            Tizen.Log.Info(LogTag, "start");
            m_timeoutTimer.Stop();
            m_timeoutTimer.Tick -= TimeoutTimer_Tick;
            UIUtils.destroyView(ref m_popupToast);
        }
    }
}
