/*
 * Playback coordinator. PreparePlayer starts from a MusicEventArgs, and key events, media-ID
 * lists, item information and popup results are fed in. It raises requests for what it does not
 * hold itself, such as search, UI updates, item information, next or previous station tracks and
 * more media IDs. It also raises notifications for player state, play time, position, stop, search
 * results and errors.
 */
using System;
using VoiceMusic.Player;

namespace VoiceMusic
{
    internal interface IMusicPlayerManager
    {
        event EventHandler<PlayerState> notifyPlayerState;
        event EventHandler<PlayerStateEventArgs> notifyPlayTime;
        event EventHandler<MusicEventArgs> requestSearch;
        event EventHandler<UIEventArgs> requestUpdateUI;
        event EventHandler<PlayerPositionEventArgs> notifyCurrentPosition;
        event EventHandler<MediaIDEventArgs> requestMediaItemInformation;
        event EventHandler requestStationInformation;
        event EventHandler requestPreviousSongStationInformation;
        event EventHandler requestAppendMediaID;
        event EventHandler notifyStopMusicPlayer;
        event EventHandler<SearchMusicResultEventArgs> notifySearchMusicResult;
        event EventHandler<PlayerErrorEventArgs> playerErrorEvent;

        void PreparePlayer(MusicEventArgs musicevent);
        void SetKeyEvent(KeyEventArgs keyevent);
        void SetMediaItemList(MediaIDListEventArgs e);
        void AppendMediaItemList(MediaIDListEventArgs e);
        void SetMediaItemInformation(MediaInformationEventArgs e);
        void HandlePopupEvent(PopupUI.PopupEventArgs e);
    }
}
