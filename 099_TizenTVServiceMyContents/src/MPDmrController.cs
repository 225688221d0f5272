/*
 * Connects a TV media player to the platform media control server so that a separate DMR service
 * app can drive playback and see its state. The constructor starts the server. InitializeAsync
 * stores the player instance id, subscribes to incoming action and position commands, and sends a
 * custom attach command to "dmr_service_app". Incoming commands are turned into EventMediator
 * events, while the update methods publish the state, position and duration of the player given to
 * SetPlayer. sendStopReason unsubscribes the handlers after reporting why playback stopped, and
 * detachDMR sends a detach command and clears the stored id.
 */
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.Multimedia;
using Tizen.Multimedia.Remoting;
using System.Threading.Tasks;
using Tizen.Multimedia;
using Tizen.Applications;

namespace Tizen.TV.Service.MyContents
{
    public class MPDmrController
    {
        /// <summary>
        /// Set by InitializeAsync and sent as "dmrPlayerId" in every custom command; an empty value
        /// makes detachDMR return without sending anything, and detachDMR resets it to empty
        /// afterwards.
        /// </summary>
        private string dmrInstanceId = "";
        /// <summary>
        /// Supplied through SetPlayer; updatePlayState returns without publishing anything while it
        /// is null, and updateCurrentTime reads it with no null check.
        /// </summary>
        private Tizen.TV.Multimedia.Player playerInst = null;
        /// <summary>
        /// Replaced by a new object on each updateDuration call, so only the last duration is kept.
        /// </summary>
        private MediaControlMetadata metadata = null;

        /// <summary>
        /// Starting the server here means that creating an instance is enough to make the media
        /// control server run; a start failure is only logged.
        /// </summary>
        public MPDmrController()
        {
            MCLogger.E("DmrController");
            StartMediaControl();
        }
        /// <summary>
        /// Start Media Control action.
        /// </summary>
        public void StartMediaControl()
        {
            // Exceptions are swallowed after logging, so callers cannot tell whether the server
            // started; later server calls report their own errors.
            try
            {
                MediaControlServer.Start();
                MCLogger.E($" ....... dmr is running =  [{MediaControlServer.IsRunning}]");
            }
            catch (global::System.Exception e)
            {
                MCLogger.E("... start media control error : [" + e.Message + "]");
            }
        }
        /// <summary>
        /// start dmr
        /// </summary>
        public async Task InitializeAsync(string playerInstanceId)
        {
            MCLogger.E($"...... Initialize playerInstanceId = [{playerInstanceId}]");
            // The id is stored before the request, so sendStopReason and detachDMR still have it
            // if the attach command fails.
            dmrInstanceId = playerInstanceId;
            try
            {
                // Handlers are added on every call and removed only in sendStopReason, so each
                // InitializeAsync should be matched by one sendStopReason; calling it twice
                // without that makes every command raise its event twice.
                MediaControlServer.PlaybackActionCommandReceived +=
                    new global::System.EventHandler<PlaybackActionCommandReceivedEventArgs>(MediaControlServer_PlaybackActionCommandReceived);
                MediaControlServer.PlaybackPositionCommandReceived +=
                    new global::System.EventHandler<PlaybackPositionCommandReceivedEventArgs>(MediaControlServer_PlaybackPositionCommandReceived);
                // 1. send app control msg to dmr app
                var bundle = new Bundle();
                if (bundle != null)
                {
                    bundle.AddItem("dmrPlayerId", playerInstanceId);
                    MCLogger.E($" request async command begin ");
                    // The returned result is not inspected: finishing the await counts as success,
                    // and any failure lands in the catch below.
                    var tuple = await MediaControlServer.RequestCommandAsync(
                        new CustomCommand("dmrAttachPlayer", bundle),
                        "dmr_service_app");
                    bundle.Dispose();
                    bundle = null;
                }
                bundle = null;
            }
            catch (global::System.Exception e)
            {
                MCLogger.E(" send async command  error: " + e.Message);
            }
        }

        private void MediaControlServer_PlaybackPositionCommandReceived(object sender, PlaybackPositionCommandReceivedEventArgs e)
        {
            MCLogger.E($" ...... seek position from dmr client = [{e.Command.Position}]");
            // The cast is unchecked by default, so a position above int.MaxValue wraps around, for
            // example 2147483648 becomes -2147483648.
            int position = (int)e.Command.Position;
            MCLogger.E($"[DmrController] dmr_requests : seek timePos: " + position);
            seekEventCB(position);
            // After the seek event is raised, the player's current state and position are
            // published back to the server; exceptions from that publish reach this handler
            // uncaught.
            updatePlayState();
        }

