using System.Collections.Generic;
using Tizen.NUI;
using Tizen.TV.NUI;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    /// <summary>
    /// The remote's playback keys (play, pause, stop, rewind, fast forward): the page takes them
    /// while a tile that plays video has the focus (GrabPlaybackKeyList) and gives them back when it
    /// loses it (UnGrabPlaybackKeyList).
    /// </summary>
    internal class PlayBackKeyManager
    {
        private static PlayBackKeyManager instance;
        private static readonly string[] keys = { "MediaPlay", "MediaPause", "MediaPlayPause", "MediaStop", "MediaRewind", "MediaFastForward" };
        private bool grabbed = false;

        public static PlayBackKeyManager GetInstance()
        {
            return instance ?? (instance = new PlayBackKeyManager());
        }

        private static IEnumerable<KeyValuePair<string, TVKeyGrabModes>> KeyList()
        {
            foreach (string key in keys)
            {
                yield return new KeyValuePair<string, TVKeyGrabModes>(key, TVKeyGrabModes.TopAndGet);
            }
        }

        public void GrabPlaybackKeyList()
        {
            if (!grabbed)
            {
                grabbed = TVWindow.GrabKeyList(Window.Instance, KeyList());
            }
        }

        public void UnGrabPlaybackKeyList()
        {
            if (grabbed)
            {
                TVWindow.UnGrabKeyList(Window.Instance, KeyList());
                grabbed = false;
            }
        }

        public bool IsPlayBackKey(string keyName)
        {
            return global::System.Array.IndexOf(keys, keyName) >= 0;
        }
    }
}
