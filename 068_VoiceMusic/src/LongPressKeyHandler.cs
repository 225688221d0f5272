/*
 * Turns one hardware key into two logical events: releasing it before the interval ends raises the
 * short name, and holding it until the one-shot timer fires raises the long name instead.
 * HandleKey records the press and arms the timer. The timer callback moves onto the captured
 * synchronization context. A shared press flag decides which path reports the press, so each press
 * yields at most one event.
 */
using System;
using System.Threading;

namespace VoiceMusic
{
    class LongPressKeyHandler
    {
        private Timer m_longPressRecognitionTimer;
        private SynchronizationContext m_context;

        /// <summary>
        /// Set on key down and cleared by whichever of release or timeout comes first; the other
        /// path then sees false and stays silent.
        /// </summary>
        private bool m_bHandlePress;

        private string m_keyPressedName;
        private string m_shortKeyName;
        private string m_longKeyName;
        private int m_longPressInterval;
        public event EventHandler<string> keyEvent;

        public LongPressKeyHandler(string keyPressedName, string shortKeyName, string longKeyName, int longPressInterval = 1000)
        {
            m_keyPressedName = keyPressedName;
            m_shortKeyName = shortKeyName;
            m_longKeyName = longKeyName;
            m_longPressInterval = longPressInterval;
            // Captured from the constructing thread so timeout events are raised on that thread,
            // not on the timer's thread pool thread.
            m_context = SynchronizationContext.Current;
            m_longPressRecognitionTimer = new Timer(LongPressTimerCallback);
        }

        public bool HandleKey(Tizen.NUI.Window.KeyEventArgs e)
        {
            if (e.Key.State == Tizen.NUI.Key.StateType.Up)
            {
                if (e.Key.KeyPressedName == m_keyPressedName)
                {
                    if (m_bHandlePress)
                    {
                        Tizen.Log.Info("VOICEMUSIC", "Unpress " + m_keyPressedName);
                        m_bHandlePress = false;
                        StopLongPressTimer();
                        SendEvent(m_shortKeyName);
                    }
                    // The key is consumed on release even after the long event has fired, so
                    // callers don't handle it as a separate key.
                    return true;
                }
            }
            else if (e.Key.State == Tizen.NUI.Key.StateType.Down)
            {
                if (e.Key.KeyPressedName == m_keyPressedName)
                {
                    Tizen.Log.Info("VOICEMUSIC", "Press " + m_keyPressedName);
                    m_bHandlePress = true;
                    StartLongPressTimer();
                    return true;
                }
            }

            return false;
        }

        private void StartLongPressTimer()
        {
            Tizen.Log.Debug("VOICEMUSIC", "");
            // One-shot: fires once after the interval, and a repeated down event restarts the
            // countdown.
            m_longPressRecognitionTimer.Change(m_longPressInterval, Timeout.Infinite);
        }

        private void StopLongPressTimer()
        {
            Tizen.Log.Debug("VOICEMUSIC", "");
            m_longPressRecognitionTimer.Change(Timeout.Infinite, Timeout.Infinite);
        }

        private void LongPressTimerCallback(object state)
        {
            Tizen.Log.Info("VOICEMUSIC", "");
            StopLongPressTimer();

            m_context.Send(LongPressTimeout, this);
        }

        void LongPressTimeout(object state)
        {
            Tizen.Log.Info("VOICEMUSIC", "");
            if (m_bHandlePress == true)
            {
                m_bHandlePress = false;
                Tizen.Log.Info("VOICEMUSIC", "Create event longKeyName:" + m_longKeyName);
                SendEvent(m_longKeyName);
            }
        }

        private void SendEvent(string keyName)
        {
            keyEvent?.Invoke(this, keyName);
        }
    }
}
