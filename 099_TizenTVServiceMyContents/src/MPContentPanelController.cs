/*
 * Connects the app's music playback to the Tizen media control server, so an outside control panel
 * can show what is playing and send commands back. In one direction, callers push the current item
 * through one of the two metadata setters and report playback, repeat and shuffle changes through
 * the state setters. In the other direction, the server's repeat, shuffle and playback-action
 * commands are re-raised as named EventMediator events for the player to act on. Start launches
 * the server; Initialize declares music content and repeat/shuffle support and subscribes the
 * three handlers; Stop withdraws that support, unsubscribes them and stops the server. All callers
 * share one instance and one reusable metadata object, and every server error is logged and
 * swallowed.
 */
using System;

using Tizen.TV.Service.Flux.SAF;
using Tizen.Multimedia.Remoting;
using LitJson;
using TextResources;

namespace Tizen.TV.Service.MyContents
{
    public class MPContentPanelController
    {
        /// <summary>
        /// Gate checked first in every public method except GetInstance and the constructor. While
        /// it is false, each of those methods logs and returns without touching the media control
        /// server or the metadata object.
        /// </summary>
        private bool openFlag = true;
        /// <summary>
        /// Built by the static initializer before first use. Going through this one object matters
        /// because removing a handler in Stop only matches a delegate bound to the same instance
        /// that Initialize subscribed.
        /// </summary>
        static private MPContentPanelController instance = new MPContentPanelController();

        /// <summary>
        /// One object reused for every item. On the success path, both setters assign all eight of
        /// its fields before sending it, so nothing from the previous item carries over unless an
        /// exception stops a setter partway.
        /// </summary>
        private MediaControlMetadata metadata = null;

        /// <summary>
        /// Returns the eagerly created instance, so the result is never null.
        /// </summary>
        public static MPContentPanelController GetInstance()
        {
            return instance;
        }

        /// <summary>
        /// Only allocates the reusable metadata object; it neither starts nor configures the
        /// server, so Start and Initialize still have to be called.
        /// </summary>
        public MPContentPanelController()
        {
            MCLogger.E("ContentPanelController");

            metadata = new MediaControlMetadata();
            if (metadata == null)
            {
                MCLogger.E("ContentPanelController metadata is null");
            }
        }

        /// <summary>
        /// This method is for controll the panel of the content playing.
        /// </summary>
        public void Start()
        {
            MCLogger.E("ContentPanelController Start");

            if (!openFlag)
            {
                return;
            }

            // A start failure is logged and swallowed, so Start returns normally either way and
            // callers get no signal.
            try
            {
                MCLogger.E("ContentPanelController start MediaControlServer");
                MediaControlServer.Start();
            }
            catch (global::System.Exception e)
            {
                MCLogger.E("ContentPanelController start MediaControlServer error: " + e.Message);
            }

            MCLogger.E("end");
        }

        /// <summary>
        /// Reverses Initialize. Capabilities are withdrawn and handlers removed while the server is
        /// still running, and the server is stopped last. If any step throws, the rest of the block
        /// is skipped, including MediaControlServer.Stop.
        /// </summary>
        public void Stop()
        {
            MCLogger.E("ContentPanelController Stop");

            if (!openFlag)
            {
                return;
            }

            try
            {
                MCLogger.E("ContentPanelController stop to release register event");
                MediaControlServer.SetRepeatModeCapability(MediaControlCapabilitySupport.NotSupported);
                MediaControlServer.SetShuffleModeCapability(MediaControlCapabilitySupport.NotSupported);
                // After removal, commands arriving from the panel are no longer relayed to
                // EventMediator.
                MediaControlServer.RepeatModeCommandReceived -= MediaControlServer_RepeatModeCommandReceived;
                MediaControlServer.ShuffleModeCommandReceived -= MediaControlServer_ShuffleModeCommandReceived;
                MediaControlServer.PlaybackActionCommandReceived -= MediaControlServer_PlaybackActionCommandReceived;

                MCLogger.E("ContentPanelController stop to stop media control server");
                MediaControlServer.Stop();
            }
            catch (global::System.Exception e)
            {
                MCLogger.E("ContentPanelController stop MediaControlServer error: " + e.Message);
            }
        }