        /// <summary>
        /// Play maps to DmrResume, Pause to DmrPause and Stop to DmrPlayerFiledone; any other
        /// action is only logged and ignored.
        /// </summary>
        private void MediaControlServer_PlaybackActionCommandReceived(object sender, PlaybackActionCommandReceivedEventArgs e)
        {
            MCLogger.E($"action from dmr client = [{e.Command.Action}]");
            MediaControlPlaybackCommand action = e.Command.Action;
            if (action.Equals(MediaControlPlaybackCommand.Play))
            {
                MCLogger.E($" action : play called");
                resumeEventCB();
            }
            else if (action.Equals(MediaControlPlaybackCommand.Pause))
            {
                MCLogger.E($"action : pause called");
                pauseEventCB();
            }
            else if (action.Equals(MediaControlPlaybackCommand.Stop))
            {
                MCLogger.E($"action : stop called");
                stopEventCB();
            }
        }
        /// <summary>
        /// A null player is accepted and logged; it turns updatePlayState into a no-op until a real
        /// player is set.
        /// </summary>
        public void SetPlayer(Tizen.TV.Multimedia.Player player)
        {
            MCLogger.E($"set playerInst");
            playerInst = player;
            if (playerInst == null)
            {
                MCLogger.E($"null playerInst");
            }
        }


        /// <summary>
        /// DMR start with new media file. 
        /// New playing position should be set.
        /// </summary>
        public void ResetInitialPlayTime(int playingTime)
        {
            MCLogger.E($" notify dmr to update playingTime = [{playingTime}]");
            int timePosition = playingTime;

            MCLogger.E($" resetInitialPlayTime timePosition = [{timePosition}]");
            try
            {
                MCLogger.E($" to Set play start time, current status is running : [{MediaControlServer.IsRunning}]");
                // Reports Playing at the given position without reading the player, so it works
                // before SetPlayer has been called.
                MediaControlServer.SetPlaybackState(MediaControlPlaybackState.Playing, timePosition);
            }
            catch (global::System.Exception e)
            {
                MCLogger.E("... set media control start time is error : [" + e.Message + "]");
            }
        }

        /// <summary>
        /// for dmr interfaces
        /// </summary>
        private void pauseEventCB()
        {
            MCLogger.E("[DmrController] pauseEventCB");
            EventMediator.Trigger("DmrPause", null);
        }

        // for dmr
        private void resumeEventCB()
        {
            MCLogger.E($"[DmrController] resumeEventCB");
            EventMediator.Trigger("DmrResume", null);
        }

        // for dmr
        private void stopEventCB()
        {
            MCLogger.E($"[DmrController] stopEventCB");
            // A stop from the client is reported as a finished file, with an external-request
            // reason so listeners can tell it apart from a natural end.
            EventMediator.Trigger("DmrPlayerFiledone", MCCommonDefine.DMR_STOP_REASON_EXTERNAL_REQUEST);
        }

        // for dmr
        private void seekEventCB(int param)
        {
            MCLogger.E("[DmrController] seekEventCB param: " + param);
            EventMediator.Trigger("DmrSeek", param);
        }

        /// <summary>
        /// for all
        /// </summary>
        public void updateDuration(int totalTime)
        {
            MCLogger.E(" updateDuration, totalTime" + totalTime);

            try
            {
                MCLogger.E("to set metadata for media control");
                // make metadata
                metadata = new MediaControlMetadata();
                if (metadata == null)
                {
                    MCLogger.E($" metadata is null");
                    return;
                }
                else
                {
                    MCLogger.E("metadata is effective");
                }
                // The duration is sent as a decimal string with no unit conversion, for example
                // 125000 becomes "125000".
                metadata.Duration = totalTime.ToString();
                MCLogger.E($" duration = [" + metadata.Duration + "]");

                // Exceptions from the server are logged, and the final log line below still runs,
                // showing the metadata object even if publishing failed.
                MediaControlServer.SetMetadata(metadata);
                MCLogger.E($"set metadata ...... [{metadata}]");
            }
            catch (global::System.Exception e)
            {
                MCLogger.E("set metadata error: [" + e.Message + "]");
            }
            MCLogger.E($"updateDuration, dmrPairId = [{dmrInstanceId}], metadata = [{metadata}] ");

        }

