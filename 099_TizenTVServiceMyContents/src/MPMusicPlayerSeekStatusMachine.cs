/*
 * Tracks the music player's seek flow as one process-wide status, which callers read with
 * getStatus and advance by passing SeekAction events to changeStatus. A seek key or a tap while
 * playing enters STATUS_PAUSE_SET_TIMER, and more seek keys keep it there. A timer-out action then
 * moves it to STATUS_DO_SEEK and a seek-complete action to STATUS_SEEK_COMPLETE, while play or
 * return actions go back to STATUS_PLAYING. Callers must report the timer-out and the seek
 * completion as actions, in that order, for one seek cycle to finish.
 */
namespace Tizen.TV.Service.MyContents
{
    // State machine for controlling music play seek action
    internal class MPMusicPlayerSeekStatusMachine
    {
        /// <summary>
        /// Static, so every caller shares one status; it holds the enum's default value until the
        /// first transition.
        /// </summary>
        static SeekMachineStatus status;
        public static SeekMachineStatus getStatus()
        {
            MCLogger.E(string.Format("getStatus status: [{0}]", status));
            return status;
        }
        /// <summary>
        /// Looks up the pair of current status and action. Any pair without a case, including an
        /// action missing from the inner switch, leaves the status unchanged. Trace: PLAYING with
        /// ACTION_FAST_FORWARD gives STATUS_PAUSE_SET_TIMER, and ACTION_FAST_REWIND keeps it there.
        /// ACTION_TIMER_OUT then gives STATUS_DO_SEEK, ACTION_SEEK_COMPLETE gives
        /// STATUS_SEEK_COMPLETE, and ACTION_PLAY returns to STATUS_PLAYING.
        /// </summary>
        public static void changeStatus(SeekAction action)
        {
            MCLogger.E(string.Format(" current status: [{0}]", status));
            MCLogger.E(string.Format(" action: [{0}]", action));
            switch (status)
            {
                case SeekMachineStatus.STATUS_PLAYING:
                    switch (action)
                    {
                        case SeekAction.ACTION_FAST_FORWARD:
                        case SeekAction.ACTION_FAST_REWIND:
                        case SeekAction.ACTION_MOUSE_TAPPED:
                            status = SeekMachineStatus.STATUS_PAUSE_SET_TIMER;
                            break;
                        case SeekAction.ACTION_TIMER_OUT:
                            break;
                        case SeekAction.ACTION_SEEK_COMPLETE:
                            status = SeekMachineStatus.STATUS_PLAYING;
                            break;
                        case SeekAction.ACTION_PLAY:
                            break;
                    }
                    break;
                case SeekMachineStatus.STATUS_PAUSE_SET_TIMER:
                    switch (action)
                    {
                        // Repeated seek keys keep this status, so several presses still lead to a
                        // single ACTION_TIMER_OUT transition into STATUS_DO_SEEK;
                        // ACTION_MOUSE_TAPPED has no case here and is ignored.
                        case SeekAction.ACTION_FAST_FORWARD:
                        case SeekAction.ACTION_FAST_REWIND:
                            status = SeekMachineStatus.STATUS_PAUSE_SET_TIMER;
                            break;
                        case SeekAction.ACTION_TIMER_OUT:
                            status = SeekMachineStatus.STATUS_DO_SEEK;
                            break;
                        case SeekAction.ACTION_SEEK_COMPLETE:
                            break;
                        case SeekAction.ACTION_PLAY:
                            status = SeekMachineStatus.STATUS_PLAYING;
                            break;
                        case SeekAction.ACTION_RETURN:
                            status = SeekMachineStatus.STATUS_PLAYING;
                            break;
                    }
                    break;
                case SeekMachineStatus.STATUS_DO_SEEK:
                    switch (action)
                    {
                        // Seek keys and timer-out actions are ignored while the seek is in
                        // progress; only ACTION_SEEK_COMPLETE moves it forward.
                        case SeekAction.ACTION_FAST_FORWARD:
                        case SeekAction.ACTION_FAST_REWIND:
                            break;
                        case SeekAction.ACTION_TIMER_OUT:
                            break;
                        case SeekAction.ACTION_SEEK_COMPLETE:
                            status = SeekMachineStatus.STATUS_SEEK_COMPLETE;
                            break;
                        case SeekAction.ACTION_PLAY:
                            status = SeekMachineStatus.STATUS_PLAYING;
                            break;
                        case SeekAction.ACTION_RETURN:
                            status = SeekMachineStatus.STATUS_PLAYING;
                            break;
                    }
                    break;
                case SeekMachineStatus.STATUS_SEEK_COMPLETE:
                    switch (action)
                    {
                        // After a completed seek, further seek keys are ignored; only ACTION_PLAY
                        // or ACTION_RETURN leads back to STATUS_PLAYING, where a new seek can
                        // start.
                        case SeekAction.ACTION_FAST_FORWARD:
                        case SeekAction.ACTION_FAST_REWIND:
                            break;
                        case SeekAction.ACTION_TIMER_OUT:
                            break;
                        case SeekAction.ACTION_SEEK_COMPLETE:
                            break;
                        case SeekAction.ACTION_PLAY:
                            status = SeekMachineStatus.STATUS_PLAYING;
                            break;
                        case SeekAction.ACTION_RETURN:
                            status = SeekMachineStatus.STATUS_PLAYING;
                            break;
                    }
                    break;
            }
            MCLogger.E(string.Format("... changeStatus to status: [{0}]", status));
        }
    }
}