        /// <summary>
        /// Declares the content type as music and repeat/shuffle as supported, then subscribes the
        /// three command handlers. Each call adds the handlers again, while Stop removes one
        /// subscription of each, so calls to the two should be paired one to one.
        /// </summary>
        public void Initialize()
        {
            MCLogger.E("Initialize");

            if (!openFlag)
            {
                return;
            }

            try
            {
                // IsRunning is only logged; the setup below proceeds whether or not Start
                // succeeded.
                MCLogger.E(string.Format(
                        "Initialize MediaControlServer.IsRunning: [{0}]",
                        MediaControlServer.IsRunning));

                MediaControlServer.SetPlaybackContentType(MediaControlContentType.Music);
                MCLogger.E(string.Format(
                        "SetPlaybackContentType = [{0}]", MediaControlContentType.Music));

                MediaControlServer.SetRepeatModeCapability(MediaControlCapabilitySupport.Supported);
                MediaControlServer.SetShuffleModeCapability(MediaControlCapabilitySupport.Supported);
                // Handlers are attached only after the capability calls. If any earlier call
                // throws, none of the three is attached and panel commands are never relayed.
                MediaControlServer.RepeatModeCommandReceived += MediaControlServer_RepeatModeCommandReceived;
                MediaControlServer.ShuffleModeCommandReceived += MediaControlServer_ShuffleModeCommandReceived;
                MediaControlServer.PlaybackActionCommandReceived += MediaControlServer_PlaybackActionCommandReceived;
            }
            catch (global::System.Exception e)
            {
                MCLogger.E("Initialize error: [" + e.Message + "]");
            }
        }

        /// <summary>
        /// Re-raises a playback action from the panel (for example play or pause) as the
        /// "contentPanelAction" event, with the command's action value as payload. Nothing here
        /// changes playback itself; that is left to the listener. This handler is reached only
        /// after Initialize subscribed it, so it does not check openFlag.
        /// </summary>
        private void MediaControlServer_PlaybackActionCommandReceived(object sender, PlaybackActionCommandReceivedEventArgs e)
        {
            MCLogger.E(string.Format(
                    "MediaControlServer_PlaybackActionCommandReceived action = [{0}]",
                    e.Command.Action));

            // control playing while user control from panel
            try
            {
                // An exception from Trigger is logged and swallowed here, so it does not escape
                // back into the server's event dispatch.
                EventMediator.Trigger("contentPanelAction", e.Command.Action);
            }
            catch (global::System.Exception ex)
            {
                MCLogger.E("MediaControlServer_PlaybackActionCommandReceived error: [" + ex.Message + "]");
            }
        }

        /// <summary>
        /// Re-raises a repeat request as "contentPanelRepeatCB" with the server's repeat mode
        /// value. It does not change the server's repeat mode itself; that happens only through
        /// SetRepeatMode.
        /// </summary>
        private void MediaControlServer_RepeatModeCommandReceived(object sender, RepeatModeCommandReceivedEventArgs e)
        {
            MCLogger.E("MediaControlServer_RepeatModeCommandReceived");

            try
            {
                MCLogger.E(string.Format(
                        "e.Command.Mode = [{0}]",
                        e.Command.Mode));

                EventMediator.Trigger("contentPanelRepeatCB", e.Command.Mode);
            }
            catch (global::System.Exception ex)
            {
                MCLogger.E("MediaControlServer_RepeatModeCommandReceived error: [" + ex.Message + "]");
            }
        }

