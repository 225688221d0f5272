/*
 * Shared enumerations for the voice music app: screen state, content-provider search flags and
 * response codes, spoken-response types, player errors, content types, provider ids, and app
 * launch, status and background-music modes. The interfaces in this program take and raise these
 * values, for example CPId in IAppManager and ICPCore, NLGType in
 * IInputManager.notifyNLGDoneEvent, and AppLaunchMode in IAppManager.LaunchWebApp.
 */
using Newtonsoft.Json;
namespace VoiceMusic
{
    internal enum VoiceMusicScreenState
    {
        NONE = 0,
        MINIPLAYER
    }

    /// <summary>
    /// Each value is one bit, so options can be OR-ed together, e.g. SEARCH_SONG | SEARCH_ARTIST =
    /// 6. SEARCH_NONE has its own bit (1), so a combination with no options set is 0 rather than
    /// SEARCH_NONE. Without a [Flags] attribute, ToString on 6 prints the number, and membership
    /// tests need a bit mask rather than an equality check.
    /// </summary>
    public enum eCPSearchOptions
    {
        SEARCH_NONE = 1, // 0b00000001
        SEARCH_SONG = 2, // 0b00000010
        SEARCH_ARTIST = 4, // 0b00000100
        SEARCH_ALBUM = 8, // 0b00001000
        SEARCH_STATION = 16, // 0b00010000
        SEARCH_ESALBUM = 32, // 0b00100000
        SEARCH_FLOW = 64 // 0b01000000
    };

    public enum ResponseIdEnum
    {
        None = 0,
        CannotPlay,
        OutofDomain,
        AdultSongNeedLogin,
        AdultSongNeedAuth,
        PlayMusicAmbAfterLogin,
        CannotFindMusic,
        OK,
        NeedInstallCP,
        EnjoyAmbAfterLoginSpotify,
        ProposeLoginBecause1MinContent,
        PreparingPleaseWaitPlaying
    }

    public enum NLGType
    {
        OK = 0,
        SEARCH_PARAM,
        CP_LOGIN,
        SERVER_ERROR,
        SPOTIFY_LOGIN,
        BUGS_LOGIN,
        ALREADY_INSTALLED,
        NEED_INSTALL,
        NOT_SUPPORTED,
        ADULT_LOGOUT,
        ADULT_NEED_AUTH,
        PROPOSE_LOGIN_BECAUSE_1_MIN_CONTENT,
        PREPARING_TO_PLAY
    }

    public enum PlayerErrorEnum
    {
        Unknown = 0,
        Error,
        Interruption
    }

    public enum CPReponseResult
    {
        CP_RESPONSE_OK = 0,
        CP_RESPONSE_CP_ERROR,
        CP_RESPONSE_NO_CONTENT_URI,
        CP_RESPONSE_NO_SEARCH_RESULT,
        CP_RESPONSE_NO_MORE_PLAYABLE_DATA,
        CP_RESPONSE_NO_LOGIN,
        CP_RESPONSE_ADULT_NO_LOGIN,
        CP_RESPONSE_ADULT_CONTENT,
        CP_RESPONSE_NEED_ADULT_CERTIFY
    }

    public enum ResponseType
    {
        SUCCESS,
        FAILURE,
        EXCEPTION
    }

    public enum CPContentType
    {
        /// <summary>
        /// Values -1 to 4 match Interop.CPCoreLib.CoreCPContentType one for one; PLAYLIST (5) and
        /// MIXES (6) have no member there.
        /// </summary>
        CONTENT_TYPE_INVALID = -1,
        CONTENT_TYPE_SONG = 0,
        CONTENT_TYPE_STATION,
        CONTENT_TYPE_ARTIST,
        CONTENT_TYPE_ALBUM,
        CONTENT_TYPE_ESALBUM,
        CONTENT_TYPE_PLAYLIST,
        CONTENT_TYPE_MIXES
    }

    public enum CPId
    {
        /// <summary>
        /// Numbered differently from Interop.CPCoreLib.CoreCPId: CP_ID_MELON is 2 here but 0 there.
        /// Casting CP_ID_MELON (2) would give CoreCPId.CP_ID_BUGS, so conversion has to map member
        /// by member.
        /// </summary>
        CP_ID_UNKNOWN = 0,
        CP_ID_BLUETOOTH,
        CP_ID_MELON,
        CP_ID_SPOTIFY,
        CP_ID_BUGS,
        CP_ID_CONTINUITY,
        CP_ID_YOUTUBE
    }

    public enum AppLaunchMode
    {
        Foreground,
        Background,
        DeepLink
    }

    public enum AppStatus
    {
        Running,
        Stopped
    }

    public enum AmbientBgmMode
    {
        Start,
        Stop
    }
}
