/*
 * Delays and then starts background pre-decoding for the focused item in the content browser.
 * Preload stores the item and its context in fields, stops any pending timer, and tells the video
 * and photo players to cancel earlier background work. It then starts a one-shot NUI timer: 200 ms
 * for music, 500 ms for everything else. When the timer fires, its callback checks again that the
 * status is BROWSER_ACITVE and the app is not paused. It then either points the music player at
 * the file or sends a bundle from buildBundle to the video or photo player's message port. Each
 * Preload call first tears down the previous timer, so when focus moves quickly, only the item
 * that stays focused past the delay is preloaded.
 */
using System;
using Tizen.TV.UIFW.UIConfig;
using Tizen.Applications;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.MyContents
{
    /// <summary>
    /// The static instance returned by GetInstance owns the timers and the captured fields. Preload
    /// and ReleaseTimer must run on the same object for one to stop what the other started.
    /// </summary>
    public class MCPreloadPlayer
    {
        /// <summary>
        /// Non-null only while a music preload is pending. Preload stops both timers before it
        /// creates one, so at most one of the two timers is live at any moment.
        /// </summary>
        private Tizen.NUI.Timer timerForMusic;
        private Tizen.NUI.Timer timerForOtherItem;
        /// <summary>
        /// These fields hold the arguments of the most recent Preload call. The timer callbacks
        /// take no item parameters and read these fields when they fire.
        /// </summary>
        private MCContentBaseModel focusedItem;
        private string contentType;
        private string sortType;
        private string storageId;
        private bool isInEdit;
        /// <summary>
        /// This is the ItemData of focusedItem and is checked for null in Preload. The callbacks
        /// read its MediaItemType and FilePath.
        /// </summary>
        private MCContentModel item;
        private static MCPreloadPlayer instance = new MCPreloadPlayer();

        public static MCPreloadPlayer GetInstance()
        {
            return instance;
        }

        public MCPreloadPlayer()
        {
        }
        /// <summary>
        /// Cancels any pending preload without sending a message. The captured fields keep their
        /// last values.
        /// </summary>
        public void ReleaseTimer()
        {
            stopPredecodeTimer();
        }
        public void Preload(MCContentBaseModel focusedItem, bool isInEdit, string contentType, string sortType, string storageId)
        {
            MCLogger.E("");
            this.focusedItem = focusedItem;
            this.contentType = contentType;
            this.sortType = sortType;
            this.storageId = storageId;
            this.isInEdit = isInEdit;
            // A null focused item or one without ItemData leaves the fields updated but starts no
            // timer. Any timer already running is stopped so it can't act on these new fields.
            this.item = focusedItem?.ItemData;
            if (item == null)
            {
                MCLogger.E("Invalid item, return");
                stopPredecodeTimer();
                return;
            }
            stopPredecodeTimer();

            // Before the first launch completes, no cancel messages are sent. After that, both
            // players are told to drop background playback from an earlier preload. A failure is
            // logged, and the new timer is still started below.
            try
            {
                if (!MCGlobal.GetInstance().IsFirstLaunch)
                {
                    cancelDecodeVideo();
                    cancelDecodePhoto();
                }
            }
            catch (Exception e)
            {
                MCLogger.E("cancel Decode error: [" + e.Message + "]");
            }

            // Music gets the shorter delay and musicTimerCallback. Every other type gets 500 ms
            // and otherItemTimerCallback, including types that are neither video nor photo.
            if (item.MediaItemType == MCCommonDefine.ContentItemType.eItemMusic)
            {
                timerForMusic = new Tizen.NUI.Timer(200);
                timerForMusic.Tick += musicTimerCallback;
                timerForMusic.Start();
            }
            else
            {
                timerForOtherItem = new Tizen.NUI.Timer(500);
                timerForOtherItem.Tick += otherItemTimerCallback;
                timerForOtherItem.Start();
            }
        }

        /// <summary>
        /// Returning false stops the NUI timer, so this runs at most once per Preload. If the
        /// status is not BROWSER_ACITVE or the app state is Stat_Pause when it fires, nothing is
        /// sent and the preload is dropped, not retried.
        /// </summary>
        private bool otherItemTimerCallback(object timer, EventArgs eventArgs)
        {
            MCLogger.E("");
            try
            {
                if ((MCStatusMachine.GetCurrentStatus() == StatusMachine_Status.BROWSER_ACITVE) &&
                        (MCAppControl.currentState != MCAppControl.AppState.Stat_Pause))
                {

                    // Edit mode or a cleared FocusFlag skips the predecode, but not the TTS
                    // trigger below. The music player is released before the video or photo player
                    // is asked to decode.
                    if (!isInEdit && MCGlobal.GetInstance().FocusFlag)
                    {
                        MCLogger.E("to release music player before preload ");
                        MPMmplayerApi.GetInstance().ReleasePlayer();

                        // Video and 360 video go to the video player port, and photo and 360 photo
                        // go to the photo player port. Any other type sends nothing.
                        if (item.MediaItemType == MCCommonDefine.ContentItemType.eItemVideo ||
                            item.MediaItemType == MCCommonDefine.ContentItemType.eItem360Video)
                        {
                            preDecodeVideo(focusedItem, contentType, sortType, storageId, item.FilePath);
                        }
                        else if (item.MediaItemType == MCCommonDefine.ContentItemType.eItemPhoto ||
                             item.MediaItemType == MCCommonDefine.ContentItemType.eItem360Photo)
                        {
                            preDecodePhoto(focusedItem, contentType, sortType, storageId, item.FilePath);
                        }
                    }

                    // Runs for every non-music item that passed the status check, whether or not a
                    // predecode message went out.
                    if (MCGlobal.GetInstance().IsTTSOn)
                    {
                        MCLogger.E("photo, video, record, folder, uppfolder, preload, tts is on, to play voice ");
                        Tizen.TV.Service.Flux.SAF.EventMediator.Trigger("PlayViceAfterSomeTime");
                    }

                }
            }
            catch (Exception e)
            {
                MCLogger.E("otherItemTimerCallback error: [" + e.Message + "]");
            }
            return false;
        }
        /// <summary>
        /// Music counterpart of otherItemTimerCallback, with the same status check and the same
        /// one-shot false return. Instead of a message port, it drives MPMmplayerApi directly. It
        /// initializes the player when FirstInit is false, then passes in the file path after
        /// HttpChangeToDlna.
        /// </summary>
        private bool musicTimerCallback(object timer, EventArgs eventArgs)
        {
            MCLogger.E("preDecodemusic musicTimerCallback title: [" + focusedItem.ItemData.DisplayName + "]");
            try
            {
                if ((MCStatusMachine.GetCurrentStatus() == StatusMachine_Status.BROWSER_ACITVE) &&
                        (MCAppControl.currentState != MCAppControl.AppState.Stat_Pause))
                {

                    MCLogger.E("preDecodemusic musicTimerCallback create: [" + focusedItem.ItemData.FilePath + "]");
                    MCLogger.E("preDecodemusic to change musicplayer status");

                    // In edit mode the player is not touched, and only the TTS trigger can run.
                    if (!isInEdit)
                    {
                        MCLogger.E("preload status about musicplayer");
                        if (!MPMmplayerApi.instance.FirstInit)
                        {
                            MCLogger.E("...... to initplayer async in preload");
                            MPMmplayerApi.instance.Initialize();
                        }
                        MPMmplayerApi.instance.SetUrl(MCUtility.GetInstance().HttpChangeToDlna(focusedItem.ItemData.FilePath));
                        MCLogger.E("......to initplayer async end");
                    }

                    if (MCGlobal.GetInstance().IsTTSOn)
                    {
                        Tizen.TV.Service.Flux.SAF.EventMediator.Trigger("PlayViceAfterSomeTime");
                    }
                }
            }
            catch (Exception e)
            {
                MCLogger.E("photoTimerCallback preDecode music error: [" + e.Message + "]");
            }

            return false;

        }

        /// <summary>
        /// Each timer is stopped, unhooked from its callback, disposed and set to null, so the next
        /// Preload starts with no live timer. Null timers are skipped, so calling this when nothing
        /// is pending does nothing.
        /// </summary>
        private void stopPredecodeTimer()
        {
            MCLogger.E("stopTimer");

            if (this.timerForMusic != null)
            {
                this.timerForMusic.Stop();
                this.timerForMusic.Tick -= musicTimerCallback;
                this.timerForMusic.Dispose();
                this.timerForMusic = null;
            }
            if (this.timerForOtherItem != null)
            {
                this.timerForOtherItem.Stop();
                this.timerForOtherItem.Tick -= otherItemTimerCallback;
                this.timerForOtherItem.Dispose();
                this.timerForOtherItem = null;
            }
        }

        /// <summary>
        /// Sends one entry, init = cancel-background-playback, to the video player port. Any
        /// exception is logged and not rethrown.
        /// </summary>
        public void cancelDecodeVideo()
        {
            MCLogger.E("cancelDecodeVideo video file");
            try
            {
                Bundle msgBundleToSend = new Bundle();
                if (msgBundleToSend != null)
                {
                    msgBundleToSend.AddItem("init", "cancel-background-playback");
                    MCGlobal.GetInstance().MessagePortInstance.Send(msgBundleToSend, "org.tizen.mycontent-video-player-tv", "VIDEO_PLAYER_MESSAGE_PORT");
                    msgBundleToSend.Dispose();
                    MCLogger.E("cancelDecodeVideo to dispose video message");
                }
            }
            catch (Exception e)
            {
                MCLogger.E("error: " + e.Message);
            }
        }
        /// <summary>
        /// Photo-port counterpart of cancelDecodeVideo. Here the bundle is created before the try,
        /// so only the send and the steps around it are inside the catch.
        /// </summary>
        public void cancelDecodePhoto()
        {
            MCLogger.E("cancelDecodePhoto photo file");
            Bundle msgBundleToSend = new Bundle();
            try
            {
                if (msgBundleToSend != null)
                {
                    msgBundleToSend.AddItem("init", "cancel-background-playback");
                    MCGlobal.GetInstance().PhotoMessagePortInstance.Send(msgBundleToSend, "org.tizen.mycontent-photo-player-tv", "PHOTO_PLAYER_MESSAGE_PORT");
                    msgBundleToSend.Dispose();
                    MCLogger.E("Dispose photo message");
                }
                MCLogger.E("cancelDecodePhoto send message end");
            }
            catch (Exception e)
            {
                MCLogger.E("error: " + e.Message);
            }
        }

        /// <summary>
        /// Builds the message with buildBundle and sends it to the video player port. A null
        /// bundle, meaning no item data, sends nothing, and the bundle is disposed right after
        /// Send.
        /// </summary>
        private void preDecodeVideo(MCContentBaseModel item, string contentType, string sortType, string storageId, string videoFile)
        {
            MCLogger.E("");
            Bundle bundle = buildBundle(item, contentType, sortType, storageId);
            if (bundle != null)
            {
                MCLogger.E(" to send video predecode message: " + videoFile);
                MCGlobal.GetInstance().MessagePortInstance.Send(bundle, "org.tizen.mycontent-video-player-tv", "VIDEO_PLAYER_MESSAGE_PORT");
                bundle.Dispose();
            }
        }
        /// <summary>
        /// Same as preDecodeVideo, but the message goes to the photo player port.
        /// </summary>
        private void preDecodePhoto(MCContentBaseModel item, string contentType, string sortType, string storageId, string photoFile)
        {
            MCLogger.E("");
            Bundle bundle = buildBundle(item, contentType, sortType, storageId);
            if (bundle != null)
            {
                MCLogger.E(" to send photo predecode message: " + photoFile);
                MCGlobal.GetInstance().PhotoMessagePortInstance.Send(bundle, "org.tizen.mycontent-photo-player-tv", "PHOTO_PLAYER_MESSAGE_PORT");
                bundle.Dispose();
            }
        }

        /// <summary>
        /// Assembles the key/value message the players receive. When item or its ItemData is null,
        /// it disposes the new bundle and returns null, which callers must check. A non-null result
        /// is owned and disposed by the caller.
        /// </summary>
        private Bundle buildBundle(MCContentBaseModel item, string contentType, string sortType, string storageId)
        {
            Bundle msgBundleToSend = new Bundle();
            if (item == null || item.ItemData == null)
            {
                MCLogger.E("buildBundle item is null, invalid parameter");
                if (msgBundleToSend != null)
                {
                    MCLogger.E("buildBundle dispose message");
                    msgBundleToSend.Dispose();
                }
                return null;
            }
            // Off a wall TV, every item gets init = background-playback. On a wall TV, the init
            // value depends on type and resolution. Music and other non-photo, non-video types
            // fall through with no init entry at all.
            if (MCGlobal.GetInstance().IsWallTV())
            {
                MCLogger.E("buildBundle wall TV");
                if (item.MediaItemType == MCCommonDefine.ContentItemType.eItemPhoto ||
                 item.MediaItemType == MCCommonDefine.ContentItemType.eItem360Photo)
                {
                    // The comparisons are strict. A 3840x2160 photo gets background-playback and a
                    // 7680x4320 photo gets background-parse. A 3000x3000 photo also gets
                    // background-parse, because its height alone exceeds 2160.
                    if (item.ItemData.Width > 3840 ||
                        item.ItemData.Height > 2160)
                    {
                        msgBundleToSend.AddItem("init", "background-parse");
                        MCLogger.E("buildBundle wallTV, 8K photo");
                    }
                    else
                        msgBundleToSend.AddItem("init", "background-playback");

                }
                else if (item.MediaItemType == MCCommonDefine.ContentItemType.eItemVideo ||
                        item.MediaItemType == MCCommonDefine.ContentItemType.eItem360Video ||
                        item.MediaItemType == MCCommonDefine.ContentItemType.eItemUHDVideo)
                {
                    // The video width limit is 4096, wider than the photo limit. A 4096x2160 video
                    // gets background-playback, while 5120x2160 gets background-parse.
                    if (item.ItemData.Width > 4096 || item.ItemData.Height > 2160)
                    {
                        msgBundleToSend.AddItem("init", "background-parse");
                        MCLogger.E("buildBundle wallTV, 8K video");
                    }
                    else
                    {
                        // When width and height are both zero, the bundle is still returned and
                        // sent, just without an init entry.
                        if (item.ItemData.Width == 0 && item.ItemData.Height == 0)
                        {
                            MCLogger.E("buildBundle wallTV, not 8K video, has no resolution, not send background-playback");
                        }
                        else
                        {
                            MCLogger.E("buildBundle wallTV, not 8K video, has resolution");
                            msgBundleToSend.AddItem("init", "background-playback");
                        }
                    }
                }
            }
            else
            {
                MCLogger.E("buildBundle not wall TV");
                msgBundleToSend.AddItem("init", "background-playback");
            }
            msgBundleToSend.AddItem("app_id", "mycontents");
            msgBundleToSend.AddItem("source_type", MCUtility.GetInstance().GetCurrentSource(MCLaunchParamters.GetInstance().DeviceType));
            msgBundleToSend.AddItem("file_name", item.ItemData.DisplayName);
            msgBundleToSend.AddItem("content_type", contentType);
            msgBundleToSend.AddItem("category_type", sortType);
            msgBundleToSend.AddItem("device_id", storageId);
            msgBundleToSend.AddItem("folder_id", "");
            msgBundleToSend.AddItem("full_path", item.ItemData.FilePath);

            // StitchType 1 maps to "1" and StitchType 2 maps to "0". Any other value adds no
            // stitch_type entry.
            if (item.ItemData.StitchType == 1)
            {
                // stitch on
                msgBundleToSend.AddItem("stitch_type", "1");
            }
            else if (item.ItemData.StitchType == 2)
            {
                // stitch off
                msgBundleToSend.AddItem("stitch_type", "0");
            }

            MCLogger.E("buildBundle to set 360 content state");
            // 360 photos always get "1". A 360 video gets "1" only within 4096x2160, so a
            // 5760x2880 360 video is sent as "0", like ordinary content.
            if (item.MediaItemType == MCCommonDefine.ContentItemType.eItem360Photo ||
                item.MediaItemType == MCCommonDefine.ContentItemType.eItem360Video)
            {
                if (item.MediaItemType == MCCommonDefine.ContentItemType.eItem360Video &&
                    (item.ItemData.Width > 4096 || item.ItemData.Height > 2160))
                {
                    msgBundleToSend.AddItem("360_content", "0");
                    MCLogger.E("buildBundle 360 video 8K content, set it with 0");
                }
                else
                {
                    msgBundleToSend.AddItem("360_content", "1");
                    MCLogger.E("buildBundle 360 content, set it with 1");
                }
            }
            else
            {
                msgBundleToSend.AddItem("360_content", "0");
                MCLogger.E("buildBundle non 360 content, set it with 0");
            }

            msgBundleToSend.AddItem("media_id", item.ItemData.ContentId);
            msgBundleToSend.AddItem("root_path", MCLaunchParamters.GetInstance().MountPath);
            msgBundleToSend.AddItem("group_index", "0");
            msgBundleToSend.AddItem("device_name", MCLaunchParamters.GetInstance().DeviceName);
            msgBundleToSend.AddItem("thumbnail_path", item.ItemData.ThumbnailPath);
            // The thumbnail base path and storageId are joined directly, with no separator added
            // between them.
            msgBundleToSend.AddItem("thumbnail_folder_path", MCThumbStorageUtil.GetThumbnailBasePath() + storageId);
            msgBundleToSend.AddItem("url", item.ItemData.FilePath);
            return msgBundleToSend;
        }
    }
}