        /// <summary>
        /// Re-raises a shuffle request as "contentPanelShuffleCB" with the requested on/off flag.
        /// The server's shuffle state is changed only through SetShuffleMode, not here.
        /// </summary>
        private void MediaControlServer_ShuffleModeCommandReceived(object sender, ShuffleModeCommandReceivedEventArgs e)
        {
            MCLogger.E(
                    string.Format("MediaControlServer_ShuffleModeCommandReceived e.Command.Enabled = [{0}]",
                    e.Command.Enabled));

            try
            {
                EventMediator.Trigger("contentPanelShuffleCB", e.Command.Enabled);
            }
            catch (global::System.Exception ex)
            {
                MCLogger.E("MediaControlServer_ShuffleModeCommandReceived error: [" + ex.Message + "]");
            }
        }

        /// <summary>
        /// Fills the shared metadata from an MCContentModel and sends it to the server. Any other
        /// object, including null, is logged and ignored, which leaves the panel showing whatever
        /// was sent last.
        /// </summary>
        public void setContentPanelMetaData(Object o)
        {
            MCLogger.E("setContentPanelMetaData ");

            if (!openFlag)
            {
                return;
            }

            MCContentModel musicItem = o as MCContentModel;
            if (musicItem == null)
            {
                MCLogger.E("setContentPanelMetaData musicItem is null");
                return;
            }

            MCLogger.E(string.Format("setContentPanelMetaData musicItem = [{0}]", musicItem));

            try
            {
                MCLogger.E("to set metadata for media control");
                if (metadata == null)
                {
                    MCLogger.E(" metadata is null");
                    return;
                }
                MCLogger.E("metadata is effective");

                MCLogger.E("metadata param is not null");
                // Title falls back in order: ContentTitle, then DisplayName, then the
                // COM_SID_UNKNOWN resource text. Example: ContentTitle "" and DisplayName
                // "track01.mp3" gives Title "track01.mp3".
                if (!string.IsNullOrEmpty(musicItem.ContentTitle))
                {
                    MCLogger.E("metadata title = [" + musicItem.ContentTitle + "]");
                    metadata.Title = musicItem.ContentTitle;
                }
                else
                {
                    if (!string.IsNullOrEmpty(musicItem.DisplayName))
                    {
                        metadata.Title = musicItem.DisplayName;
                    }
                    else
                    {
                        metadata.Title = TextResources.TextResources.Resources.COM_SID_UNKNOWN;
                    }
                    MCLogger.E("to set title with display name, metadata.Title = [" + metadata.Title + "]");
                }

                // An empty artist gets the unknown resource text, but album and genre below fall
                // back to empty strings. The placeholder therefore appears only for title and
                // artist.
                if (!string.IsNullOrEmpty(musicItem.Artist))
                {
                    metadata.Artist = musicItem.Artist;
                    MCLogger.E("setContentPanelMetaData artist = [" + metadata.Artist + "]");
                }
                else
                {
                    MCLogger.E("to set metadata, artist is null!");
                    metadata.Artist = TextResources.TextResources.Resources.COM_SID_UNKNOWN;
                }
                MCLogger.E("to set metadata, artist = [" + metadata.Artist + "]");


                if (!string.IsNullOrEmpty(musicItem.Album))
                {
                    metadata.Album = musicItem.Album;
                    MCLogger.E("setContentPanelMetaData album = [" + metadata.Album + "]");
                }
                else
                {
                    metadata.Album = "";
                    MCLogger.E("to set metadata, album is null!");
                }

                if (!string.IsNullOrEmpty(musicItem.Genre))
                {
                    metadata.Genre = musicItem.Genre;
                    MCLogger.E("setContentPanelMetaData genre = [" + metadata.Genre + "]");
                }
                else
                {
                    MCLogger.E("to set metadata, genre is null!");
                    metadata.Genre = "";
                }

                // Duration and Lastsaved are converted with their own ToString and no checks, so
                // the text format depends on those properties' types.
                metadata.Duration = musicItem.Duration.ToString();
                MCLogger.E("setContentPanelMetaData duration = [" + metadata.Duration + "]");

                metadata.Date = musicItem.Lastsaved.ToString();
                MCLogger.E("setContentPanelMetaData lastsaved = [" + metadata.Date + "]");

                // Description is always DisplayName, with no fallback, even when DisplayName was
                // already used as the title or is empty.
                metadata.Description = musicItem.DisplayName;
                MCLogger.E("setContentPanelMetaData description = [" + metadata.Description + "]");

                // The content's own file path is given as the album art path.
                metadata.AlbumArtPath = musicItem.FilePath;
                MCLogger.E("setContentPanelMetaData AlbumArtPath = [" + metadata.AlbumArtPath + "]");

                // Reached only if every assignment above succeeded. An exception skips the send
                // but leaves the fields already assigned in the shared object.
                MediaControlServer.SetMetadata(metadata);
            }
            catch (global::System.Exception ex)
            {
                MCLogger.E("set metadata error: [" + ex.Message + "]");
            }
        }

