/*
 * Picks the next music track to play from a list the caller supplies, following the shuffle and
 * repeat settings in the shared MPConfigModel. A caller sets the list with SetCollection and the
 * start position with InitPlayIndex, then calls PlayingNext or PlayingPrev, where the bManual flag
 * tells a user key press apart from automatic advance when a song ends. Each accepted move goes
 * through SetPlayingIndex, which announces the index over EventMediator, asks for the item's data
 * if it has not loaded yet, marks the item Played and updates the content panel. Shuffle mode
 * reads those Played flags to avoid repeating songs until every song has played once. A false
 * return tells the caller to stop playing.
 */
using Tizen.TV.Service.Flux.SAF;
using System;
using System.Collections.Generic;
using System.Linq;
namespace Tizen.TV.Service.MyContents
{
    class MPPlayViewModel
    {
        /// <summary>
        /// -1 means no start position has been set; PlayingNext and PlayingPrev return false until
        /// InitPlayIndex sets a real one.
        /// </summary>
        private int index = -1;
        private List<object> musicCollection;
        private MPConfigModel appConfig;       

        public MPPlayViewModel()
        {
            MCLogger.E("MPPlayViewModel");
            appConfig = MPConfigModel.GetInstance();
            
        }

        public void SetCollection(List<object> dataList)
        {
            musicCollection = dataList;
        }

        public void InitPlayIndex(int index)
        {
            this.index = index;
        }

        public bool PlayingPrev(bool bManual)
        {
            MCLogger.E(string.Format("PlayingPrev, current index = [{0}]", index));

            if (index == -1)
            {
                return false;
            }

            // In shuffle mode "previous" does not step back through history; it draws a random
            // unplayed song, the same as next does.
            if (appConfig.ShuffleMode == "true")
            {
                return PlayingShuffle(bManual);
            }
            
            // At the first song, a manual press with repeat not set to "all" only shows the
            // "FIRST" toast; the index stays the same and true is returned so playback goes on.
            if (index == 0 && bManual && appConfig.RepeatMode != "all")
            {
                MCLogger.E("PlayingPrev show toast !!!!!!!!!!!!");
                EventMediator.Trigger("ShowToast", "FIRST");
                return true;
            }

            // When a song ends on its own with repeat "one", the same index is set again so the
            // song restarts.
            if (appConfig.RepeatMode == "one" && !bManual)
            {
                this.SetPlayingIndex(index);
                return true;
            }
            if (index > 0 && index <= musicCollection.Count - 1)
            {
                index--;
            }
            else if (index == 0)
            {
                if (appConfig.RepeatMode == "off" && !bManual)
                {
                    MCLogger.E("Repeat with off, play automaticly, and will exit musicplayer");
                    return false;
                }
                else
                {
                    // Wraps to the end of the list, for example index 0 in a list of 5 becomes 4;
                    // this happens on a manual press with repeat "all", or when a song ends on its
                    // own and repeat is neither "off" nor "one".
                    index = musicCollection.Count - 1;
                }
            }
            else
            {
                MCLogger.E("play unknown index, need re-check");
            }
            MCLogger.E(string.Format("playingPrev new play index = [{0}]", index));
            this.SetPlayingIndex(index);
            return true;
        }

        public bool PlayingNext(bool bManual)
        {
            MCLogger.E(string.Format(" current index = [{0}], bManual = [{1}]", index, bManual));

            if (index == -1)
            {
                MCLogger.E("invalid index, to exit musicplayer");
                return false;
            }
            // An empty list cannot give a next song, so false tells the caller to leave the
            // player.
            if (0 >= musicCollection.Count)
            {
                MCLogger.E("invalid musicCollection legth, to exit musicplayer!");
                return false;
            }
            if (appConfig.ShuffleMode == "true")
            {
                MCLogger.E("shuffle on mode, find the next play index");
                return PlayingShuffle(bManual);
            }
            if (index == musicCollection.Count - 1 && bManual && appConfig.RepeatMode != "all")
            {
                // Items may be placeholders, so when DataFlag is false the item's data is
                // requested before Available is read.
                MCContentBaseModel itemModel = (MCContentBaseModel)musicCollection[index];
                if (!itemModel.DataFlag)
                {
                    MCLogger.E("shuffle off status, to get data infor");
                    EventMediator.Trigger("MusicPlayerGetItem", itemModel.IndexInList);
                }
                MCContentModel musicItem = itemModel.ItemData;
                // A last song that is not available ends playback and leaves the player, while an
                // available one only shows the "LAST" toast; both paths return true and keep the
                // index.
                if (musicItem.Available == false)
                {
                    MCLogger.E("Shuffle off, repeat not all, the last song in list is played completely(not supported status),  to exit musicplayer");
                    MCStatusMachine.ChangeStatus(StatusMachine_Action.MUSIC_PLAY_FINISH);
                    EventMediator.Trigger("ExitMusicplayer", null);   
                }
                else
                {
                    MCLogger.E("playingNext show toast : the last one !!!!!!!!!!!!");
                    EventMediator.Trigger("ShowToast", "LAST");
                }
                return true;
            }
            MCLogger.E("playingNext repeat in playingModel = [" + appConfig.RepeatMode+"]");

            if (appConfig.RepeatMode == "one" && !bManual)
            {
                MCLogger.E("Current song is played completely automatically, repeat repeat repeat repeat repeat this song");
                this.SetPlayingIndex(index);
                return true;
            }

            if (index < musicCollection.Count - 1)
            {
                index++;
                MCLogger.E(string.Format("Find the next play index = [{0}]", index));                
            }
            else if (index == musicCollection.Count - 1)
            {
                if (appConfig.RepeatMode == "off" && !bManual)
                {
                    MCLogger.E("RepeatMode = off， stop playing, return to browser");
                    return false;
                }
                // Wraps to the first song, for example index 4 in a list of 5 becomes 0, unless a
                // song ended on its own with repeat "off", which returns false above.
                index = 0;
            }
            else
            {
                MCLogger.E("playingNext play unknown index, need re-check");
            }
            MCLogger.E(string.Format(" The next index to be played is *** index = [{0}]", index));
            this.SetPlayingIndex(index);
            return true;
        }

