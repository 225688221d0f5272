/*
 * Enumerations of the music player state machine's statuses and actions, numbered implicitly from
 * 0.
 */
namespace Tizen.TV.Service.MyContents
{
	public enum MusicPlayerStatusMachine_Status :int{
        Initial = 0,
        /// <summary>
        /// The Predecode statuses take values 1 to 3 and the MusicPlayer statuses 4 to 9.
        /// </summary>
        Predecode_InitPlayerAsync ,
        Predecode_PlayerPreparedComplete ,
        Predecode_Error ,
        MusicPlayer_InitPlayerAsync ,
        MusicPlayer_PlayerPrepareCB ,
        MusicPlayer_InitPlayerError ,
        MusicPlayer_Playing ,
        MusicPlayer_Paused,
        MusicPlayer_BtnPressed
	}

	
	
	public enum MusicPlayerStatusMachine_Action :int{
        /// <summary>
        /// Actions run from None at 0 to Reset at 14.
        /// </summary>
        None = 0 ,
        Predecode_focus_change ,
        Music_click ,
        InitPlayerAsync_Success,
        Predecode_InitPlayer_Error ,
        ReturnFrom_PredecodeError ,
        PlayNewMusic_InitPlayerAsync,
        InitPlayerAsync_Fail ,
        MusicPlayer_Play , 
        Play,
        Pause,
        PressPreviousBtn ,
        PressNextBtn ,
        ExitMusicPlayer,
        Reset
	}	
}