        /// <summary>
        /// JSON counterpart of setContentPanelMetaData, reading the keys title, artist, album,
        /// genre, duration, lastsaved, description and content_path. A key that is missing, holds
        /// null or holds an empty string counts as absent. Objects that are not JsonData, including
        /// null, are logged and ignored.
        /// </summary>
        public void setContentPanelMetaDataWithJason(Object o)
        {
            MCLogger.E("setContentPanelMetaDataWithJason");

            if (!openFlag)
            {
                return;
            }

            JsonData musicItem = o as JsonData;
            if (musicItem == null)
            {
                MCLogger.E("setContentPanelMetaData param is null");
                return;
            }

            MCLogger.E(string.Format("setContentPanelMetaData param = [{0}]", musicItem));

            try
            {
                MCLogger.E("to set metadata for media control");
                if (metadata == null)
                {
                    MCLogger.E("metadata is null");
                    return;
                }
                MCLogger.E("metadata is effective");

                if (musicItem != null)
                {
                    MCLogger.E("metadata param is not null");
                    // LitJson's (string) cast throws InvalidCastException when the value is not a
                    // string, such as a number. The catch below then aborts the whole update
                    // without calling SetMetadata. Title falls back from title to description to
                    // the unknown text. Example: {"description":"Live set"} gives Title "Live set"
                    // and Description "Live set".
                    if (((musicItem.ContainsKey("title") && musicItem["title"] != null)) && (
                        (string)musicItem["title"]) != "")
                    {
                        MCLogger.E("metadata title = [" + (string)musicItem["title"] + "]");
                        metadata.Title = (string)musicItem["title"];
                    }
                    else
                    {
                        MCLogger.E("to set metadata, title is null!");
                        if (((musicItem.ContainsKey("description") && musicItem["description"] != null)) && (
                            (string)musicItem["description"]) != "")
                        {
                            metadata.Title = (string)musicItem["description"];
                            MCLogger.E("setContentPanelMetaData metadata.Title = [" + metadata.Title + "]");
                        }
                        else
                        {
                            metadata.Title = TextResources.TextResources.Resources.COM_SID_UNKNOWN;
                        }
                    }

                    // As in the model version, a missing artist gets the unknown text, while album
                    // and genre fall back to "".
                    if (((musicItem.ContainsKey("artist") && musicItem["artist"] != null)) && (
                        (string)musicItem["artist"]) != "")
                    {
                        metadata.Artist = (string)musicItem["artist"];
                        MCLogger.E("setContentPanelMetaData artist = [" + metadata.Artist + "]");
                    }
                    else
                    {
                        MCLogger.E("to set metadata, artist is null!");
                        metadata.Artist = TextResources.TextResources.Resources.COM_SID_UNKNOWN;
                    }

                    if (((musicItem.ContainsKey("album") && musicItem["album"] != null)) && (
                        (string)musicItem["album"]) != "")
                    {
                        metadata.Album = (string)musicItem["album"];
                        MCLogger.E("setContentPanelMetaData album = [" + metadata.Album + "]");
                    }
                    else
                    {
                        MCLogger.E("to set metadata, album is null!");
                        metadata.Album = "";
                    }

                    if (((musicItem.ContainsKey("genre") && musicItem["genre"] != null)) && (
                        (string)musicItem["genre"]) != "")
                    {
                        metadata.Genre = (string)musicItem["genre"];
                        MCLogger.E("setContentPanelMetaData genre = [" + metadata.Genre + "]");
                    }
                    else
                    {
                        metadata.Genre = "";
                        MCLogger.E("to set metadata, genre is null!");
                    }

                    // Duration and lastsaved use ToString instead of a string cast, so numeric
                    // JSON values are accepted: a duration of 215000 becomes "215000". A missing
                    // value becomes "".
                    if (((musicItem.ContainsKey("duration") && musicItem["duration"] != null)) && (
                        musicItem["duration"].ToString()) != "")
                    {
                        metadata.Duration = musicItem["duration"].ToString();
                        MCLogger.E("setContentPanelMetaData duration = [" + metadata.Duration + "]");
                    }
                    else
                    {
                        metadata.Duration = "";
                        MCLogger.E("to set metadata, duration is null!");
                    }

                    if (((musicItem.ContainsKey("lastsaved") && musicItem["lastsaved"] != null)) && (
                        musicItem["lastsaved"].ToString() != ""))
                    {
                        metadata.Date = musicItem["lastsaved"].ToString();
                        MCLogger.E("setContentPanelMetaData lastsaved = [" + metadata.Date + "]");
                    }
                    else
                    {
                        metadata.Date = "";
                        MCLogger.E("to set metadata, lastsaved is null!");
                    }

                    if (((musicItem.ContainsKey("description") && musicItem["description"] != null)) && (
                        (string)musicItem["description"]) != "")
                    {
                        metadata.Description = (string)musicItem["description"];
                        MCLogger.E("setContentPanelMetaData description = [" + metadata.Description + "]");
                    }
                    else
                    {
                        MCLogger.E("to set metadata, description is null!");
                        metadata.Description = "";
                    }

                    // content_path becomes the album art path; if it is absent, the path is set to
                    // "".
                    if (((musicItem.ContainsKey("content_path") && musicItem["content_path"] != null)) && (
                        (string)musicItem["content_path"]) != "")
                    {
                        metadata.AlbumArtPath = (string)musicItem["content_path"];
                        MCLogger.E("setContentPanelMetaData AlbumArtPath = [" + metadata.AlbumArtPath + "]");
                    }
                    else
                    {
                        MCLogger.E("to set metadata, content_path is null!");
                        metadata.AlbumArtPath = "";
                    }

                    // Sent only when no cast above threw; otherwise the fields assigned before the
                    // failure stay in the shared object until the next call.
                    MediaControlServer.SetMetadata(metadata);
                }
                else
                {
                    MCLogger.E("set metadata  param is null");
                }
            }
            catch (global::System.Exception ex)
            {
                MCLogger.E("set metadata error: [" + ex.Message + "]");
            }
        }

