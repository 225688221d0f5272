/*
 * Translates remote-control key events into named KeyEventArgs for keyEvent subscribers. The
 * playback key goes through a LongPressKeyHandler first, which reports PlayBack on a quick release
 * or LongPlay after one second. Other keys are looked up in a fixed name table on key down only.
 */
using System;

namespace VoiceMusic
{
    class RemoteKeyManager
    {
        LongPressKeyHandler m_longPress_PlayBack;

        public event EventHandler<KeyEventArgs> keyEvent;

        (string, string)[] m_KeyMap = new (string, string)[]
        {
            ("XF86AudioPlay", "Play"),
            ("XF86AudioPause", "Pause"),
            ("XF86AudioStop", "Stop"),
            ("XF86PlayBackGame", "LongPlay"),
            ("XF86NextChapter", "Next"),
            ("XF86PreviousChapter", "Previous"),
            ("XF86Info", "Info"),
            ("XF86Exit", "Exit"),
            ("Return", "Enter"),
            ("XF86Home", "Home"),
            ("XF86PowerOff", "PowerOff"),
        };

        public RemoteKeyManager()
        {
            m_longPress_PlayBack = new LongPressKeyHandler("XF86PlayBack", "PlayBack", "LongPlay", 1000);
            m_longPress_PlayBack.keyEvent += OnEvent;
        }

        public void HandleKey(Tizen.NUI.Window.KeyEventArgs e)
        {
            Tizen.Log.Debug("VOICEMUSIC", "Key.State:" + e.Key.State.ToString() + "  Key.KeyPressedName:" + e.Key.KeyPressedName);

            // Any event for XF86PlayBack, up or down, stops here, so it never reaches the table
            // below.
            if(m_longPress_PlayBack.HandleKey(e))
            {
                return;
            }

            string mappingKeyName = "";

            if (e.Key.State == Tizen.NUI.Key.StateType.Down)
            {
                foreach (var item in m_KeyMap)
                {
                    // Linear search where the first match wins; key-up events and names not in the
                    // table raise nothing.
                    if (item.Item1 == e.Key.KeyPressedName)
                    {
                        mappingKeyName = item.Item2;
                        break;
                    }
                }

                if (!string.IsNullOrEmpty(mappingKeyName))
                {
                    SendEvent(this, new KeyEventArgs(mappingKeyName));
                }
            }
        }

        /// <summary>
        /// Raises a name directly, skipping the table and the long-press handling.
        /// </summary>
        public void HandleKey(string keyName)
        {
            Tizen.Log.Info("VOICEMUSIC", keyName);
            SendEvent(this, new KeyEventArgs(keyName));
        }
        
        private void SendEvent(object sender, KeyEventArgs keArgs)
        {
            keyEvent?.Invoke(sender, keArgs);
        }

        /// <summary>
        /// Relays the long-press handler's events; the sender is that handler, not this manager.
        /// </summary>
        void OnEvent(object sender, string keyName)
        {
            SendEvent(sender, new KeyEventArgs(keyName));
        }
    }
}
