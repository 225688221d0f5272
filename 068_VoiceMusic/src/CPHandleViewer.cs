/*
 * Adapts a CPCoreHandler for one content provider to the callback style its owner uses. The
 * constructor creates the core handler, registers itself as its viewer, and stores four delegates
 * from the caller. Outgoing requests, such as search, item lookup, station navigation and playback
 * reports, go straight to the core handler. Results come back through Update, which maps each
 * event name to a response code and invokes the matching delegate, or raises CpEvent for
 * "NonLogin". The delegates are invoked without null checks, so the constructor's delegate
 * arguments must not be null.
 */
using System;
using Tizen;

namespace VoiceMusic
{
    class CPHandleViewer : ICPViewer
    {
        /// <summary>
        /// Core handler created in the constructor for m_cpId. Every request method forwards to it,
        /// and Update reads its media ID list and playlist.
        /// </summary>
        private CPCoreHandler m_CPCoreHdl = null;
        private CPId m_cpId;
        private MusicEventArgs m_searchData = null;

        /// <summary>
        /// Raised only for the "NonLogin" event in Update. If nothing is subscribed, that event is
        /// ignored without any callback.
        /// </summary>
        public event EventHandler<CpEventArgs> CpEvent;
       
        public delegate void requestMediaIDListDelegate(MediaIDListEventArgs s);
        public delegate void requestMediaIDListAppendDelegate(MediaIDListEventArgs s);
        public delegate void requestItemInformationDelegate(MediaInformationEventArgs s);
        public delegate void requestSigninDelegate(SigninEventArgs s);

        /// <summary>
        /// Callbacks from the constructor. Update uses the update delegate for first results,
        /// no-result and core-error outcomes, and the append delegate for further results and end
        /// of data. It uses the information delegate for radio item results and the sign-in
        /// delegate when a login is needed.
        /// </summary>
        private requestMediaIDListDelegate requestMediaIDListUpdate;
        private requestMediaIDListAppendDelegate requestMediaIDListAppend;
        private requestItemInformationDelegate requestItemInformationProvide;
        private requestSigninDelegate requestSignin;

        public CPHandleViewer(CPId cpId, requestMediaIDListDelegate mediaIDListDel,
            requestMediaIDListAppendDelegate mediaIDListAppendDel, requestItemInformationDelegate musicItemInfomationDel, requestSigninDelegate appLoginDel)
        {
            Log.Info("VOICEMUSIC", "cpId:" + cpId.ToString());
            m_cpId = cpId;
            m_CPCoreHdl = new CPCoreHandler(m_cpId);
            // Registering this instance lets the core handler report its events back through
            // Update.
            m_CPCoreHdl.AttachViewer(this);

            requestMediaIDListUpdate = mediaIDListDel;
            requestMediaIDListAppend = mediaIDListAppendDel;
            requestItemInformationProvide = musicItemInfomationDel;
            requestSignin = appLoginDel;
            Log.Info("VOICEMUSIC", "CPHandler is created");
        }

        public CPId GetCpId()
        {
          return m_cpId;
        }

        public void setLoginInfo(string ID, string PW)
        {
          m_CPCoreHdl.SetLoginInfo(ID, PW);
        }

        public void Logout()
        {
            m_CPCoreHdl.Logout();
        }

        public void Search(MusicEventArgs s)
        {
            Log.Info("VOICEMUSIC", "");
            m_searchData = s;
            m_CPCoreHdl.StartSearch(s);
        }

        public void GetMusicItemInfo(string mediaID)
        {
            m_CPCoreHdl.GetMusicItemInfo(mediaID);
        }

        public void GetNextTrackInfoForStation()
        {
            m_CPCoreHdl.GetNextTrackInfoForStation();
        }

        public void GetPreviousTrackInfoForStation()
        {
           m_CPCoreHdl.GetPreviousTrackInfoForStation();
        }

        public void ReportPlaybackStatus(ulong startTime, ulong endTime, long duration, string mediaid)
        {
            m_CPCoreHdl.ReportPlaybackStatus(startTime, endTime, duration, mediaid); 
        }

        public void NotifyPlayerState(PlayerStateEventArgs myStateEvent)
        {
            Log.Info("VOICEMUSIC", "");
            // Playback reports are sent only for the BUGS provider; states from any other provider
            // are logged and dropped.
            if (myStateEvent.CpId == CPId.CP_ID_BUGS)
            {
                ReportPlaybackStatus(myStateEvent.StartTime, myStateEvent.EndTime, myStateEvent.Duration, myStateEvent.MediaID);
            }
        }

        public void ReportPlayPermission()
        {
            Log.Info("VOICEMUSIC", "");
            m_CPCoreHdl.ReportPlayPermission();
        }

        public void StartToFindMoreMediaIDList()
        {
            Log.Info("VOICEMUSIC", "");

            m_CPCoreHdl.StartToFindMoreMediaIDList();
        }