        public bool PlayingShuffle(bool bManual)
        {
            MCLogger.E(string.Format("play shuffle start *** index = [{0}]", index));
            if (musicCollection.Count > 0)
            {
                var r = new Random();

                if (appConfig.RepeatMode == "one" && !bManual)
                {
                    MCLogger.E("we need repeat this song");
                    this.SetPlayingIndex(index);
                    return true;
                }

                // Counts the songs not yet played in this shuffle round to decide whether the
                // round is over.
                int valid_count = 0;
                for (int i = 0; i < musicCollection.Count; i++)
                {
                    MCContentBaseModel itemModel = (MCContentBaseModel)musicCollection[i];
                    if (!itemModel.Played)
                    {
                        valid_count++;
                    }
                }
                if (valid_count == 0)
                {
                    MCLogger.E("playingShuffle is over");
                    // The non-short-circuit | evaluates both operands, giving the same result as
                    // ||: a new round starts on a manual press or with repeat "all".
                    if ((appConfig.RepeatMode == "all") | bManual)
                    {
                        for (int i = 0; i < musicCollection.Count; i++)
                        {
                            MCContentBaseModel itemModel = (MCContentBaseModel)musicCollection[i];
                            // Clearing every Played flag starts a fresh shuffle round in which
                            // every song can be picked again.
                            itemModel.Played = false;
                        }
                        index = r.Next(0, musicCollection.Count);
                        MCLogger.E(string.Format("playingShuffle get redaom index = [{0}]", index));
                        this.SetPlayingIndex(index);
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else if (valid_count > 0)
                {
                    // Random.Next's upper bound is exclusive, so the draw covers 0 to Count-1;
                    // played songs are redrawn.
                    index = r.Next(0, musicCollection.Count);
                    bool find = true;
                    var i = 0;
                    while (find == true)
                    {
                        MCContentBaseModel itemModel = (MCContentBaseModel)musicCollection[index];
                        if (itemModel.Played)
                        {
                            index = r.Next(0, musicCollection.Count);
                            i++;
                            // Redrawing stops after 100 tries and keeps the last index drawn, even
                            // if that song has been played; with 4 songs and 1 unplayed, each draw
                            // hits it with a chance of 1 in 4.
                            if (i == 100)
                            {
                                break;
                            }
                        }
                        else
                        {
                            find = false;
                        }
                    }
                    MCLogger.E(string.Format("shuffle  index = [{0}]", index));
                    this.SetPlayingIndex(index);
                    return true;
                }
            }
            MCLogger.E("play shuffle end");
            return false;
        }

        public bool SetPlayingIndex(int index)
        {
            MCLogger.E(string.Format(" index = [{0}]", this.index));
            // Only negative indexes are refused; the index is not checked against the list's upper
            // bound before it is used.
            if (index < 0)
            {
                MCLogger.E("error invalid play index, index is less than 0");
                return false;
            }
            this.index = index;
            MCLogger.E("setPlayingIndex play music");
            // Listeners get the new index before the item's data is fetched, so the list highlight
            // and the thumbnail update first.
            EventMediator.Trigger("UpdatePlayingItem", this.index);
            EventMediator.Trigger("UpdateThumbnail", this.index);
            MCContentBaseModel musicItemModel = (MCContentBaseModel)musicCollection[this.index];
            
            if (!musicItemModel.DataFlag)
            {
                MCLogger.E("need to get item data");
                EventMediator.Trigger("MusicPlayerGetItem", musicItemModel.IndexInList);
            }
            MCContentModel musicItem = musicItemModel.ItemData;
            
            // Marking the item played here is what PlayingShuffle's unplayed count and its redraws
            // depend on.
            musicItemModel.Played = true;

            MCLogger.E(string.Format("To update content panel infor musicItem [{0}]", musicItem));
            MPContentPanelController.GetInstance().setContentPanelMetaData(musicItem);
            return true;
        }

        public int GetPlayingIndex()
        {
            MCLogger.E(string.Format("get current playing index is : [{0}]", index));
            // When the player was launched by one of these three callers, 0 is reported as the
            // playing index whatever the real position is.
            if ((MPMusicPlayerUtility.Instance.GetCalledAppName() == "org.tizen.browser") ||
                (MPMusicPlayerUtility.Instance.GetCalledAppName() == "org.tizen.usb-launcher-tv") ||
                (MPMusicPlayerUtility.Instance.GetCalledAppName() == "org.tizen.avcontrol-app"))
            {
                MCLogger.E(" launch music by borwser or usb luancher return 0");
                return 0;
            }
            if (index < 0)
            {
                return -1;
            }
            return index;
   
        }
    }    
}
