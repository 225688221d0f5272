/*
 * Carries the track, provider, timing and display flags that a player view renders. The
 * constructor runs Clear, so a new instance starts with empty strings, an unknown provider, -1
 * timing values and false flags, never nulls. Clear can also reset an instance for reuse.
 */
using Tizen;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace VoiceMusic
{
    class PlayerUiArg
    {
        public PlayerUiArg()
        {
            Clear();
        }

        public string RequestId { get; set; }
        public string AlbumArtUrl { get; set; }
        public string Title { get; set; }
        public string UiTitle { get; set; }
        public string Artist { get; set; }
        public string UiArtist { get; set; }
        public string UiArtistSoundWall { get; set; }
        public string Album { get; set; }
        public string PlayerState { get; set; }
        public CPId CpId { get; set; }
        public string CpIcon { get; set; }
        public string CpIconPath { get; set; }
        public long Duration { get; set; }
        public long CurrentPosition { get; set; }
        public bool PositionAutoIncrement { get; set; }
        public bool IsIconMode { get; set; }
        public bool IsNoMediaUi { get; set; }
        public string SoundMirroringDeviceName { get; set; }

        public void Clear()
        {
            RequestId = "";
            AlbumArtUrl = "";
            Title = "";
            UiTitle = "";
            Artist = "";
            UiArtist = "";
            UiArtistSoundWall = "";
            Album = "";
            PlayerState = "";
            CpId = CPId.CP_ID_UNKNOWN;
            CpIcon = "";
            CpIconPath = "";
            // -1 keeps an unset duration or position apart from any real time, including a real
            // zero.
            Duration = -1;
            CurrentPosition = -1;
            PositionAutoIncrement = false;
            IsIconMode = false;
            IsNoMediaUi = false;
            SoundMirroringDeviceName = "";
        }

        /// <summary>
        /// Named values for the PlayerState text, so callers compare against these strings rather
        /// than retyping them.
        /// </summary>
        public static class PlayerStates
        {
            public const string PLAYING = "PLAYING";
            public const string PAUSED = "PAUSED";
        }
    }
}
