/*
 * Keeps one UIEventArgs describing the current track and player status, and raises notifyUIEvent
 * with it to show, update or hide the player UI. The track, state, album-art and duration setters
 * only change fields and raise nothing. Events go out from position updates, SetHideUI and direct
 * UpdateUI calls. The usual order is to load a track, set its state, then feed positions, and the
 * first position update after showUI is set becomes the SHOW request.
 */
using System;
using System.Collections.Generic;
using Remoting = Tizen.Multimedia.Remoting;
using Log = Tizen.Log;

namespace VoiceMusic
{
    class MusicPlayerUI
    {
        /// <summary>
        /// The same instance is sent with every event, so handlers see later changes unless they
        /// copy it.
        /// </summary>
        private UIEventArgs myPlayerUIArg;
        private Dictionary<Player.PlayerState, string> myMusicState;

        /// <summary>
        /// Starts true, so the first position update announces the UI with SHOW rather than UPDATE.
        /// </summary>
        private bool showUI;

        public event EventHandler<UIEventArgs> notifyUIEvent;

        public MusicPlayerUI()
        {
            myPlayerUIArg = new UIEventArgs();

            myMusicState = new Dictionary<Player.PlayerState, string>()
            {
                { Player.PlayerState.NO_MEDIA, "NONE" },
                { Player.PlayerState.PAUSED, "PAUSED" },
                { Player.PlayerState.PLAYING, "PLAYING" },
                { Player.PlayerState.STOPPED, "STOPPED" },
                { Player.PlayerState.TRANSITIONING, "TRANSITIONING" },
            };

            showUI = true;
        }

        /// <summary>
        /// Resets state to "NONE" and position to 0 for the new track without notifying anyone; the
        /// next position update sends it out.
        /// </summary>
        public bool SetUIInformation(MusicItem musicItem)
        {
            myPlayerUIArg.RequestType = UIEventArgs.EventType.UPDATE;
            myPlayerUIArg.RequestID = musicItem.CpId;
            myPlayerUIArg.AlbumArt = musicItem.AlbumartURI;
            myPlayerUIArg.Title = musicItem.Title;
            myPlayerUIArg.Artist = musicItem.Artist;
            myPlayerUIArg.Album = musicItem.Album;
            myPlayerUIArg.State = "NONE";
            myPlayerUIArg.CP = musicItem.CpIdEnum;
            myPlayerUIArg.Duration = musicItem.Duration;
            myPlayerUIArg.Position = 0;
            myPlayerUIArg.CPLogin = musicItem.CpLogin;

            return true;
        }

        public bool SetHideUI()
        {
            myPlayerUIArg.RequestType = UIEventArgs.EventType.HIDE;

            UpdateUI();

            return true;
        }

        /// <summary>
        /// The first call while showUI is true sends SHOW and clears the flag; later calls send
        /// UPDATE. No event is raised while the state is "STOPPED", though the position is still
        /// stored.
        /// </summary>
        public bool SetUICurrentPosition(Int64 position)
        {
            if (showUI == true)
            {
                myPlayerUIArg.RequestType = UIEventArgs.EventType.SHOW;
                showUI = false;
            }
            else
            {
                myPlayerUIArg.RequestType = UIEventArgs.EventType.UPDATE;
            }

            myPlayerUIArg.Position = position;

            if (!myPlayerUIArg.State.Equals("STOPPED"))
            {
                UpdateUI();
            }

            return true;
        }

        /// <summary>
        /// Converts the player enum to the text the UI expects, for example PLAYING becomes
        /// "PLAYING"; nothing is sent until the next position update.
        /// </summary>
        public bool SetUICurrentState(Player.PlayerState state)
        {
            string tState = "";

            myMusicState.TryGetValue(state, out tState);

            myPlayerUIArg.State = tState;

            return true;
        }

        public bool SetAlbumURI(string path)
        {
            myPlayerUIArg.AlbumArt = path;

            return true;
        }

        /// <summary>
        /// Passing true makes the next position update send SHOW again, for example after the UI
        /// was hidden.
        /// </summary>
        public void SetShowUI(bool value)
        {
            showUI = value;
        }

        public void SetDuration(Int64 value)
        {
            myPlayerUIArg.Duration = value;
        }

        public void UpdateUI()
        {
            UIEventArgs args = myPlayerUIArg;
            notifyUIEvent(this, args);
        }
    }
}
