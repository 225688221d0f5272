// Stand-in for the UI toolkit's text-to-speech player (Tizen.NUI.TTSPlayer): what an app speaks
// prints as `tts: <text>`; nothing is voiced.
using System.Collections.Generic;
using StubHost;

namespace Tizen.NUI
{
    public class TTSPlayer
    {
        public enum TTSMode
        {
            Default,
            Notification,
            ScreenReader,
        }

        static readonly Dictionary<TTSMode, TTSPlayer> players = new Dictionary<TTSMode, TTSPlayer>();

        /// <summary>The player of that mode (one a mode).</summary>
        public static TTSPlayer Get(TTSMode mode)
        {
            lock (players)
            {
                if (!players.TryGetValue(mode, out var player))
                {
                    players[mode] = player = new TTSPlayer();
                }
                return player;
            }
        }

        /// <summary>The player of the default mode.</summary>
        public static TTSPlayer Instance => Get(TTSMode.Default);

        public void Play(string text) => Host.Print("tts", text ?? "");

        /// <summary>Stops speaking (nothing is voiced, so nothing changes).</summary>
        public void Stop()
        {
        }
    }
}
