/*
 * Keeps a copy of a track list and a cursor into it, and turns navigation calls into requests for
 * the item under the cursor. SetMediaItemList replaces the list, the other list calls edit it, and
 * the next, previous and remove calls move the cursor. Whenever the cursor settles,
 * RequestMediaInformation raises requestMediaItemInformation for that item. A failure to move
 * forward is reported through notifyMusicResult.
 */
using System;
using System.Collections.Generic;
using Tizen;

namespace VoiceMusic
{
    class MediaItemInformation : MediaInformation
    {
        // control for Music
        private List<MediaIDItem> MusicIDList;
        /// <summary>
        /// Index into MusicIDList of the item last requested; it stays 0 until a list is set.
        /// </summary>
        private int CurrentMusicIndex;

        /// <summary>
        /// Created once and overwritten on each SetPlayerStatus call, so every notifyPlayTime
        /// handler receives the same instance.
        /// </summary>
        private PlayerStateEventArgs PlayerStateInformation = null;

        // Event
        override public event EventHandler<MediaIDEventArgs> requestMediaItemInformation;
        override public event EventHandler requestStationInformation;
        override public event EventHandler requestPreviousSongStationInformation;

        override public event EventHandler<PlayerStateEventArgs> notifyPlayTime;
        override public event EventHandler<CPReponseResult> notifyMusicResult;

        public MediaItemInformation()
        {
            CurrentMusicIndex = 0;
            PlayerStateInformation = new PlayerStateEventArgs();
        }

        public override void SetMediaItemList(List<MediaIDItem> itemlist)
        {
            // Copies the caller's list so later additions or removals on either side do not affect
            // the other.
            MusicIDList = new List<MediaIDItem>(itemlist);
            CurrentMusicIndex = 0;

            // Asking for the first track right away makes a new list start playing; an empty list
            // requests nothing.
            Log.Info("VOICEMUSIC", "ListCount:" + MusicIDList?.Count.ToString() + "  index:" + CurrentMusicIndex.ToString());
            // notify change item to player
            RequestMediaInformation();
        }

        public override void AppendMediaItemList(List<MediaIDItem> itemlist)
        {
            // Appending needs a list from SetMediaItemList first, otherwise the items are dropped;
            // the cursor does not move and nothing is requested.
            if (MusicIDList == null)
            {
                Log.Error("VOICEMUSIC", "No MusicIDList");
                return;
            }

            MusicIDList.AddRange(itemlist);
            Log.Info("VOICEMUSIC", "Append:" + itemlist.Count.ToString() + " =>Total List Count:" + MusicIDList.Count.ToString());
        }

        public override void RemoveMediaItemFromList(string mediaID)
        {
            Log.Info("VOICEMUSIC", "mediaID:" + mediaID);
            int count = 0;
            // Removes only the first item whose data equals mediaID; the break also keeps the
            // foreach from continuing over the changed list.
            foreach (var item in MusicIDList)
            {
                if (item.data.Equals(mediaID))
                {
                    Log.Error("VOICEMUSIC", "Remove item index:" + count.ToString());
                    MusicIDList.RemoveAt(count);
                    // With cursor 2, removing index 1 sets it to 1, still on the same track;
                    // removing index 2 also sets it to 1, so the next step lands on the track that
                    // followed the removed one.
                    if (count <= CurrentMusicIndex)
                    {
                        CurrentMusicIndex--;
                    }
                    break;
                }
                count++;
            }
        }

        public override void RequestMediaInformation()
        {
            if (MusicIDList == null || MusicIDList.Count == 0)
            {
                Log.Error("VOICEMUSIC", "No MusicIDList");
                return;
            }

            Log.Info("VOICEMUSIC", "ID:" + MusicIDList[CurrentMusicIndex].data);

            MediaIDEventArgs args = new MediaIDEventArgs();
            args.mediaID = MusicIDList[CurrentMusicIndex];
            requestMediaItemInformation.Invoke(this, args);
        }

        public override void RequestPlayNextMedia()
        {
            if (MusicIDList == null)
            {
                Log.Error("VOICEMUSIC", "No MusicIDList");
                notifyMusicResult.Invoke(this, CPReponseResult.CP_RESPONSE_CP_ERROR);
                return;
            }

            Log.Info("VOICEMUSIC", "current item index:" + CurrentMusicIndex.ToString());

            // Moves forward only while an item remains after the cursor; with 3 items and cursor 2
            // it reports CP_RESPONSE_CP_ERROR instead of wrapping around.
            if (CurrentMusicIndex < (MusicIDList.Count - 1))
            {
                CurrentMusicIndex++;
                RequestMediaInformation();
                Log.Info("VOICEMUSIC", "Next Request Done");
            }
            else
            {
                Log.Info("VOICEMUSIC", "This is last music");
                notifyMusicResult.Invoke(this, CPReponseResult.CP_RESPONSE_CP_ERROR);
            }
        }

        public override void RequestPlayPreviousMedia()
        {
            if (MusicIDList == null)
            {
                Log.Error("VOICEMUSIC", "No MusicIDList");
                notifyMusicResult.Invoke(this, CPReponseResult.CP_RESPONSE_CP_ERROR);
                return;
            }

            Log.Error("VOICEMUSIC", "current item index:" + CurrentMusicIndex.ToString());

            // At the first item the cursor stays at 0 and that item is requested again rather than
            // reporting an error.
            if (CurrentMusicIndex > 0)
            {
                CurrentMusicIndex--;
            }
            else
            {
                CurrentMusicIndex = 0;
            }

            RequestMediaInformation();
        }

        public override bool IsLastMediaItem()
        {
            // A null list makes the comparison false through the lifted nullable operator; with 3
            // items only cursor 2 returns true.
            if (CurrentMusicIndex == (MusicIDList?.Count - 1))
                return true;

            return false;
        }

        public override void SetPlayerStatus(MusicItem musicitem, Player.PlayerState state, long currentPosition)
        {
            Log.Info("VOICEMUSIC", "");
            PlayerStateInformation.State = state;
            PlayerStateInformation.CpId = musicitem.CpIdEnum;
            PlayerStateInformation.StartTime = musicitem.PlayStartTime;
            // EndTime is the time of this report in Unix seconds, StartTime comes from the track,
            // and PlayTime is the player position passed in.
            PlayerStateInformation.EndTime = (ulong)DateTimeOffset.Now.ToUnixTimeSeconds();
            PlayerStateInformation.MediaID = musicitem.MediaID;
            // Item lists carry no station, so StationId is left empty.
            PlayerStateInformation.StationId = "";
            PlayerStateInformation.Duration = musicitem.Duration;
            PlayerStateInformation.PlayTime = currentPosition;

            Log.Info("VOICEMUSIC", PlayerStateInformation?.ToString());
            notifyPlayTime?.Invoke(this, PlayerStateInformation);
        }

    }
}
