/*
 * Managed player state, event type and interruption code enums for the VoiceMusic.Player layer.
 * PlayerState here has different members and values from Interop.MMPlayerLib.PlayerState.
 */
using Tizen;

namespace VoiceMusic.Player
{
    public enum PlayerState
    {
        NO_MEDIA,
        STOPPED,
        PLAYING,
        PAUSED,
        TRANSITIONING
    }

    public enum PlayerEventType
    {
        PLAYER_EVENT_STATE,
        PLAYER_EVENT_ERROR,
        PLAYER_EVENT_INTERRUPTED,
        PLAYER_EVENT_BUFFERING,
        PLAYER_EVENT_POSITION
    }

    public enum InterruptedCode
    {
        INTERRUPTED_BY_UNKNOWN,
        INTERRUPTED_BY_RESOURCE_CONFLICT
    }
}
