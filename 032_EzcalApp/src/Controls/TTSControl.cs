/*
 * Wraps one lazily obtained TTSPlayer in screen-reader mode. Play initializes the player on first
 * use, and Terminate stops it and clears the reference, so a later Play obtains a fresh one.
 * Exceptions from the player are logged and swallowed, so none of these methods throws to its
 * caller.
 */
using System;
using Tizen.Multimedia;
using Tizen.NUI;
using Tizen.TV.Service.CoBA.Common;

namespace EzcalApp.Controls
{
    internal class TTSControl : Singleton<TTSControl>
    {
        private TTSPlayer Player;

        public TTSControl()
        {
        }

        public void Initialize()
        {
            FSLogger.Error();
            // This guard makes repeated Initialize calls reuse the existing player.
            if (Player != null)
                return;

            Player = TTSPlayer.Get(TTSPlayer.TTSMode.ScreenReader);
        }

        public void Terminate()
        {
            FSLogger.Error();
            try
            {
                if (Player == null)
                    return;

                Player.Stop();
            }
            catch (Exception e)
            {
                FSLogger.Error($"Fail to Terminate TTS. err: {e.Message}");
            }
            finally
            {
                // The reference is cleared even when Stop throws, so the next Play always goes
                // back through Initialize.
                Player = null;
            }
        }

        public void Play(string text)
        {
            try
            {
                if (Player == null)
                {
                    Initialize();
                }

                FSLogger.Error($"TTS Play. text: {text}");
                Player?.Play(text);
            }
            catch (Exception e)
            {
                FSLogger.Error($"Fail to play TTS. err: {e.Message}");
            }
        }

        public void Stop()
        {
            FSLogger.Error("TTS Stop.");
            try
            {
                if (Player == null)
                    return;

                // Unlike Terminate, this keeps the player, so later Play calls reuse it without
                // re-initializing.
                Player.Stop();
            }
            catch (Exception e)
            {
                FSLogger.Error($"Fail to Stop TTS. err: {e.Message}");
            }
        }
    }
}
