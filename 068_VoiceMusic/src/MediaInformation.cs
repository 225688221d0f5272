/*
 * Defines the common contract a player uses to step through media. It is implemented once for an
 * explicit list of items and once for a station. Callers push items in, ask for the next or
 * previous item, and report playback state, and the results come back through the request and
 * notify events rather than return values.
 */
using System;
using System.Collections.Generic;

namespace VoiceMusic
{
    public abstract class MediaInformation
    {
        public abstract event EventHandler<MediaIDEventArgs> requestMediaItemInformation;
        public abstract event EventHandler requestStationInformation;
        public abstract event EventHandler requestPreviousSongStationInformation;

        public abstract event EventHandler<PlayerStateEventArgs> notifyPlayTime;
        public abstract event EventHandler<CPReponseResult> notifyMusicResult;

        public abstract void SetMediaItemList(List<MediaIDItem> itemlist);
        public abstract void AppendMediaItemList(List<MediaIDItem> itemlist);
        public abstract void RemoveMediaItemFromList(string mediaID);

        public abstract void RequestMediaInformation();
        public abstract void RequestPlayNextMedia();
        public abstract void RequestPlayPreviousMedia();
        public abstract bool IsLastMediaItem();
        public abstract void SetPlayerStatus(MusicItem musicitem, Player.PlayerState state, long currentPosition);

    }
}