        /// <summary>
        /// to change playingState : for all
        /// </summary>
        public void updatePlayState()
        {
            MCLogger.E("update play status");
            // Starts at 0, so 0 is published whenever the position could not be read.
            long timePosition = 0;
            // if null player return
            PlayerState playingState = PlayerState.Idle;
            try
            {
                if (playerInst == null)
                {
                    MCLogger.E($" null player , return");
                    return;
                }
                // The state is read before the position, so if GetPlayPosition throws, the switch
                // below still publishes this state with position 0; for example, Playing plus a
                // failed read sends Playing at 0.
                playingState = playerInst.State;
                MCLogger.E($" playingState = [{playingState}]");
                // Idle has nothing to report, so no server update is made.
                if (playingState == PlayerState.Idle)
                {
                    return;
                }
                if (playingState == PlayerState.Ready || (playerInst.State == PlayerState.Playing)
                    || playerInst.State == PlayerState.Paused)
                {
                    MCLogger.E($"...... to get play position");
                    timePosition = playerInst.GetPlayPosition();
                }
                MCLogger.E($"......  timePosition = [{timePosition}]");
            }
            catch (global::System.Exception e)
            {
                MCLogger.E("update play status eror = [" + e.Message + "]");
            }

            // Only Playing and Paused are forwarded; Ready and other states are only logged. For
            // example, Paused at position 30000 sends SetPlaybackState(Paused, 30000). This switch
            // is outside the try, so server exceptions propagate to the caller.
            switch (playingState)
            {
                // to change playback state for other app
                case PlayerState.Playing:
                    MCLogger.E($"......  begin play");
                    MediaControlServer.SetPlaybackState(MediaControlPlaybackState.Playing, timePosition);
                    break;
                case PlayerState.Paused:
                    MediaControlServer.SetPlaybackState(MediaControlPlaybackState.Paused, timePosition);
                    MCLogger.E($"......  pause timePosition = [{timePosition}]");
                    break;
                default:
                    MCLogger.E($"...... default state = [{playingState}]");
                    break;
            }
            MCLogger.E(" ...... current playingState: " + playingState);
        } /// <summary>
          /// update current play position to media control
          /// </summary>
        public void updateCurrentTime(int playingTime)
        {
            MCLogger.E($" notify dmr to update playingTime = [{playingTime}]");
            // SetPlayer must have supplied a player first; this method has no try block, so any
            // exception from the player or the server goes to the caller.
            long timePosition = playerInst.GetPlayPosition();
            int timeIntValue = (int)timePosition;
            MCLogger.E($" updateCurrentTime timePosition = [{timePosition}], timeIntValue = [{timeIntValue}]");
            // The state is always reported as Playing, whatever the player's actual state is.
            MediaControlServer.SetPlaybackState(MediaControlPlaybackState.Playing, timePosition);
        }
        /// <summary>
        /// stop dmr : stop media control
        /// </summary>
        public void Stop()
        {
            MCLogger.E("... to stop media control");
            try
            {
                // This stops the server only; handlers stay subscribed and dmrInstanceId is kept,
                // since those are handled by sendStopReason and detachDMR.
                MediaControlServer.Stop();
            }
            catch (global::System.Exception e)
            {
                MCLogger.E("... to stop media control error : [" + e.Message + "]");
            }
        }

        public async Task sendStopReason(string stopReason)
        {
            MCLogger.E($".......stopReason  = [" + stopReason + "]");
            // 1. send app control msg to dmr app
            try
            {
                var bundle = new Bundle();
                if (bundle != null)
                {
                    bundle.AddItem("dmrPlayerId", dmrInstanceId);
                    bundle.AddItem("stoppedReason", stopReason);
                    // Both the id and the reason travel in the bundle, so the DMR app can match
                    // the reason to the attached player.
                    var tuple = await MediaControlServer.RequestCommandAsync(
                        new CustomCommand("dmrStoppedReason", bundle),
                        "dmr_service_app");
                    bundle.Dispose();
                    bundle = null;
                }

                // Removal works with new delegate instances because delegate equality compares the
                // target and method. If the request above throws, these lines are skipped and the
                // handlers stay attached.
                MediaControlServer.PlaybackActionCommandReceived -=
                    new global::System.EventHandler<PlaybackActionCommandReceivedEventArgs>(MediaControlServer_PlaybackActionCommandReceived);
                MediaControlServer.PlaybackPositionCommandReceived -=
                        new global::System.EventHandler<PlaybackPositionCommandReceivedEventArgs>(MediaControlServer_PlaybackPositionCommandReceived);
                MCLogger.E(" stop dmr end");
                // release resource
                bundle = null;
            }
            catch (global::System.Exception e)
            {
                MCLogger.E("  stop dmr error: " + e.Message);

            }
            MCLogger.E("stop media control end");
        }
        /// <summary>
        /// To detach the player from DMR
        /// </summary>
        public async Task detachDMR()
        {
            MCLogger.E($"......detach dmr app");
            // An empty id means nothing is attached, so no command is sent.
            if (string.IsNullOrEmpty(dmrInstanceId))
            {
                MCLogger.E($"......null instance id, return");
                return;
            }
            try
            {
                // 1. send app control msg to dmr app
                MCLogger.E($" detach dmr is runing = [{MediaControlServer.IsRunning}] ");
                var bundle = new Bundle();
                if (bundle != null)
                {
                    bundle.AddItem("dmrPlayerId", dmrInstanceId);
                    var tuple = await MediaControlServer.RequestCommandAsync(
                        new CustomCommand("dmrDetachPlayer", bundle),
                        "dmr_service_app");
                    MCLogger.E($" detach dmr end ");
                    bundle.Dispose();
                    bundle = null;
                }
                bundle = null;
            }
            catch (global::System.Exception e)
            {
                MCLogger.E("  detach dmr error: " + e.Message);
            }
            // Cleared even when the detach request failed, so a repeated call does nothing.
            dmrInstanceId = "";
        }
    }
}