        /// <summary>
        /// Turns a core-handler event name into a callback. Cases that find data return after
        /// invoking. If the list or playlist is null or empty, the case breaks out of the switch
        /// and no callback fires, so the owner hears nothing for that event.
        /// </summary>
        public void Update(ICPCoreHandler cpState, string eventName)
        {
            Log.Info("VOICEMUSIC", "eventName ->[" + eventName + "]");

        switch (eventName)
            {
                case "FirstSearchComplete":
                    {
                        var mediaIDList = m_CPCoreHdl.GetMediaIDList();
                        // A null or empty list is not reported as "no result" here; that code
                        // comes only from the separate "NoSearchResult" event.
                        if (mediaIDList != null && mediaIDList.Count > 0)
                        {
                            MediaIDListEventArgs eventArgs = new MediaIDListEventArgs();
                            eventArgs.ResponseResult = CPReponseResult.CP_RESPONSE_OK;
                            eventArgs.MediaIDList = mediaIDList;
                            requestMediaIDListUpdate.Invoke(eventArgs);
                            return;
                        }
                        break;
                    }
                case "MoreMediaIDReady":
                    {
                        var mediaIDList = m_CPCoreHdl.GetMediaIDList();
                        if (mediaIDList != null && mediaIDList.Count > 0)
                        {
                            MediaIDListEventArgs eventArgs = new MediaIDListEventArgs();
                            eventArgs.ResponseResult = CPReponseResult.CP_RESPONSE_OK;
                            eventArgs.MediaIDList = mediaIDList;
                            requestMediaIDListAppend.Invoke(eventArgs);
                            return;
                        }
                        break;
                    }
                case "RadioInfoReady":
                    {
                        // Only the first playlist entry is used. For example, a three-item
                        // playlist yields the MediaID and details of response[0] alone.
                        var response = m_CPCoreHdl.GetPlayList();
                        if (response != null && response.Count > 0)
                        {
                            MediaInformationEventArgs eventArgs = new MediaInformationEventArgs();
                            eventArgs.MediaID = response[0].MediaID;
                            eventArgs.ItemInformation = response[0];
                            // Adult content is checked before the URI, so an adult item with an
                            // empty ContentURI is still reported as CP_RESPONSE_ADULT_CONTENT.
                            // AdultContent must not be null, since Equals is called on it.
                            if (response[0].AdultContent.Equals("Y"))
                            {
                                eventArgs.ResponseResult = CPReponseResult.CP_RESPONSE_ADULT_CONTENT;
                            }else if (string.IsNullOrEmpty(eventArgs.ItemInformation.ContentURI))
                            {
                                eventArgs.ResponseResult = CPReponseResult.CP_RESPONSE_NO_CONTENT_URI;
                            }
                            else
                            {
                                eventArgs.ResponseResult = CPReponseResult.CP_RESPONSE_OK;
                            }
                            requestItemInformationProvide.Invoke(eventArgs);
                            return;
                        }
                        break;
                    }
                case "NoRadioInfo":
                    // No MediaID or item information is set, so the receiver gets only the
                    // no-content-URI code.
                    MediaInformationEventArgs informationEventArgs = new MediaInformationEventArgs();
                    informationEventArgs.ResponseResult = CPReponseResult.CP_RESPONSE_NO_CONTENT_URI;
                    requestItemInformationProvide.Invoke(informationEventArgs);
                    return;
                case "NoSearchResult":
                    {
                        // The default of a List is null, so the receiver gets a null MediaIDList
                        // with the no-result code, not an empty list.
                        var mediaIDList = default(System.Collections.Generic.List<MediaIDItem>);
                        MediaIDListEventArgs eventArgs = new MediaIDListEventArgs();
                        eventArgs.ResponseResult = CPReponseResult.CP_RESPONSE_NO_SEARCH_RESULT;
                        eventArgs.MediaIDList = mediaIDList;
                        requestMediaIDListUpdate.Invoke(eventArgs);
                        return;
                    }
                case "NoMoreData":
                    {
                        // As above, the list is null; this outcome goes through the append
                        // callback, marking the end of further results.
                        var mediaIDList = default(System.Collections.Generic.List<MediaIDItem>);
                        MediaIDListEventArgs eventArgs = new MediaIDListEventArgs();
                        eventArgs.ResponseResult = CPReponseResult.CP_RESPONSE_NO_MORE_PLAYABLE_DATA;
                        eventArgs.MediaIDList = mediaIDList;
                        requestMediaIDListAppend.Invoke(eventArgs);
                        return;
                    }

                case "NeedLogin":
                    SigninEventArgs signinEvent = new SigninEventArgs();
                    // ForcedSignin is false, and CP tells the receiver which provider needs the
                    // login.
                    signinEvent.ForcedSignin = false;
                    signinEvent.CP = m_cpId;
                    requestSignin.Invoke(signinEvent);
                    return;

                case "CPCoreError":
                    {
                        // Core errors reach the owner through the update callback, with a null
                        // list and CP_RESPONSE_CP_ERROR.
                        var mediaIDList = default(System.Collections.Generic.List<MediaIDItem>);
                        MediaIDListEventArgs eventArgs = new MediaIDListEventArgs();
                        eventArgs.ResponseResult = CPReponseResult.CP_RESPONSE_CP_ERROR;
                        eventArgs.MediaIDList = mediaIDList;
                        requestMediaIDListUpdate.Invoke(eventArgs);
                        return;
                    }
                case "NonLogin":
                    if (CpEvent != null)
                    {
                        CpEventArgs arg = new CpEventArgs();
                        // The raw event name is passed on as the event type.
                        arg.EventType = eventName;
                        CpEvent(this, arg);
                        return;
                    }
                    break;
                default:
                    // Unknown event names are only logged as an error by NotifyFailure; no
                    // callback or event is raised.
                    NotifyFailure(cpState, "CPHandler - Nothing to update");
                    break;
            }
        }

        public void NotifyFailure(ICPCoreHandler cpState, string eventName)
        {
            Log.Error("VOICEMUSIC", "event->[" + eventName + "]");
        }

        public void Destroy()
        {
            Log.Info("VOICEMUSIC", "");
            // Only the core handler is torn down; the stored delegates and CpEvent subscribers are
            // left in place.
            m_CPCoreHdl.Destroy();
        }
    }
}