        /// <summary>
        /// Maps the app's play state onto the server's playback state and passes currentTime
        /// through unchanged as the position (0 if omitted). The failure of any server call is
        /// logged and swallowed.
        /// </summary>
        public void SetPlaybackState(MCCommonDefine.ContentPlayState state, int currentTime = 0)
        {
            MCLogger.E(string.Format(
                    "SetPlaybackState state = [{0}], currentTime = [{1}]",
                     state,
                     currentTime));

            if (!openFlag)
            {
                return;
            }

            MCLogger.E(string.Format(
                    "SetPlaybackState state = [{0}], currentTime = [{1}]",
                     state,
                     currentTime));

            try
            {
                switch (state)
                {
                    // None, FastForwarding and Rewinding send nothing, so the panel keeps the last
                    // state reported. Any state not listed in the switch also sends nothing.
                    case MCCommonDefine.ContentPlayState.None:
                        {
                            break;
                        }
                    case MCCommonDefine.ContentPlayState.Playing:
                        {
                            MCLogger.E("MediaControlServer set playing status");
                            MediaControlServer.SetPlaybackState(
                                MediaControlPlaybackState.Playing,
                                currentTime);
                            break;
                        }
                    case MCCommonDefine.ContentPlayState.Paused:
                        {
                            MCLogger.E("MediaControlServer set pause status");
                            MediaControlServer.SetPlaybackState(
                                MediaControlPlaybackState.Paused,
                                currentTime);
                            break;
                        }
                    case MCCommonDefine.ContentPlayState.Stopped:
                        {
                            MCLogger.E(string.Format("notify contentpanel to stop, currentTime = [{0}]", currentTime));
                            MediaControlServer.SetPlaybackState(
                                MediaControlPlaybackState.Stopped,
                                currentTime);
                            break;
                        }
                    case MCCommonDefine.ContentPlayState.FastForwarding:
                        {
                            break;
                        }
                    case MCCommonDefine.ContentPlayState.Rewinding:
                        {
                            break;
                        }
                    case MCCommonDefine.ContentPlayState.MovingToNext:
                        {
                            MediaControlServer.SetPlaybackState(
                                MediaControlPlaybackState.MovingToNext,
                                currentTime);
                            break;
                        }
                    case MCCommonDefine.ContentPlayState.MovingToPrevious:
                        {
                            MCLogger.E(string.Format(
                                    "MediaControlServer move to previous status, currentTime = [{0}]", currentTime));
                            MediaControlServer.SetPlaybackState(
                                MediaControlPlaybackState.MovingToPrevious,
                                currentTime);
                            break;
                        }
                }
            }
            catch (global::System.Exception e)
            {
                MCLogger.E("set contentpanel state, error: [" + e.Message + "]");
            }
        }

