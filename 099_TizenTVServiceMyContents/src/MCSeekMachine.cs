/*
 * Enumerations of the seek machine's statuses and of the actions that act on it, numbered from 0.
 */
using Tizen.System;
using Tizen.NUI;
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX;

namespace Tizen.TV.Service.MyContents
{
	public enum SeekMachineStatus : int
    {
        STATUS_PLAYING = 0,
        STATUS_PLAY = STATUS_PLAYING,
        /// <summary>
        /// STATUS_PLAY is an alias of 0, so numbering continues here at 1.
        /// </summary>
        STATUS_PAUSE_SET_TIMER,
        STATUS_DO_SEEK,          
        STATUS_SEEK_COMPLETE,
    }

	public enum SeekAction : int
	{
        ACTION_FAST_FORWARD = 0,
        ACTION_FAST_REWIND,
        ACTION_TIMER_OUT,
        ACTION_SEEK_COMPLETE,
        ACTION_PLAY,
        ACTION_MOUSE_TAPPED,
        ACTION_RETURN,
	}
}
