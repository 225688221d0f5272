/*
 * Request-level contract over a content-provider core: select a provider with SelectCPService,
 * then log in, search, browse, or fetch playable info and station tracks. Each request returns a
 * bool, and CPEventArgs come through notifyCPCoreResponse.
 */
using System;

namespace VoiceMusic
{
    internal interface ICPCore
    {
        event System.EventHandler<CPEventArgs> notifyCPCoreResponse;
        bool SelectCPService(CPId cpId);
        bool GetAuthenticationStatus(CPId cpId);
        bool Login(string username, string password);
        bool Logout();
        bool Search(CPContentType contentType, string query);
        bool PlayableInfo(string mediaId);
        bool Browse(CPContentType contentType, string mediaId);
        bool SetCPData(CPId cpId, string token);
        bool GetStationNextTrack();
        bool GetStationPreviousTrack();
        bool SendPlayBackStatus(System.UInt64 startTime, System.UInt64 endTime, long duration, string mediaId);
        void Destroy();
        bool SendPlayPermission();
    }
}
