/*
 * Enumerations of statuses and actions for the status machine, each member given an explicit value
 * so the numbers stay fixed if members are reordered.
 */
namespace Tizen.TV.Service.MyContents
{
	/// <summary>
	/// status machine status 
	/// </summary>
	public enum StatusMachine_Status:int
    {
        INITIAL=0,
        BROWSER_ACITVE=1,
        BROWSER_DEACITVE=2,
        CONTENT_MUSICPLAYER_ACITVE=3,
        CONTENT_MUSICPLAYER_DEACITVE=4,
        DMR_MUSIC_ACTIVE_WITHOUT_BROWSER=5,
        DMR_MUSIC_ACTIVE_WITH_ACTIVE_BROWSER=6,
        DMR_MUSIC_ACTIVE_WITH_DEACTIVE_BROWSER=7,
        MUSICPLAYER_WITHOUT_BROWSER_ACTIVE=8,
        MUSICPLAYER_WITHOUT_BROWSER_DEACTIVE=9,
        MUSICPLAYER_WITH_ACTIVE_BROWSER_ACTIVE=10,
        MUSICPLAYER_WITH_ACTIVE_BROWSER_DEACTIVE=11,
        MUSICPLAYER_WITH_DEACTIVE_BROWSER_ACTIVE=12,
        MUSICPLAYER_WITH_DEACTIVE_BROWSER_DEACTIVE=13,
        /// <summary>
        /// MYCONTENT_END stands apart at 100 rather than following on from 13.
        /// </summary>
        MYCONTENT_END = 100
	}

	/// <summary>
	/// status machine actions
	/// </summary>
	public enum StatusMachine_Action:int{
        /// <summary>
        /// NONO is the zero value, so it is what a default StatusMachine_Action holds.
        /// </summary>
        NONO=0,
        LAUNCH_BROWSER=1,
        PAUSE=2,
        RESUME=3,
        BROWSER_SELECT_MUSIC=4,
        RETURN_KEY=5,
        STOP_KEY=6,
        MUSIC_PLAY_FINISH=7,
        DISCONNECT_CURRENT_BROWSER_DEVICE=8,
        DMR_REQUEST_LAUNCH=9,
        DMR_REQUEST_STOP=10,
        DMR_REQUEST_PLAY_NEXT=11,
        USB_LAUNCHER_PLAY_MUSIC=12,
        DISCONNECT_CURRENT_PLAY_DEVICE=13
    }
}
