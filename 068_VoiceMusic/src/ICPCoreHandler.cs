/*
 * Starts a search from MusicEventArgs, exposes the resulting play list and media-ID list, and
 * reports changes to a viewer given through AttachViewer.
 */
using System.Collections.Generic;

namespace VoiceMusic
{
    internal interface ICPCoreHandler
    {
        void Destroy();
        void StartSearch(MusicEventArgs s);
        void AttachViewer(ICPViewer cpViewer);
        List<MusicItem> GetPlayList();
        List<MediaIDItem> GetMediaIDList();
        void StartToFindMoreMediaIDList();
        void GetMusicItemInfo(string mediaID);
    }
}
