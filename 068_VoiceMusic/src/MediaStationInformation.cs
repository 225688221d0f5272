/*
 * Drives a station instead of a track list. The first item given names the station, and next and
 * previous are passed on as station requests rather than handled locally. Once a station is set,
 * RequestPlayNextMedia raises requestStationInformation and RequestPlayPreviousMedia raises
 * requestPreviousSongStationInformation. Before that, both report CP_RESPONSE_CP_ERROR. The list
 * editing calls and RequestMediaInformation only log.
 */
using System;
using System.Collections.Generic;
using Tizen;

namespace VoiceMusic
{
    class MediaStationInformation : MediaInformation
    {
        private PlayerStateEventArgs PlayerStateInformation = null;

        /// <summary>
        /// Empty until SetMediaItemList runs; the next and previous calls test for emptiness to
        /// decide whether a station is active.
        /// </summary>
        private string StationID = "";

        // Event
        override public event EventHandler<MediaIDEventArgs> requestMediaItemInformation;
        override public event EventHandler requestStationInformation;
        override public event EventHandler requestPreviousSongStationInformation;

        override public event EventHandler<PlayerStateEventArgs> notifyPlayTime;
        override public event EventHandler<CPReponseResult> notifyMusicResult;

        public MediaStationInformation()
        {
            StationID = "";
            PlayerStateInformation = new PlayerStateEventArgs();

        }

        public override void SetMediaItemList(List<MediaIDItem> itemlist)
        {
            Log.Info("VOICEMUSIC", "");
            // Only the first item is used, so the list must hold at least one entry; its data
            // becomes the station ID and the item is requested right away.
            StationID = itemlist[0].data;
            MediaIDEventArgs args = new MediaIDEventArgs();
            args.mediaID = itemlist[0];
            requestMediaItemInformation.Invoke(this, args);
        }

        public override void AppendMediaItemList(List<MediaIDItem> itemlist)
        {
            Log.Info("VOICEMUSIC", "");
        }

        public override void RemoveMediaItemFromList(string mediaID)
        {
            Log.Info("VOICEMUSIC", "");

        }

        public override void RequestMediaInformation()
        {
            Log.Info("VOICEMUSIC", "");
        }

        public override void RequestPlayNextMedia()
        {
            if (String.IsNullOrEmpty(StationID))
            {
                Log.Error("VOICEMUSIC", "No Current Station");
                notifyMusicResult.Invoke(this, CPReponseResult.CP_RESPONSE_CP_ERROR);
                return;
            }

            // The handler picks the next song; no event data is passed.
            requestStationInformation.Invoke(this, null);
            Log.Info("VOICEMUSIC", "Next Request Done");
        }

        public override void RequestPlayPreviousMedia()
        {
            if (String.IsNullOrEmpty(StationID))
            {
                Log.Error("VOICEMUSIC", "No Current Station");
                notifyMusicResult.Invoke(this, CPReponseResult.CP_RESPONSE_CP_ERROR);
                return;
            }
            // Request Previous song information
            requestPreviousSongStationInformation.Invoke(this, null);
            Log.Info("VOICEMUSIC", "Previous Request Done");
        }

        public override bool IsLastMediaItem()
        {
            // A station has no fixed end, so it never reports a last item.
            return false;
        }

        public override void SetPlayerStatus(MusicItem musicitem, Player.PlayerState state, long currentPosition)
        {
            Log.Info("VOICEMUSIC", "");
            PlayerStateInformation.State = state;
            PlayerStateInformation.CpId = musicitem.CpIdEnum;
            PlayerStateInformation.StartTime = musicitem.PlayStartTime;
            PlayerStateInformation.EndTime = (ulong)DateTimeOffset.Now.ToUnixTimeSeconds();
            PlayerStateInformation.MediaID = musicitem.MediaID;
            // Unlike the item list, the report carries the active station ID, which is empty if no
            // station was set.
            PlayerStateInformation.StationId = StationID;
            PlayerStateInformation.Duration = musicitem.Duration;
            PlayerStateInformation.PlayTime = currentPosition;

            Log.Info("VOICEMUSIC", PlayerStateInformation?.ToString());
            notifyPlayTime?.Invoke(this, PlayerStateInformation);
        }
    }
}
