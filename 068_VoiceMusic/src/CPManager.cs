/*
 * Presents a single content-provider handler to the rest of the app as .NET events. The
 * constructor builds a CPHandleViewer fixed to the BUGS provider, passes its own private methods
 * as the four callbacks, and subscribes to the handler's CpEvent. Calls from outside are logged
 * and forwarded to the handler. Each callback re-raises its result through the matching public
 * event with this manager as sender. Destroy unsubscribes and releases the handler, and the other
 * methods use it without a null check, so none of them may be called after Destroy.
 */
using System;
using Tizen;

namespace VoiceMusic
{
    class CPManager: ICPManager
    {
        private CPHandleViewer m_cpHandler = null;
        public event EventHandler<MediaIDListEventArgs> RequestMediaItemListEvent;
        public event EventHandler<MediaIDListEventArgs> RequestMediaItemListAppendEvent;
        public event EventHandler<MediaInformationEventArgs> RequestMediaItemInformationEvent;
        public event EventHandler<SigninEventArgs> RequestSigninEvent;
        public event EventHandler<CpEventArgs> CpEvent;

        public CPManager()
        {
            Log.Info("VOICEMUSIC", "");
            m_cpHandler = new CPHandleViewer(CPId.CP_ID_BUGS, OnRequestMediaIDListUpdate, OnRequestMediaIDListAppend, OnRequestMediaItemInformation, OnRequestSignin);
            m_cpHandler.CpEvent += OnCpEvent;
        }

        public void Destroy()
        {
            Log.Info("VOICEMUSIC", "");
            if (m_cpHandler != null)
            {
                m_cpHandler.CpEvent -= OnCpEvent;
                m_cpHandler.Destroy();
                m_cpHandler = null;
            }

        }
        /// <summary>
        /// Only checks the requested provider and switches nothing. Any id other than the handler's
        /// own (BUGS) throws ArgumentException.
        /// </summary>
        public void SelectCP(CPId cpId)
        {
            Log.Debug("VOICEMUSIC", "cpId:" + cpId.ToString());
            if (m_cpHandler.GetCpId() != cpId)
            {
                Log.Warn("VOICEMUSIC", "Unsupported cp");
                throw new ArgumentException($"Not supported cpId:" + cpId.ToString());
            }
        }

        public void Logout()
        {
            Log.Info("VOICEMUSIC", "cpHandler.GetCpId:" + m_cpHandler.GetCpId().ToString());

            m_cpHandler.Logout();
        }

        public void Search(MusicEventArgs s)
        {
           Log.Info("VOICEMUSIC", "s.CP:" + s.CP.ToString());
            m_cpHandler.Search(s);
        }

        /// <summary>
        /// The handler decides whether to report playback; only BUGS states lead to a report.
        /// </summary>
        public void SetPlayState(PlayerStateEventArgs s)
        {
            Log.Info("VOICEMUSIC", "");
            m_cpHandler.NotifyPlayerState(s);
        }

        private void OnRequestMediaIDListUpdate(MediaIDListEventArgs s)
        {
            Log.Info("VOICEMUSIC", "");
            // The null-conditional invoke drops the result when nobody is subscribed.
            RequestMediaItemListEvent?.Invoke(this, s);
        }

        public void GetMoreMediaID()
        {
            Log.Info("VOICEMUSIC", "");
            m_cpHandler.StartToFindMoreMediaIDList();
        }

        private void OnRequestMediaIDListAppend(MediaIDListEventArgs s)
        {
            Log.Info("VOICEMUSIC", "");
            RequestMediaItemListAppendEvent?.Invoke(this, s);
        }

        public void GetItemInformation(MediaIDEventArgs s)
        {
            Log.Info("VOICEMUSIC", "");
            // Only the data string of the media ID item is passed on, as the ID to look up.
            var itemId = s.mediaID.data;
            Log.Info("VOICEMUSIC", "itemId:" + itemId);
            m_cpHandler.GetMusicItemInfo(itemId);
        }

        public void GetNextTrackInfoForStation()
        {
            Log.Info("VOICEMUSIC", "");
            m_cpHandler.GetNextTrackInfoForStation();
        }

        public void GetPreviousTrackInfoForStation()
        {
            Log.Info("VOICEMUSIC", "");
            m_cpHandler.GetPreviousTrackInfoForStation();
        }

        private void OnRequestMediaItemInformation(MediaInformationEventArgs s)
        {
            Log.Info("VOICEMUSIC", "");
            RequestMediaItemInformationEvent?.Invoke(this, s);
        }

        private void OnRequestSignin(SigninEventArgs s)
        {
            Log.Info("VOICEMUSIC", "");
            RequestSigninEvent?.Invoke(this, s);
        }

        public void ReportPlaybackStatus(ulong startTime, ulong endTime, long duration, string mediaid)
        {
            Log.Info("VOICEMUSIC", "");
            m_cpHandler.ReportPlaybackStatus(startTime, endTime, duration, mediaid);
        }

        /// <summary>
        /// The sender is passed through unchanged. When the event comes through OnCpEvent, CpEvent
        /// subscribers see the CPHandleViewer as sender, not this manager.
        /// </summary>
        public void SendCpEvent(object sender, CpEventArgs eventArgs)
        {
            Log.Info("VOICEMUSIC", eventArgs?.ToString() ?? "");
            CpEvent?.Invoke(sender, eventArgs);
        }

        private void OnCpEvent(object sender, CpEventArgs eventArgs)
        {
            SendCpEvent(sender, eventArgs);
        }
    }
}