        /// <summary>
        /// Maps the app's three repeat types one to one onto the server's modes. A value outside
        /// these cases matches no branch and sends nothing.
        /// </summary>
        public void SetRepeatMode(MCCommonDefine.ContentPanelRepeatType mode)
        {
            MCLogger.E(string.Format("SetRepeatMode mode = [{0}]", mode));

            if (!openFlag)
            {
                return;
            }

            try
            {
                switch (mode)
                {
                    case MCCommonDefine.ContentPanelRepeatType.Off:
                        {
                            MCLogger.E("MediaControlServer set repeat off");
                            MediaControlServer.SetRepeatMode(MediaControlRepeatMode.Off);
                            break;
                        }
                    case MCCommonDefine.ContentPanelRepeatType.On:
                        {
                            MCLogger.E("MediaControlServer set repeat on");
                            MediaControlServer.SetRepeatMode(MediaControlRepeatMode.On);
                            break;
                        }
                    case MCCommonDefine.ContentPanelRepeatType.OneMedia:
                        {
                            MCLogger.E("MediaControlServer set repeat one");
                            MediaControlServer.SetRepeatMode(MediaControlRepeatMode.OneMedia);
                            break;
                        }
                }
            }
            catch (global::System.Exception e)
            {
                MCLogger.E("MediaControlServer set repeat state, error: [" + e.Message + "]");
            }
        }

        /// <summary>
        /// Passes the flag straight to the server: true turns shuffle on and false turns it off.
        /// Failures are only logged.
        /// </summary>
        public void SetShuffleMode(bool mode)
        {
            MCLogger.E(string.Format("SetShuffleMode mode = [{0}]", mode));

            if (!openFlag)
            {
                return;
            }

            try
            {
                MCLogger.E("MediaControlServer set shuffle mode");
                MediaControlServer.SetShuffleModeEnabled(mode);
            }
            catch (global::System.Exception ex)
            {
                MCLogger.E("MediaControlServer set shuffle mode, error: [" + ex.Message + "]");
            }
        }
    }
}
