/*
 * Higher-level provider contract whose calls pair with its events: Search, GetMoreMediaID and
 * GetItemInformation go with the new-list, appended-list and item-information events. Sign-in
 * requests and general provider events have their own events.
 */
using System;

namespace VoiceMusic
{
    internal interface ICPManager
    {
        event System.EventHandler<MediaIDListEventArgs> RequestMediaItemListEvent;
        event System.EventHandler<MediaIDListEventArgs> RequestMediaItemListAppendEvent;
        event System.EventHandler<MediaInformationEventArgs> RequestMediaItemInformationEvent;
        event System.EventHandler<SigninEventArgs> RequestSigninEvent;
        event System.EventHandler<CpEventArgs> CpEvent;

        void Destroy();
        void SelectCP(CPId cpId);
        void Logout();
        void Search(MusicEventArgs s);
        void SetPlayState(PlayerStateEventArgs s);
        void GetItemInformation(MediaIDEventArgs s);
        void GetMoreMediaID();
        void GetNextTrackInfoForStation();
        void GetPreviousTrackInfoForStation();
    }
}
