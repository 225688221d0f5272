/*
 * Tracks the music player's lifecycle as one static status, read through
 * MusicPlayerGetCurrentStatus and advanced by passing MusicPlayerStatusMachine_Action events to
 * MusicPlayerChangeStatus. A player starts by one of two routes: a predecode route triggered by
 * focus changes, or a direct play-new-music route. Both reach MusicPlayer_PlayerPrepareCB after
 * InitPlayerAsync_Success, and from there a click or a play action reaches MusicPlayer_Playing.
 * Pause and Play switch between playing and MusicPlayer_Paused, and previous or next buttons go
 * through MusicPlayer_BtnPressed. Reset returns every status to Initial, and
 * MPMusicPlayerUtility.ShowErrorPopup shows its popup only while the status is
 * MusicPlayer_InitPlayerError.
 */
using System;

namespace Tizen.TV.Service.MyContents
{
    // State machine for controlling music player status
    public class MPMusicplayerStatusMachine
    {
        /// <summary>
        /// Static and shared by all callers; it holds the enum's default value until the first
        /// transition.
        /// </summary>
        private static MusicPlayerStatusMachine_Status currentStatus;

        public static MusicPlayerStatusMachine_Status MusicPlayerGetCurrentStatus()
        {
            MCLogger.E(string.Format("GetCurrentStatus currentStatus: [{0}]", currentStatus));
            return currentStatus;
        }
        // Musicplayer has some different situation with Predecode
        public static void MusicPlayerChangeStatus(MusicPlayerStatusMachine_Action eventAction)
        {
            MCLogger.E(string.Format("ChangeStatus currentStatus: [{0}]", currentStatus));
            MCLogger.E(string.Format("ChangeStatus        Action: [{0}]", eventAction));
            switch (currentStatus)
            {
                // Initial has no Reset or InitPlayerAsync_Fail case, so those actions leave it in
                // Initial; only the two start actions move it.
                case MusicPlayerStatusMachine_Status.Initial:
                    switch (eventAction)
                    {
                        case MusicPlayerStatusMachine_Action.Predecode_focus_change:
                            currentStatus = MusicPlayerStatusMachine_Status.Predecode_InitPlayerAsync;
                            break;
                        case MusicPlayerStatusMachine_Action.PlayNewMusic_InitPlayerAsync:
                            currentStatus = MusicPlayerStatusMachine_Status.MusicPlayer_InitPlayerAsync;
                            break;
                    }
                    break;
                // A further focus change re-enters this status. A click, a return from a predecode
                // error or a request to play new music is ignored until the init reports its
                // result or a Reset arrives. A predecode error leads to Predecode_Error, while
                // InitPlayerAsync_Fail leads to MusicPlayer_InitPlayerError, the status in which
                // the error popup can be shown.
                case MusicPlayerStatusMachine_Status.Predecode_InitPlayerAsync:
                    switch (eventAction)
                    {
                        case MusicPlayerStatusMachine_Action.Predecode_focus_change:
                            currentStatus = MusicPlayerStatusMachine_Status.Predecode_InitPlayerAsync;
                            break;
                        case MusicPlayerStatusMachine_Action.InitPlayerAsync_Success:
                            currentStatus = MusicPlayerStatusMachine_Status.MusicPlayer_PlayerPrepareCB;
                            break;
                        case MusicPlayerStatusMachine_Action.Predecode_InitPlayer_Error:
                            currentStatus = MusicPlayerStatusMachine_Status.Predecode_Error;
                            break;
                        case MusicPlayerStatusMachine_Action.InitPlayerAsync_Fail:
                            currentStatus = MusicPlayerStatusMachine_Status.MusicPlayer_InitPlayerError;
                            break;
                        case MusicPlayerStatusMachine_Action.Reset:
                            currentStatus = MusicPlayerStatusMachine_Status.Initial;
                            break;
                        case MusicPlayerStatusMachine_Action.Music_click:
                        case MusicPlayerStatusMachine_Action.ReturnFrom_PredecodeError:
                        case MusicPlayerStatusMachine_Action.PlayNewMusic_InitPlayerAsync:
                            break;
                    }
                    break;

                // Unlike Predecode_InitPlayerAsync, this status accepts
                // PlayNewMusic_InitPlayerAsync and starts the direct init route. A focus change
                // retries predecode, and ReturnFrom_PredecodeError or Reset goes back to Initial.
                case MusicPlayerStatusMachine_Status.Predecode_Error:
                    switch (eventAction)
                    {
                        case MusicPlayerStatusMachine_Action.Predecode_focus_change:
                            currentStatus = MusicPlayerStatusMachine_Status.Predecode_InitPlayerAsync;
                            break;

                        case MusicPlayerStatusMachine_Action.ReturnFrom_PredecodeError:
                        case MusicPlayerStatusMachine_Action.Reset:
                            currentStatus = MusicPlayerStatusMachine_Status.Initial;
                            break;

                        case MusicPlayerStatusMachine_Action.PlayNewMusic_InitPlayerAsync:
                            currentStatus = MusicPlayerStatusMachine_Status.MusicPlayer_InitPlayerAsync;
                            break;
                    }
                    break;

                // Both init routes arrive here, so this status accepts predecode focus changes as
                // well as player actions. Play, Pause and ExitMusicPlayer have bare breaks, so
                // only Music_click or MusicPlayer_Play starts playback.
                case MusicPlayerStatusMachine_Status.MusicPlayer_PlayerPrepareCB:
                    switch (eventAction)
                    {
                        case MusicPlayerStatusMachine_Action.Music_click:
                        case MusicPlayerStatusMachine_Action.MusicPlayer_Play:
                            currentStatus = MusicPlayerStatusMachine_Status.MusicPlayer_Playing;
                            break;
                        case MusicPlayerStatusMachine_Action.Predecode_focus_change:
                            currentStatus = MusicPlayerStatusMachine_Status.Predecode_InitPlayerAsync;
                            break;
                        case MusicPlayerStatusMachine_Action.InitPlayerAsync_Fail:
                            currentStatus = MusicPlayerStatusMachine_Status.MusicPlayer_InitPlayerError;
                            break;

                        case MusicPlayerStatusMachine_Action.PressPreviousBtn:
                        case MusicPlayerStatusMachine_Action.PressNextBtn:
                            currentStatus = MusicPlayerStatusMachine_Status.MusicPlayer_BtnPressed;
                            break;

                        case MusicPlayerStatusMachine_Action.Reset:
                            currentStatus = MusicPlayerStatusMachine_Status.Initial;
                            break;

                        case MusicPlayerStatusMachine_Action.Play:
                        case MusicPlayerStatusMachine_Action.Pause:
                        case MusicPlayerStatusMachine_Action.ExitMusicPlayer:
                            break;
                    }
                    break;

                // Playing has no case for Play, for previous or next buttons, or for focus
                // changes, so those actions are ignored. Button presses reach
                // MusicPlayer_BtnPressed only from MusicPlayer_PlayerPrepareCB or, for next, from
                // the init error status.
                case MusicPlayerStatusMachine_Status.MusicPlayer_Playing:
                    switch (eventAction)
                    {
                        case MusicPlayerStatusMachine_Action.Pause:
                            currentStatus = MusicPlayerStatusMachine_Status.MusicPlayer_Paused;
                            break;

                        case MusicPlayerStatusMachine_Action.PlayNewMusic_InitPlayerAsync:
                            currentStatus = MusicPlayerStatusMachine_Status.MusicPlayer_InitPlayerAsync;
                            break;

                        case MusicPlayerStatusMachine_Action.ExitMusicPlayer:
                            currentStatus = MusicPlayerStatusMachine_Status.Initial;
                            break;

                        case MusicPlayerStatusMachine_Action.InitPlayerAsync_Fail:
                            currentStatus = MusicPlayerStatusMachine_Status.MusicPlayer_InitPlayerError;
                            break;

                        case MusicPlayerStatusMachine_Action.Reset:
                            currentStatus = MusicPlayerStatusMachine_Status.Initial;
                            break;
                    }
                    break;
                // Matches Playing, with Play in place of Pause; a Pause or a focus change here is
                // ignored.
                case MusicPlayerStatusMachine_Status.MusicPlayer_Paused:
                    switch (eventAction)
                    {
                        case MusicPlayerStatusMachine_Action.Play:
                            currentStatus = MusicPlayerStatusMachine_Status.MusicPlayer_Playing;
                            break;

                        case MusicPlayerStatusMachine_Action.PlayNewMusic_InitPlayerAsync:
                            currentStatus = MusicPlayerStatusMachine_Status.MusicPlayer_InitPlayerAsync;
                            break;

                        case MusicPlayerStatusMachine_Action.ExitMusicPlayer:
                            currentStatus = MusicPlayerStatusMachine_Status.Initial;
                            break;

                        case MusicPlayerStatusMachine_Action.InitPlayerAsync_Fail:
                            currentStatus = MusicPlayerStatusMachine_Status.MusicPlayer_InitPlayerError;
                            break;

                        case MusicPlayerStatusMachine_Action.Reset:
                            currentStatus = MusicPlayerStatusMachine_Status.Initial;
                            break;
                    }
                    break;
                // Waits for the asynchronous init; a success leads to MusicPlayer_PlayerPrepareCB
                // just as on the predecode route, and another PlayNewMusic_InitPlayerAsync has no
                // case and is ignored.
                case MusicPlayerStatusMachine_Status.MusicPlayer_InitPlayerAsync:
                    switch (eventAction)
                    {
                        case MusicPlayerStatusMachine_Action.InitPlayerAsync_Success:
                            currentStatus = MusicPlayerStatusMachine_Status.MusicPlayer_PlayerPrepareCB;
                            break;

                        case MusicPlayerStatusMachine_Action.InitPlayerAsync_Fail:
                            currentStatus = MusicPlayerStatusMachine_Status.MusicPlayer_InitPlayerError;
                            break;

                        case MusicPlayerStatusMachine_Action.ExitMusicPlayer:
                            currentStatus = MusicPlayerStatusMachine_Status.Initial;
                            break;

                        case MusicPlayerStatusMachine_Action.Reset:
                            currentStatus = MusicPlayerStatusMachine_Status.Initial;
                            break;
                    }
                    break;
                // This is the only status in which ShowErrorPopup shows its popup. PressNextBtn
                // leads to MusicPlayer_BtnPressed and PressPreviousBtn has no case, while
                // PlayNewMusic_InitPlayerAsync restarts the init.
                case MusicPlayerStatusMachine_Status.MusicPlayer_InitPlayerError:
                    switch (eventAction)
                    {
                        case MusicPlayerStatusMachine_Action.PressNextBtn:
                            currentStatus = MusicPlayerStatusMachine_Status.MusicPlayer_BtnPressed;
                            break;
                        case MusicPlayerStatusMachine_Action.PlayNewMusic_InitPlayerAsync:
                            currentStatus = MusicPlayerStatusMachine_Status.MusicPlayer_InitPlayerAsync;
                            break;
                        case MusicPlayerStatusMachine_Action.Reset:
                            currentStatus = MusicPlayerStatusMachine_Status.Initial;
                            break;
                    }
                    break;
                // No case moves this status straight to Playing. It leaves through Pause to
                // MusicPlayer_Paused, through PlayNewMusic_InitPlayerAsync to a new init, through
                // ExitMusicPlayer or Reset to Initial, or through InitPlayerAsync_Fail to the
                // error status.
                case MusicPlayerStatusMachine_Status.MusicPlayer_BtnPressed:
                    switch (eventAction)
                    {
                        case MusicPlayerStatusMachine_Action.Pause:
                            currentStatus = MusicPlayerStatusMachine_Status.MusicPlayer_Paused;
                            break;
                        case MusicPlayerStatusMachine_Action.PlayNewMusic_InitPlayerAsync:
                            currentStatus = MusicPlayerStatusMachine_Status.MusicPlayer_InitPlayerAsync;
                            break;
                        case MusicPlayerStatusMachine_Action.ExitMusicPlayer:
                            currentStatus = MusicPlayerStatusMachine_Status.Initial;
                            break;

                        case MusicPlayerStatusMachine_Action.InitPlayerAsync_Fail:
                            currentStatus = MusicPlayerStatusMachine_Status.MusicPlayer_InitPlayerError;
                            break;

                        case MusicPlayerStatusMachine_Action.Reset:
                            currentStatus = MusicPlayerStatusMachine_Status.Initial;
                            break;
                    }
                    break;
            }
            MCLogger.E(string.Format("after ChangeStatus , currentStatus: [{0}]", currentStatus));
        }
    }
}
