/*
 * Drives one content provider's music search for a voice request, turning asynchronous ICPCore
 * responses into state events for an attached ICPViewer. StartSearch resets per-search state, arms
 * a one-shot timeout and selects the provider. ResponseCallBack then routes each response by
 * method name through sign-in handling and DoSearch, and then into either a category browse or a
 * matching loop over the returned media IDs. The matching loop (StartToFindMatchedData with the
 * Check...ForMultiSearchOptions methods) moves m_mediaIDIdxForMatchingData forward until an item
 * fits the spoken fields, fetching playable info per item when both artist and album were given.
 * The timer callback and the response path share m_bTimeout: once a timeout, a cancel or a
 * CPCoreError sets it, responses are dropped until a new request clears it. A viewer must be
 * attached before any request, and GetPlayList or GetMediaIDList end the first search so later
 * results are reported as more data.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Tizen;
using Tizen.Applications;

namespace VoiceMusic
{
    /// <summary>
    /// Keeps the state of a single search; StartSearch resets every per-search field, so starting a
    /// new request abandons the previous one's indexes, lists and flags.
    /// </summary>
    class CPCoreHandler : ICPCoreHandler
    {
        /// <summary>
        /// Receives every state event and failure; it is set by AttachViewer and dereferenced
        /// without a null check in NotifyCPState and NotifyFailure, so a viewer must be attached
        /// before the first request.
        /// </summary>
        private ICPViewer m_cpViewer;
        private ICPCore m_CPCore;
        private CPId m_CPId;
        /// <summary>
        /// Sign-in state from the latest response, set through SetSignInStatus and passed to the
        /// parser when RadioInfo items are built.
        /// </summary>
        private bool m_signInStatus;
        /// <summary>
        /// Sign-in state remembered across responses so HandleSignInState can log a change from
        /// signed in to signed out; StartSearch clears it.
        /// </summary>
        private bool m_lastSignInStatus;

        private string m_ID;
        private string m_PW;

        /// <summary>
        /// The request being served; DoSearch reads its fields, and RemoveWhitespaceForSearchData
        /// strips spaces from Title, Artist and Album in place once the search has been sent.
        /// </summary>
        private MusicEventArgs m_musicEventArgs;
        /// <summary>
        /// Most recent media ID list from a GlobalSearch or Browse response; the matching loop
        /// indexes into it, and GetMediaIDList returns either it or one item of it.
        /// </summary>
        private List<MediaIDItem> m_mediaIDs;
        /// <summary>
        /// Set to 0 by CheckNewMediaIDs, which inspects only the first item's content type to
        /// decide how the whole list is handled.
        /// </summary>
        private int m_mediaIDIndex;

        /// <summary>
        /// Category list kept for browsing when a search returns non-song items; each Browse
        /// response replaces m_mediaIDs but leaves this reference, so the category cursor can keep
        /// walking it.
        /// </summary>
        private List<MediaIDItem> m_mediaIDsForCategory;
        /// <summary>
        /// -1 means no category list yet; otherwise these are the count of m_mediaIDsForCategory
        /// and a cursor into it, advanced one Browse at a time.
        /// </summary>
        private int m_mediaIDCategoryCount;
        private int m_mediaIDCategoryCurrentIdx;

        /// <summary>
        /// True until GetPlayList or GetMediaIDList hands results out; it selects
        /// FirstSearchComplete over MoreMediaIDReady and NoSearchResult over NoMoreData.
        /// </summary>
        private bool m_bIsNewSearch = true;
        /// <summary>
        /// Flag set built by CheckSearchOptions from the request fields; HasFlag with several flags
        /// ORed together tests that all of them are set, which is how the code checks field
        /// combinations.
        /// </summary>
        private eCPSearchOptions m_searchOptions;
        /// <summary>
        /// Set by SetCancel; it stops the matching loop and StartToFindMoreMediaIDList from sending
        /// further requests.
        /// </summary>
        private bool m_bCancelSearch = false;

        /// <summary>
        /// Bounds and cursor of the matching loop over m_mediaIDs; -1 means no matching is running,
        /// which GetMediaIDList uses to choose between one matched item and the whole list.
        /// </summary>
        private int m_mediaIDCountForMatchingData;
        private int m_mediaIDIdxForMatchingData;
        /// <summary>
        /// Set once an item fits the spoken fields; while false, RadioInfo responses for an
        /// artist-and-album search are fed back into the matching loop instead of being reported.
        /// </summary>
        private bool m_bFoundMatchedData = false;

        private List<MusicItem> m_playList;

        /// <summary>
        /// One-shot System.Threading.Timer; its callback runs on a thread-pool thread, so it
        /// reposts itself to myMainContext.
        /// </summary>
        private Timer RadioInfoResponseTimer;
        /// <summary>
        /// While true, ResponseCallBack drops every response; it is set on timeout, cancel and
        /// CPCoreError, and cleared by StartSearch, ResetTimer, GetMusicItemInfo and the station
        /// track requests.
        /// </summary>
        private bool m_bTimeout = false;
        /// <summary>
        /// Synchronization context of the thread that built the handler, used to bring the timeout
        /// back onto that thread.
        /// </summary>
        private SynchronizationContext myMainContext;
        /// <summary>
        /// Timeout in milliseconds: 10000 is ten seconds, and the debug switch in the constructor
        /// raises it to 120000, which is two minutes.
        /// </summary>
        private uint CPMANAGER_SEARCH_TIMEOUT = 10000;
        /// <summary>
        /// Whether the timer is armed; a timeout that runs after ResetTimer has disarmed it still
        /// marks m_bTimeout but reports no CPCoreError.
        /// </summary>
        private bool m_bRadioInfoTimer = false;

        /// <summary>
        /// Subscribes to ICPCore responses and creates the timer disarmed; nothing is sent to the
        /// core until StartSearch.
        /// </summary>
        public CPCoreHandler(CPId CpId)
        {
            Log.Info("VOICEMUSIC", "CPCoreHandler is created");
            m_CPId = CpId;

            m_signInStatus = false;
            m_lastSignInStatus = false;

            m_ID = null;
            m_PW = null;

            m_CPCore = new CPCoreInterface();
            m_CPCore.notifyCPCoreResponse += ResponseCallBack;

            m_mediaIDs = null;
            m_mediaIDsForCategory = null;
            m_playList = null;

            // A cursor of -1 means nothing has been searched or browsed yet.
            m_mediaIDIndex = -1;
            m_mediaIDCategoryCount = -1;
            m_mediaIDCategoryCurrentIdx = -1;

            m_mediaIDCountForMatchingData = -1;
            m_mediaIDIdxForMatchingData = -1;

            m_musicEventArgs = null;

            m_bIsNewSearch = true;
            m_bCancelSearch = false;
            m_bFoundMatchedData = false;

            m_bTimeout = false;

            m_searchOptions = eCPSearchOptions.SEARCH_NONE;

            if (Dbg.CpManagerSearchTimeoutDebug == true)
            {
                CPMANAGER_SEARCH_TIMEOUT = 120000;
                Log.Info("VOICEMUSIC", "SEARCH_TIMEOUT:" + CPMANAGER_SEARCH_TIMEOUT);
            }

            m_bRadioInfoTimer = false;
            // Timeout.Infinite as the due time creates the timer without starting it; StartSearch
            // and the station track requests arm it with Change.
            RadioInfoResponseTimer = new Timer(RadioInfoResponseTimeoutCallback, this, Timeout.Infinite, Timeout.Infinite);
            // Must run on the thread that later handles responses, since the timeout callback
            // compares against this context and posts to it.
            myMainContext = SynchronizationContext.Current;

            Log.Info("VOICEMUSIC", "CPCoreHandler for CpId :" + m_CPId + " is completed!");
        }

        /// <summary>
        /// Unsubscribes first so no response reaches this handler while the timer and the core are
        /// torn down; the handler is not usable afterwards, as the timer field is null.
        /// </summary>
        public void Destroy()
        {
            Log.Info("VOICEMUSIC", "");
            m_CPCore.notifyCPCoreResponse -= ResponseCallBack;

            ResetTimer();
            RadioInfoResponseTimer.Dispose();
            RadioInfoResponseTimer = null;

            m_CPCore.Destroy();
        }

        /// <summary>
        /// ResetTimer clears m_bTimeout, so the flag is set again afterwards: responses still on
        /// their way are dropped, and m_bCancelSearch stops the matching and fetch-more paths.
        /// StartSearch clears both.
        /// </summary>
        public void SetCancel()
        {
            m_bCancelSearch = true;
            ResetTimer();
            m_bTimeout = true;
        }

        public void SetLoginInfo(string ID, string PW)
        {
            m_ID = ID;
            m_PW = PW;
        }

        /// <summary>
        /// The result is only logged; no state in this handler changes.
        /// </summary>
        public void Logout()
        {
            Log.Debug("VOICEMUSIC", "");
            bool bResult = m_CPCore.Logout();
            Log.Debug("VOICEMUSIC", "bResult:" + bResult);
        }

        public bool IsNewSearch()
        {
            Log.Info("VOICEMUSIC", "new search->[" + m_bIsNewSearch + "]");
            return m_bIsNewSearch;
        }

        /// <summary>
        /// Convert.ToBoolean treats any non-zero int as true: 0 gives false, while 1 or -1 give
        /// true. The value is stored and also returned, so callers can pass it straight to
        /// HandleSignInState.
        /// </summary>
        public bool SetSignInStatus(int nSignIn)
        {
            m_signInStatus = Convert.ToBoolean(nSignIn);
            Log.Info("VOICEMUSIC", "m_signInStatus ->[" + m_signInStatus + "]");

            return m_signInStatus;
        }

        /// <summary>
        /// Entry point for every ICPCore response. Each response gets a fresh parser and is routed
        /// by its method name; names not in the switch are ignored, and a response without a method
        /// name is only logged.
        /// </summary>
        public void ResponseCallBack(object sender, CPEventArgs s)
        {
            Log.Info("VOICEMUSIC", "");

            if (m_bTimeout)
            {
                Log.Error("VOICEMUSIC", "Ignored callback data due to TIME OUT!!!");
                return;
            }

            CPResponseParser obj = new CPResponseParser();
            obj.SetData(s.Data);

            string sMethodName = "";

            if (obj.GetMethodName(ref sMethodName))
            {
                switch (sMethodName)
                {
                    // When the user is not signed in, both of these responses try to hand an
                    // access token to the core; the search starts only when HandleSignInState
                    // returns true.
                    case "SelectCpService":
                    case "SignInStatus":
                        {
                            bool nSignInStatus = SetSignInStatus(obj.CheckSignInState());
                            if (HandleSignInState(nSignInStatus, true) == false)
                                return;

                            // Order matters: DoSearch sends the query with the spoken text as
                            // given, and only then are spaces removed, so later title comparisons
                            // run against the spaceless titles of returned items.
                            DoSearch();
                            RemoveWhitespaceForSearchData();
                        }
                        break;
                    // Passes false for token handling, so a failed sign-in here leads to NeedLogin
                    // for providers without a free service instead of another token attempt.
                    case "SetSettings":
                        {
                            bool nSignInStatus = SetSignInStatus(obj.CheckSetSettingsResult());
                            if (HandleSignInState(nSignInStatus, false) == false)
                                return;

                            DoSearch();
                            RemoveWhitespaceForSearchData();
                        }
                        break;
                    // Only refreshes the sign-in state; the return value is ignored and no search
                    // is started.
                    case "CpInfo":
                        {
                            bool nSignInStatus = SetSignInStatus(obj.CheckSignInState());
                            HandleSignInState(nSignInStatus, false);
                        }
                        break;
                    // Both searches and category browses return media IDs; the new list replaces
                    // m_mediaIDs, which the matching loop and GetMediaIDList then read.
                    case "GlobalSearch":
                    case "Browse":
                        {
                            List<MediaIDItem> mediaID = obj.GetMediaID();
                            if (null != mediaID)
                            {
                                m_mediaIDs = mediaID;
                                CheckNewMediaIDs();
                            }
                            else
                            {
                                // A response without media IDs ends the flow, and NotifyCPState
                                // stops the timer.
                                NotifyCPState(this, "NoSearchResult");
                            }
                        }
                        break;

                    case "RadioInfo":
                        {
                            // The parser receives the sign-in state when it builds the items; only
                            // the first item is inspected below.
                            List<MusicItem> playList = obj.GetMusicItem(m_signInStatus);
                            if (playList != null && string.IsNullOrEmpty(playList[0].ErrCode) == true)
                            {
                                // During an artist-and-album match, each playable-info answer is
                                // an item under test rather than a result. It goes back to the
                                // matching loop until one fits, and after that later RadioInfo
                                // responses take the normal path.
                                if (true == HasMultipleSearchOptions() && false == m_bFoundMatchedData && false != m_searchOptions.HasFlag(eCPSearchOptions.SEARCH_ARTIST | eCPSearchOptions.SEARCH_ALBUM))
                                {
                                    CheckRadioInfoForMultiSearchOptions(playList[0]);
                                    break;
                                }

                                m_playList = playList;

                                // checkAdultContent may itself rewrite AdultContent, but its
                                // return value overwrites that field here, so the item ends this
                                // branch with Y or N.
                                if (checkAdultContent(playList[0]))
                                {
                                    playList[0].AdultContent = "Y";
                                }
                                else
                                {
                                    playList[0].AdultContent = "N";
                                }

                                NotifyCPState(this, "RadioInfoReady");
                            }
                            else if (playList != null && string.IsNullOrEmpty(playList[0].ErrCode) == false)
                            {
                                // An error code still delivers the list: the failure is reported
                                // first, then the list is stored and RadioInfoReady is sent, with
                                // the error code kept on the first item.
                                NotifyFailure("CPCoreHandler - get MusicItem RadioInfo return error");

                                if (checkAdultContent(playList[0]))
                                {
                                    playList[0].AdultContent = "Y";
                                }
                                else
                                {
                                    playList[0].AdultContent = "N";
                                }

                                m_playList = playList;

                                NotifyCPState(this, "RadioInfoReady");
                            }
                            else
                            {
                                // Getting no item at all ends the flow with NoRadioInfo, which
                                // also stops the timer in NotifyCPState.
                                NotifyFailure("CPCoreHandler - Unable to get MusicItem for RadioInfo");
                                NotifyCPState(this, "NoRadioInfo");
                            }
                        }
                        break;
                }
            }
            else
            {
                Log.Error("VOICEMUSIC", "InitState - no data in the response");
            }
        }

        /// <summary>
        /// Returns true when the caller should go on to DoSearch and false when it should stop.
        /// When signed in, a token read of "error" wipes the provider data and logs out, yet still
        /// returns true. When not signed in with token handling, a readable token goes to the core
        /// and false is returned, so this response starts no search; an unreadable token sends
        /// NonLogin and falls through to true. Without token handling, it returns false with
        /// NeedLogin unless HasFreeMusicService holds.
        /// </summary>
        bool HandleSignInState(bool bSignInState, bool bNeedAccessTokenHandle)
        {
            Log.Info("VOICEMUSIC", "bSignInState:" + bSignInState + "  bNeedAccessTokenHandle:" + bNeedAccessTokenHandle);

            if (bSignInState == true)
            {
                Log.Info("VOICEMUSIC", "CPCoreHandler - SIGNED IN");
                Log.Info("VOICEMUSIC", "Check login state...m_CPId :" + m_CPId);

                WidgetDataReader s = new WidgetDataReader();
                string accessToken = s.ReadWidgetData(m_CPId);
                // Any value other than the literal "error" counts as a token here.
                if (!accessToken.Equals("error"))
                {
                    m_lastSignInStatus = bSignInState;
                }
                else
                {
                    Log.Warn("VOICEMUSIC", "Reading WidgetData failed logout !!");
                    Log.Info("VOICEMUSIC", "Erasing data of cpcore by setting empty data....m_CPId :" + m_CPId);
                    // Empty data is set before the logout, and the remembered state becomes signed
                    // out, so the search still goes ahead as signed out.
                    m_CPCore.SetCPData(m_CPId, "");
                    m_CPCore.Logout();
                    m_lastSignInStatus = false;
                }
            }
            else
            {
                Log.Info("VOICEMUSIC", "CPCoreHandler - NO SIGN IN");
                if (bNeedAccessTokenHandle == true)
                {
                    Log.Info("VOICEMUSIC", "start to set access token data...m_CPId :" + m_CPId);

                    WidgetDataReader s = new WidgetDataReader();
                    string accessToken = s.ReadWidgetData(m_CPId);
                    if (!accessToken.Equals("error"))
                    {
                        m_CPCore.SetCPData(m_CPId, accessToken);
                        return false;
                    }
                    else
                    {
                        Log.Warn("VOICEMUSIC", "Reading WidgetData failed!");
                        Log.Info("VOICEMUSIC", "Erasing data of cpcore by setting empty data, m_CPId:" + m_CPId);
                        m_CPCore.SetCPData(m_CPId, "");
                        m_CPCore.Logout();

                        NotifyCPState(this, "NonLogin");
                    }
                }
                else
                {
                    // Only CP_ID_BUGS counts as having a free service, so any other provider stops
                    // here with NeedLogin when signed out.
                    if (HasFreeMusicService() == false)
                    {
                        Log.Info("VOICEMUSIC", "CPCoreHandler - Need to login via 3rd party app!!");

                        NotifyCPState(this, "NeedLogin");
                        m_lastSignInStatus = bSignInState;

                        return false;
                    }
                    else
                    {
                        if (m_lastSignInStatus == true)
                        {
                            Log.Warn("VOICEMUSIC", "SignInStatus changed from LOGGEDIN -> LOGGEDOUT!!");
                            m_lastSignInStatus = bSignInState;
                        }
                    }
                }
            }

            return true;
        }
        /// <summary>
        /// Begins a new request. It clears every per-search flag, cursor and list, and resets the
        /// search options to NONE so CheckSearchOptions builds them from this request alone. It
        /// then arms the one-shot timer and asks the core to select the provider; a false return
        /// from SelectCPService ends the flow at once with CPCoreError.
        /// </summary>
        public virtual void StartSearch(MusicEventArgs s)
        {
            Log.Info("VOICEMUSIC", "StartSearch with m_CPId :" + m_CPId);
            m_bIsNewSearch = true;
            m_bFoundMatchedData = false;

            m_searchOptions = eCPSearchOptions.SEARCH_NONE;

            m_musicEventArgs = s;
            m_mediaIDCategoryCount = -1;
            m_mediaIDCategoryCurrentIdx = -1;

            m_mediaIDCountForMatchingData = -1;
            m_mediaIDIdxForMatchingData = -1;

            // Lists are cleared in place; a list handed out earlier by GetMediaIDList or
            // GetPlayList that is still the current object is emptied for its holder as well.
            if (m_mediaIDs != null)
            {
                m_mediaIDs.Clear();
            }

            if (m_mediaIDsForCategory != null)
            {
                m_mediaIDsForCategory.Clear();
            }

            if (m_playList != null)
            {
                m_playList.Clear();
            }

            m_bCancelSearch = false;

            m_bTimeout = false;
            m_signInStatus = false;
            m_lastSignInStatus = false;

            // With Timeout.Infinite as the period, the timer fires once, CPMANAGER_SEARCH_TIMEOUT
            // milliseconds from now.
            RadioInfoResponseTimer.Change(CPMANAGER_SEARCH_TIMEOUT, Timeout.Infinite);
            m_bRadioInfoTimer = true;
            Log.Info("VOICEMUSIC", "CPCoreHandler - started internal timer...");

            Log.Info("VOICEMUSIC", "SelectCPService with m_CPId :" + m_CPId);
            if (false == m_CPCore.SelectCPService(m_CPId))
            {
                Log.Error("VOICEMUSIC", "CPCore is not ready!!!!!");
                NotifyCPState(this, "CPCoreError");
            }
        }

        /// <summary>
        /// Runs first on a thread-pool thread: it sets m_bTimeout at once so responses arriving
        /// meanwhile are dropped, then posts itself to myMainContext and returns. The reposted call
        /// sends CPCoreError only if the timer is still marked as armed, so a timeout racing with a
        /// ResetTimer on the main thread reports nothing. Exceptions are only logged, because one
        /// escaping a timer callback would end the process.
        /// </summary>
        void RadioInfoResponseTimeoutCallback(object state)
        {
            try
            {
                Log.Info("VOICEMUSIC", "");

                m_bTimeout = true;

                if (myMainContext != SynchronizationContext.Current)
                {
                    Log.Error("VOICEMUSIC", "send to main context");
                    myMainContext.Post((obj) =>
                    {
                        RadioInfoResponseTimeoutCallback(state);

                    }, null);
                    return;
                }
                else
                {
                    Log.Error("VOICEMUSIC", "CPCore TIMEOUT!  m_bRadioInfoTimer:" + m_bRadioInfoTimer);
                    if (m_bRadioInfoTimer == true)
                    {
                        NotifyCPState(this, "CPCoreError");
                    }
                    return;
                }
            }
            catch (Exception e)
            {
                Log.Error("VOICEMUSIC", "exception:" + e);
            }
        }

        /// <summary>
        /// Clears the timeout flag too, so a new request after a finished flow is not ignored;
        /// after a cancel or a CPCoreError the flag stays set until the next request clears it.
        /// </summary>
        void ResetTimer()
        {
            Log.Info("VOICEMUSIC", "Timer is reset!");
            m_bTimeout = false;
            RadioInfoResponseTimer.Change(Timeout.Infinite, Timeout.Infinite);
            m_bRadioInfoTimer = false;
        }

        /// <summary>
        /// Sends one search request, chosen by priority from the option flags. Any combination that
        /// includes artist searches by artist, except song with album and no artist, which searches
        /// by album; song alone searches by title and album alone by album. Example: Title and
        /// Album filled give SONG|ALBUM, which matches the third test, so the album text is
        /// searched. Station and ESALBUM searches use Genre before Mood, and with no flag at all
        /// NoSearchResult ends the flow.
        /// </summary>
        public virtual void DoSearch()
        {
            CheckSearchOptions();

            if (m_searchOptions.HasFlag(eCPSearchOptions.SEARCH_SONG | eCPSearchOptions.SEARCH_ARTIST | eCPSearchOptions.SEARCH_ALBUM))
            {
                Log.Info("VOICEMUSIC", "SEARCHING BY ARTIST");
                m_CPCore.Search(CPContentType.CONTENT_TYPE_ARTIST, m_musicEventArgs.Artist);
            }
            else if (m_searchOptions.HasFlag(eCPSearchOptions.SEARCH_SONG | eCPSearchOptions.SEARCH_ARTIST))
            {
                Log.Info("VOICEMUSIC", "SEARCHING BY ARTIST");
                m_CPCore.Search(CPContentType.CONTENT_TYPE_ARTIST, m_musicEventArgs.Artist);
            }
            else if (m_searchOptions.HasFlag(eCPSearchOptions.SEARCH_SONG | eCPSearchOptions.SEARCH_ALBUM))
            {
                Log.Info("VOICEMUSIC", "SEARCHING BY ALBUM");
                m_CPCore.Search(CPContentType.CONTENT_TYPE_ALBUM, m_musicEventArgs.Album);
            }
            else if (m_searchOptions.HasFlag(eCPSearchOptions.SEARCH_ARTIST | eCPSearchOptions.SEARCH_ALBUM))
            {
                Log.Info("VOICEMUSIC", "SEARCHING BY ARTIST");
                m_CPCore.Search(CPContentType.CONTENT_TYPE_ARTIST, m_musicEventArgs.Artist);
            }
            else if (m_searchOptions.HasFlag(eCPSearchOptions.SEARCH_SONG))
            {
                Log.Info("VOICEMUSIC", "SEARCHING BY TITLE");
                m_CPCore.Search(CPContentType.CONTENT_TYPE_SONG, m_musicEventArgs.Title);
            }
            else if (m_searchOptions.HasFlag(eCPSearchOptions.SEARCH_ALBUM))
            {
                Log.Info("VOICEMUSIC", "SEARCHING BY ALBUM");
                m_CPCore.Search(CPContentType.CONTENT_TYPE_ALBUM, m_musicEventArgs.Album);
            }
            else if (m_searchOptions.HasFlag(eCPSearchOptions.SEARCH_ARTIST))
            {
                Log.Info("VOICEMUSIC", "SEARCHING BY ARTIST");
                m_CPCore.Search(CPContentType.CONTENT_TYPE_ARTIST, m_musicEventArgs.Artist);
            }
            else if (m_searchOptions.HasFlag(eCPSearchOptions.SEARCH_STATION))
            {
                Log.Info("VOICEMUSIC", "SEARCHING BY STATION");
                if (false == string.IsNullOrEmpty(m_musicEventArgs.Genre))
                {
                    m_CPCore.Search(CPContentType.CONTENT_TYPE_STATION, m_musicEventArgs.Genre);
                }
                else if (false == string.IsNullOrEmpty(m_musicEventArgs.Mood))
                {
                    m_CPCore.Search(CPContentType.CONTENT_TYPE_STATION, m_musicEventArgs.Mood);
                }
            }
            else if (m_searchOptions.HasFlag(eCPSearchOptions.SEARCH_ESALBUM))
            {
                Log.Info("VOICEMUSIC", "SEARCHING BY ESALBUM");
                if (false == string.IsNullOrEmpty(m_musicEventArgs.Genre))
                {
                    m_CPCore.Search(CPContentType.CONTENT_TYPE_ESALBUM, m_musicEventArgs.Genre);
                }
                else if (false == string.IsNullOrEmpty(m_musicEventArgs.Mood))
                {
                    m_CPCore.Search(CPContentType.CONTENT_TYPE_ESALBUM, m_musicEventArgs.Mood);
                }
            }
            else
            {
                Log.Error("VOICEMUSIC", "NO SEARCH OPTIONS!!!!");
                Log.Error("VOICEMUSIC", "m_musicEventArgs : [" + m_musicEventArgs + "]");
                NotifyCPState(this, "NoSearchResult");
            }
        }

        /// <summary>
        /// Adds a flag for each non-empty field. Flags are only ORed in, never removed, so the set
        /// is right only because StartSearch resets it; calling this again for the same request, as
        /// a second sign-in response does, adds no new bits. Genre and Mood map to the same ESALBUM
        /// flag, and only for CP_ID_BUGS.
        /// </summary>
        public virtual void CheckSearchOptions()
        {
            Log.Info("VOICEMUSIC", "");

            if (false == String.IsNullOrEmpty(m_musicEventArgs.Title))
            {
                m_searchOptions |= eCPSearchOptions.SEARCH_SONG;
            }

            if (false == String.IsNullOrEmpty(m_musicEventArgs.Artist))
            {
                m_searchOptions |= eCPSearchOptions.SEARCH_ARTIST;
            }

            if (false == String.IsNullOrEmpty(m_musicEventArgs.Album))
            {
                m_searchOptions |= eCPSearchOptions.SEARCH_ALBUM;
            }

            if (false == string.IsNullOrEmpty(m_musicEventArgs.Genre) && m_CPId == CPId.CP_ID_BUGS)
            {
                m_searchOptions |= eCPSearchOptions.SEARCH_ESALBUM;
            }

            if (false == string.IsNullOrEmpty(m_musicEventArgs.Mood) && m_CPId == CPId.CP_ID_BUGS)
            {
                m_searchOptions |= eCPSearchOptions.SEARCH_ESALBUM;
            }
        }

        /// <summary>
        /// One step of the matching loop, driven by m_mediaIDIdxForMatchingData. With both album
        /// and artist flags, it requests playable info for the current item, and the RadioInfo
        /// answer continues the loop; past the last item it moves to the next category and browses
        /// it, and that Browse response restarts matching. Otherwise titles are compared locally,
        /// and running off the end reports NoSearchResult or NoMoreData. Does nothing once
        /// cancelled.
        /// </summary>
        void StartToFindMatchedData()
        {
            Log.Info("VOICEMUSIC", "");

            if (m_bCancelSearch == false)
            {
                m_bFoundMatchedData = false;

                if (true == m_searchOptions.HasFlag(eCPSearchOptions.SEARCH_ALBUM | eCPSearchOptions.SEARCH_ARTIST))
                {
                    if (m_mediaIDIdxForMatchingData < m_mediaIDCountForMatchingData)
                    {
                        Log.Info("VOICEMUSIC", "searching....idx ->[" + m_mediaIDIdxForMatchingData + "]");
                        // The verdict for this item arrives later as a RadioInfo response, which
                        // is judged by CheckRadioInfoForMultiSearchOptions.
                        GetMusicItemInfo(m_mediaIDs[m_mediaIDIdxForMatchingData].data);
                    }
                    else
                    {
                        // Sets the item cursor before 0 so the coming Browse response starts its
                        // list at 0.
                        m_mediaIDIdxForMatchingData = -1;
                        if (-1 == m_mediaIDCategoryCurrentIdx)
                        {
                            m_mediaIDCategoryCurrentIdx = 0;
                        }
                        else
                        {
                            m_mediaIDCategoryCurrentIdx++;
                        }

                        Log.Info("VOICEMUSIC", "browsing....idx ->[" + m_mediaIDCategoryCurrentIdx + "]");
                        BrowseMediaIDInternal(m_mediaIDCategoryCurrentIdx);
                    }
                }
                else
                {
                    if (m_mediaIDIdxForMatchingData < m_mediaIDCountForMatchingData)
                    {
                        CheckMediaIDInfoForMultiSearchOptions(m_mediaIDs[m_mediaIDIdxForMatchingData]);
                    }
                    else
                    {
                        if (IsNewSearch() == true)
                        {
                            NotifyCPState(this, "NoSearchResult");
                        }
                        else
                        {
                            NotifyCPState(this, "NoMoreData");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// True when the two spoken fields of the first matching combination differ, so a match
        /// must be checked against more than one field; equal fields count as a single option.
        /// Example: Title "Rain" with Artist "Rain" gives false, while Title "Rain" with Artist
        /// "Storm" gives true. Equals compares case-sensitively.
        /// </summary>
        bool HasMultipleSearchOptions()
        {
            bool bRet = false;

            if (m_searchOptions.HasFlag(eCPSearchOptions.SEARCH_SONG | eCPSearchOptions.SEARCH_ARTIST))
            {
                if ((m_musicEventArgs != null) && (!m_musicEventArgs.Title.Equals(m_musicEventArgs.Artist)))
                {
                    Log.Info("VOICEMUSIC", "HasMultipleSearchOptions - Title & Artist");
                    bRet = true;
                }
            }
            else if (m_searchOptions.HasFlag(eCPSearchOptions.SEARCH_SONG | eCPSearchOptions.SEARCH_ALBUM))
            {
                if ((m_musicEventArgs != null) && (!m_musicEventArgs.Title.Equals(m_musicEventArgs.Album)))
                {
                    Log.Info("VOICEMUSIC", "HasMultipleSearchOptions - Title & Album");
                    bRet = true;
                }
            }
            else if (m_searchOptions.HasFlag(eCPSearchOptions.SEARCH_ALBUM | eCPSearchOptions.SEARCH_ARTIST))
            {
                if ((m_musicEventArgs != null) && (!m_musicEventArgs.Album.Equals(m_musicEventArgs.Artist)))
                {
                    Log.Info("VOICEMUSIC", "HasMultipleSearchOptions - Album & Artist");
                    bRet = true;
                }
            }
            else if (m_searchOptions.HasFlag(eCPSearchOptions.SEARCH_ALBUM | eCPSearchOptions.SEARCH_SONG | eCPSearchOptions.SEARCH_ARTIST))
            {
                if ((m_musicEventArgs != null) && (!m_musicEventArgs.Title.Equals(m_musicEventArgs.Artist))
                                               && (!m_musicEventArgs.Title.Equals(m_musicEventArgs.Album))
                                               && (!m_musicEventArgs.Album.Equals(m_musicEventArgs.Artist)))
                {
                    Log.Info("VOICEMUSIC", "HasMultipleSearchOptions - Title & Album & Artist");
                    bRet = true;
                }
            }

            Log.Info("VOICEMUSIC", "HasMultipleSearchOptions - [" + bRet + "]");
            return bRet;
        }

        /// <summary>
        /// Uses the first item's content type to decide how a fresh list is handled. Song or
        /// station lists are results: they are reported directly, or, when options differ, scanned
        /// by the matching loop from index 0 on a new search or from the next index otherwise. A
        /// list of any other type is treated as categories, kept in m_mediaIDsForCategory and
        /// browsed from index 0.
        /// </summary>
        void CheckNewMediaIDs()
        {
            Log.Info("VOICEMUSIC", "");

            m_mediaIDIndex = 0;
            if (m_mediaIDs[m_mediaIDIndex].contentType.Equals(CPContentType.CONTENT_TYPE_SONG) || m_mediaIDs[m_mediaIDIndex].contentType.Equals(CPContentType.CONTENT_TYPE_STATION))
            {
                Log.Info("VOICEMUSIC", "Content type -> [SONG]/[STATION]");

                // find user want data
                if (true == IsNewSearch())
                {
                    if (true == HasMultipleSearchOptions())
                    {
                        // The bound is taken from the list just received, so the loop limits
                        // follow each new list.
                        m_mediaIDCountForMatchingData = m_mediaIDs.Count;
                        m_mediaIDIdxForMatchingData = 0;
                        StartToFindMatchedData();
                    }
                    else
                    {
                        NotifyCPState(this, "FirstSearchComplete");
                    }
                }
                else
                {
                    if (true == HasMultipleSearchOptions())
                    {
                        m_mediaIDCountForMatchingData = m_mediaIDs.Count;
                        m_mediaIDIdxForMatchingData++;
                        StartToFindMatchedData();
                    }
                    else
                    {
                        NotifyCPState(this, "MoreMediaIDReady");
                    }
                }
            }
            else
            {
                Log.Info("VOICEMUSIC", "Content type -> Not SONG/STATION");
                if (m_mediaIDs[m_mediaIDIndex].contentType.Equals(CPContentType.CONTENT_TYPE_STATION))
                {
                    // shuffling the mediaID as a random way
                    if (m_mediaIDs.Count > 1)
                    {
                        var n = m_mediaIDs.Count;
                        var random = new Random();
                        while (n > 1)
                        {
                            var k = random.Next(0, n) % n;
                            n--;
                            var value = m_mediaIDs[k];
                            m_mediaIDs[k] = m_mediaIDs[n];
                            m_mediaIDs[n] = value;
                        }
                    }
                }

                // Both fields refer to the same list object; a later Browse response replaces
                // m_mediaIDs but leaves this reference, so the categories stay reachable.
                m_mediaIDsForCategory = m_mediaIDs;
                m_mediaIDCategoryCount = m_mediaIDs.Count;
                m_mediaIDCategoryCurrentIdx = 0;

                BrowseMediaIDInternal(m_mediaIDCategoryCurrentIdx);
            }
        }

        /// <summary>
        /// Removes only the plain space character, not other whitespace: "Let It Be" becomes
        /// "LetItBe". Null or empty fields are left as they are.
        /// </summary>
        void RemoveWhitespaceForSearchData()
        {
            Log.Info("VOICEMUSIC", "");

            if (!string.IsNullOrEmpty(m_musicEventArgs.Title))
            {
                m_musicEventArgs.Title = m_musicEventArgs.Title.Replace(" ", "");
            }

            if (!string.IsNullOrEmpty(m_musicEventArgs.Artist))
            {
                m_musicEventArgs.Artist = m_musicEventArgs.Artist.Replace(" ", "");
            }

            if (!string.IsNullOrEmpty(m_musicEventArgs.Album))
            {
                m_musicEventArgs.Album = m_musicEventArgs.Album.Replace(" ", "");
            }
        }

        /// <summary>
        /// Local match on a media ID title: the item's title loses its spaces in place and must
        /// contain the spaceless spoken title, ignoring case. Example: the spoken "Let It Be" is
        /// now "LetItBe", and an item "Let It Be (Remastered)" becomes "LetItBe(Remastered)", which
        /// contains it. A miss advances the cursor and calls StartToFindMatchedData again, so the
        /// scan recurses once per item within one call.
        /// </summary>
        void CheckMediaIDInfoForMultiSearchOptions(MediaIDItem itemForCheck)
        {
            Log.Info("VOICEMUSIC", "");

            if (!string.IsNullOrEmpty(itemForCheck.title))
            {
                itemForCheck.title = itemForCheck.title.Replace(" ", "");
            }

            if ((itemForCheck.title.IndexOf(m_musicEventArgs.Title, StringComparison.OrdinalIgnoreCase)) >= 0)
            {
                Log.Info("VOICEMUSIC", "found matched data!!");
                Log.Info("VOICEMUSIC", "itemForCheck.title->[" + itemForCheck.title + "]");
                Log.Info("VOICEMUSIC", "m_musicEventArgs.Title->[" + m_musicEventArgs.Title + "]");

                m_bFoundMatchedData = true;
            }

            if (m_bFoundMatchedData == false)
            {
                Log.Info("VOICEMUSIC", "need to find matched data again...");

                m_mediaIDIdxForMatchingData++;
                StartToFindMatchedData();
            }
            else
            {
                // The matched item stays at m_mediaIDIdxForMatchingData, and GetMediaIDList
                // returns it as a one-item list.
                if (IsNewSearch() == false)
                {
                    NotifyCPState(this, "MoreMediaIDReady");
                }
                else
                {
                    NotifyCPState(this, "FirstSearchComplete");
                }
            }
        }

        /// <summary>
        /// Judges one playable-info answer. Spaces are removed from the item's title, artist and
        /// album, then one field must contain the spoken one, ignoring case: the title when a title
        /// was also given, otherwise the album. A miss moves to the next media ID and requests its
        /// info, and a hit reports the result. m_bFoundMatchedData stays true afterwards, which
        /// lets following RadioInfo responses through as playlists.
        /// </summary>
        void CheckRadioInfoForMultiSearchOptions(MusicItem itemForCheck)
        {
            Log.Info("VOICEMUSIC", "");

            if (!string.IsNullOrEmpty(itemForCheck.Title))
            {
                itemForCheck.Title = itemForCheck.Title.Replace(" ", "");
            }

            if (!string.IsNullOrEmpty(itemForCheck.Artist))
            {
                itemForCheck.Artist = itemForCheck.Artist.Replace(" ", "");
            }

            if (!string.IsNullOrEmpty(itemForCheck.Album))
            {
                itemForCheck.Album = itemForCheck.Album.Replace(" ", "");
            }

            if (m_searchOptions.HasFlag(eCPSearchOptions.SEARCH_SONG | eCPSearchOptions.SEARCH_ARTIST))
            {
                if ((itemForCheck.Title.IndexOf(m_musicEventArgs.Title, StringComparison.OrdinalIgnoreCase)) >= 0)
                {
                    m_bFoundMatchedData = true;
                }
            }
            else if (m_searchOptions.HasFlag(eCPSearchOptions.SEARCH_SONG | eCPSearchOptions.SEARCH_ALBUM))
            {
                if ((itemForCheck.Title.IndexOf(m_musicEventArgs.Title, StringComparison.OrdinalIgnoreCase)) >= 0)
                {
                    m_bFoundMatchedData = true;
                }
            }
            else if (m_searchOptions.HasFlag(eCPSearchOptions.SEARCH_ALBUM | eCPSearchOptions.SEARCH_ARTIST))
            {
                if ((itemForCheck.Album.IndexOf(m_musicEventArgs.Album, StringComparison.OrdinalIgnoreCase)) >= 0)
                {
                    m_bFoundMatchedData = true;
                }
            }
            else if (m_searchOptions.HasFlag(eCPSearchOptions.SEARCH_ALBUM | eCPSearchOptions.SEARCH_SONG | eCPSearchOptions.SEARCH_ARTIST))
            {
                if ((itemForCheck.Title.IndexOf(m_musicEventArgs.Title, StringComparison.OrdinalIgnoreCase) >= 0) &
                    (itemForCheck.Album.IndexOf(m_musicEventArgs.Album, StringComparison.OrdinalIgnoreCase) >= 0))
                {
                    m_bFoundMatchedData = true;
                }
            }

            if (m_bFoundMatchedData == false)
            {
                Log.Info("VOICEMUSIC", "need to find matched data again...");

                m_mediaIDIdxForMatchingData++;
                StartToFindMatchedData();
            }
            else
            {
                if (IsNewSearch() == false)
                {
                    NotifyCPState(this, "MoreMediaIDReady");
                }
                else
                {
                    NotifyCPState(this, "FirstSearchComplete");
                }
            }
        }

        /// <summary>
        /// Returns true when the item must be treated as adult-restricted. Either error code 10022,
        /// which the log reports as needing adult certification, or AdultContent "Y" sets it.
        /// Traces: AdultContent Y, Explicit Y and AdultCertify Y give false and rewrite
        /// AdultContent to "N"; Explicit N with AdultCertify Y stays true; an empty Explicit with
        /// AdultCertify Y gives false. Because the certify check runs last, it also clears a true
        /// set by the error code.
        /// </summary>
        bool checkAdultContent(MusicItem checkItem)
        {
            bool bRet = false;

            if ((false == string.IsNullOrEmpty(checkItem.ErrCode)) && (checkItem.ErrCode == "10022"))
            {
                Log.Warn("VOICEMUSIC", "User needs to be certified as an adult!!!");
                bRet = true;
            }

            if ((false == string.IsNullOrEmpty(checkItem.AdultContent)) && (checkItem.AdultContent.Equals("Y")))
            {
                bRet = true;

                Log.Info("VOICEMUSIC", "AdultContent Explicit! " + checkItem.Explicit);
                Log.Info("VOICEMUSIC", "AdultContent Certify! " + checkItem.AdultCertify);

                if (false == string.IsNullOrEmpty(checkItem.Explicit))
                {
                    if ((checkItem.Explicit.Equals("Y")) && (false == string.IsNullOrEmpty(checkItem.AdultCertify)) && (checkItem.AdultCertify.Equals("Y")))
                    {
                        bRet = false;
                        // we should update user certify information before play
                        checkItem.AdultContent = "N";
                    }
                }
                else if ((false == string.IsNullOrEmpty(checkItem.AdultCertify)) && (checkItem.AdultCertify.Equals("Y")))
                {
                    bRet = false;
                    checkItem.AdultContent = "N";
                }
            }

            Log.Info("VOICEMUSIC", "checkAdultContent! " + bRet);
            return bRet;
        }
        /// <summary>
        /// HandleSignInState lets a signed-out SetSettings or CpInfo response continue for such a
        /// provider instead of sending NeedLogin.
        /// </summary>
        bool HasFreeMusicService()
        {
            bool bRet = false;

            if (m_CPId.Equals(CPId.CP_ID_BUGS))
            {
                bRet = true;
            }

            Log.Info("VOICEMUSIC", "HasFreeMusicService ->[" + bRet + "]");
            return bRet;
        }

        /// <summary>
        /// Browses one category by index. Nothing is sent when no category list is held or the
        /// count is not positive, and an index past the end is only logged: with a count of 3,
        /// index 2 is browsed and index 3 is not. No event is sent in either of these cases.
        /// </summary>
        void BrowseMediaIDInternal(int index)
        {
            Log.Info("VOICEMUSIC", "");

            if ((null != m_mediaIDsForCategory) && (m_mediaIDCategoryCount > 0))
            {
                if (index <= (m_mediaIDCategoryCount - 1))
                {
                    m_CPCore.Browse(m_mediaIDsForCategory[index].contentType, m_mediaIDsForCategory[index].data);
                }
                else
                {
                    Log.Error("VOICEMUSIC", "unable to browse...index->[" + index + "], m_mediaIDCategoryCount->[" + m_mediaIDCategoryCount + "]");
                }
            }
        }

        public void AttachViewer(ICPViewer cpViewer)
        {
            Log.Info("VOICEMUSIC", "");

            m_cpViewer = cpViewer;
        }

        /// <summary>
        /// Every event goes to the viewer synchronously on the calling thread. NoSearchResult,
        /// NeedLogin, CPCoreError and NoRadioInfo end a flow, so the timer is stopped first. Other
        /// events leave it running, and GetPlayList stops it after a successful flow.
        /// </summary>
        public void NotifyCPState(object sender, string eventName)
        {
            Log.Info("VOICEMUSIC", "eventName:" + eventName);

            if (eventName == "NoSearchResult" || eventName == "NeedLogin" || eventName == "CPCoreError" || eventName == "NoRadioInfo")
            {
                Log.Info("VOICEMUSIC", "ResetTimer for eventName:" + eventName);
                ResetTimer();
                // A flow that ended in an error ignores any answer still on its way.
                if (eventName == "CPCoreError")
                {
                    m_bTimeout = true;
                }
            }
            m_cpViewer.Update(this, eventName);
        }

        /// <summary>
        /// Reports a failure text without stopping the timer or changing state; in this class each
        /// call is followed by a state event.
        /// </summary>
        public void NotifyFailure(string eventName)
        {
            Log.Info("VOICEMUSIC", "");
            m_cpViewer.NotifyFailure(this, eventName);
        }

        /// <summary>
        /// Clears m_bTimeout so the answer is accepted, but does not arm the timer, so within a
        /// search the timer started by StartSearch still limits the whole matching loop. The
        /// authentication status request is sent ahead of the playable info request.
        /// </summary>
        public void GetMusicItemInfo(string mediaID)
        {
            Log.Info("VOICEMUSIC", "");

            m_bTimeout = false;
            // get authentication status
            m_CPCore.GetAuthenticationStatus(m_CPId);
            // get playable information via core
            m_CPCore.PlayableInfo(mediaID);
        }

        /// <summary>
        /// Restarts the one-shot timer for each track request, so every answer gets its own
        /// CPMANAGER_SEARCH_TIMEOUT window; GetPlayList stops the timer once the list is collected.
        /// </summary>
        public void GetNextTrackInfoForStation()
        {
            Log.Info("VOICEMUSIC", "");

            m_bTimeout = false;
            RadioInfoResponseTimer.Change(CPMANAGER_SEARCH_TIMEOUT, Timeout.Infinite);
            m_bRadioInfoTimer = true;
            Log.Info("VOICEMUSIC", "CPCoreHandler - started internal timer...");

            // get authentication status
            m_CPCore.GetAuthenticationStatus(m_CPId);
            m_CPCore.GetStationNextTrack();
        }

        /// <summary>
        /// Same sequence as GetNextTrackInfoForStation, but it asks for the previous track.
        /// </summary>
        public void GetPreviousTrackInfoForStation()
        {
            Log.Info("VOICEMUSIC", "");

            m_bTimeout = false;
            RadioInfoResponseTimer.Change(CPMANAGER_SEARCH_TIMEOUT, Timeout.Infinite);
            m_bRadioInfoTimer = true;
            Log.Info("VOICEMUSIC", "CPCoreHandler - started internal timer...");

            // get authentication status
            m_CPCore.GetAuthenticationStatus(m_CPId);
            m_CPCore.GetStationPreviousTrack();
        }

        /// <summary>
        /// Passes the values straight to the core; no handler state is read or changed.
        /// </summary>
        public void ReportPlaybackStatus(UInt64 startTime, UInt64 endTime, long duration, string mediaid)
        {
            Log.Info("VOICEMUSIC", "");

            // Report playback status to core
            m_CPCore.SendPlayBackStatus(startTime, endTime, duration, mediaid);
        }

        /// <summary>
        /// Continues after results were handed out. With differing search options, the matching
        /// loop moves past the last matched item; otherwise the next category is browsed while one
        /// remains. Example: with a count of 3, cursor 1 browses index 2, while cursor 2 has none
        /// left and sends NoMoreData, or NoSearchResult if the first search was never collected.
        /// </summary>
        public void StartToFindMoreMediaIDList()
        {
            Log.Info("VOICEMUSIC", "");

            if (m_bCancelSearch == false)
            {
                if (true == HasMultipleSearchOptions())
                {
                    Log.Info("VOICEMUSIC", "need to find more matched data again...");

                    m_mediaIDIdxForMatchingData++;
                    StartToFindMatchedData();
                }
                else
                {
                    if ((m_mediaIDCategoryCount > 0) && (m_mediaIDCategoryCurrentIdx < m_mediaIDCategoryCount - 1))
                    {
                        // MediaID need to browse to next
                        Log.Info("VOICEMUSIC", "MediaID fetching....");
                        m_mediaIDCategoryCurrentIdx++;
                        BrowseMediaIDInternal(m_mediaIDCategoryCurrentIdx);
                    }
                    else
                    {
                        // no more data from core
                        Log.Info("VOICEMUSIC", "MediaID fetch finished!!");

                        if (IsNewSearch() == true)
                        {
                            NotifyCPState(this, "NoSearchResult");
                        }
                        else
                        {
                            NotifyCPState(this, "NoMoreData");
                        }
                    }
                }
            }
            else
            {
                Log.Info("VOICEMUSIC", "Canceled!!!");
            }
        }

        /// <summary>
        /// A failed send is only logged; the caller is not told.
        /// </summary>
        public void ReportPlayPermission()
        {
            Log.Info("VOICEMUSIC", "");

            if (false == m_CPCore.SendPlayPermission())
            {
                Log.Error("VOICEMUSIC", "m_CPCore.SendPlayPermission failed");
            }
        }

        /// <summary>
        /// Collecting the playlist ends the first search for event purposes and stops the timer,
        /// since the flow has succeeded. The returned list is the handler's own, which StartSearch
        /// later clears in place.
        /// </summary>
        public List<MusicItem> GetPlayList()
        {
            Log.Info("VOICEMUSIC", "");

            if (true == m_bIsNewSearch)
            {
                Log.Info("VOICEMUSIC", "reset new search flag to false");
                m_bIsNewSearch = false;
            }

            ResetTimer();
            Log.Info("VOICEMUSIC", "canceled timer for normal processing...");

            return m_playList;
        }

        /// <summary>
        /// After a match it returns a new one-item list holding the matched entry; otherwise it
        /// shuffles m_mediaIDs in place and returns that same list. It clears the new-search flag
        /// as GetPlayList does, but leaves the timer running.
        /// </summary>
        public virtual List<MediaIDItem> GetMediaIDList()
        {
            Log.Info("VOICEMUSIC", "");

            // An empty list only logs a warning; with no matching cursor, it is returned empty.
            if (m_mediaIDs.Count == 0)
            {
                Log.Warn("VOICEMUSIC", "WARNING!! m_mediaIDs count is 0");
            }

            if (true == m_bIsNewSearch)
            {
                Log.Info("VOICEMUSIC", "reset new search flag to false");
                m_bIsNewSearch = false;
            }

            if (m_mediaIDIdxForMatchingData != -1)
            {
                // GetRange copies the one entry at the matching cursor into a new list.
                return m_mediaIDs.GetRange(m_mediaIDIdxForMatchingData, 1);
            }
            else
            {
                if (m_mediaIDs.Count > 1)
                {
                    // Fisher–Yates shuffle: random.Next(0, n) already lies in 0..n-1, so the % n
                    // changes nothing. With 3 items, a pick in 0..2 is swapped into slot 2, then a
                    // pick in 0..1 into slot 1, and the loop stops at n = 1.
                    var n = m_mediaIDs.Count;
                    var random = new Random();
                    while (n > 1)
                    {
                        int k = random.Next(0, n) % n;
                        n--;
                        var value = m_mediaIDs[k];
                        m_mediaIDs[k] = m_mediaIDs[n];
                        m_mediaIDs[n] = value;
                    }
                }

                return m_mediaIDs;
            }
        }
    }
};
