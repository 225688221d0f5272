/*
 * Managed player contract in which each call returns a PlayerResult. State, position and duration
 * come back through ref parameters, and player events are raised through notifyPlayerEvent. cookie
 * defaults to an empty string.
 */
using System;


namespace VoiceMusic.Player
{
    internal interface IMusicPlayer
    {
        event EventHandler<MusicPlayerEventArgs> notifyPlayerEvent;

        PlayerResult SetUri(string uri, string cookie = "");
        PlayerResult Play();
        PlayerResult Play(string uri, string cookie = "");
        PlayerResult Pause();
        PlayerResult Seek(long position);
        PlayerResult Stop();
        PlayerResult GetPlayerState(ref PlayerState playerState);
        PlayerResult GetPlayingPosition(ref long position);
        PlayerResult GetDuration(ref long duration);
        PlayerResult Destroy();
    }
}
