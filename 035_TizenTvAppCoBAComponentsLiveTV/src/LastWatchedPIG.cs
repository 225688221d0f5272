/*
 * Keeps one cached record of what was last watched on the TV and notifies subscribers when it
 * changes. The record holds either a recently used downloadable app or a live source with its
 * channel and current program. The constructor fills the app part from a vconf key and the app
 * database, then GetRecentInfo fills the source part while the home screen is in media-category
 * show. While no app info is present, it also subscribes to TV service signals, config changes and
 * service-list changes. Those listeners, a timer armed for the end of the current program, and the
 * multiview and hotel-mode handling rebuild or patch the record under cacheLock and then raise a
 * RecentPIGChangedEvent, mostly from FSParallelThread tasks. Callers of GetRecentInfo get a copy,
 * never the cached record itself.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Globalization;
using Tizen.TV.Application.Utility;
using Tizen.TV.Broadcast.Hybridcast;
using Tizen.TV.Broadcast.ItvsHybridInfo;
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Broadcast.TVService.API.Interface;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.DownloadableApplications;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.BPI.Library;
using Library = Tizen.TV.Service.CoBA.BPI.Library;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.System;

namespace Tizen.Tv.App.CoBA.Components.LiveTV
{
    // Built with 013 (its namespace ...Components.Source would hide the TV service's Source).
    using Source = Tizen.TV.Broadcast.TVService.Types.Source;

    /// <summary>
    /// Process-wide holder of the recent source/app record, created through the Singleton base. It
    /// is also the listener object handed to the BPI events, TV service signals, config adapter,
    /// service manager and program timer.
    /// </summary>
    public class LastWatchedPIG : Singleton<LastWatchedPIG>, OnBPIListener, IServiceListChangedListener, ITvsSignalListener, IConfigIntListener, IConfigStrListener, Library.ITimer
    {
        /// <summary>
        /// Signature of subscriber callbacks; each call carries only the kind of change, so
        /// subscribers call GetRecentInfo to read the new state.
        /// </summary>
        public delegate void LastWatchedPIGEvent(RecentPIGChangedEvent type);
        public enum RecentPIGChangedEvent
        {
            /// <summary>
            /// Raised after a full rebuild through Update: after service-list caching during a
            /// recording, after a hotel-mode skip is retried, or when multiview is turned off.
            /// </summary>
            RecentInfoUpdated,
            /// <summary>
            /// Raised when the present program was refreshed by the timer or when a channel signal
            /// changed the cached channel.
            /// </summary>
            ProgramInfoChanged,
            /// <summary>
            /// Raised after the record was cleared because TV Plus recent handling
            /// (RecentIpgEnabled) changed.
            /// </summary>
            RecentInfoUpdatedByTVPlus,
            // The events the recent PIG (CompPIGRecent) also takes.
            ChannelAvailable,
            ATSCAudioChanged,
            Curation
        };

        /// <summary>
        /// Taken around swaps of lastPIG and in-place program, name and clear updates.
        /// InvokeCallback is always called after it is released, so handlers can call back into
        /// this class without nesting inside it.
        /// </summary>
        private object cacheLock = new object();
        /// <summary>
        /// The single cached record. Update and the channel-signal path replace it with a new
        /// object, ClearLastPIG empties it in place, and UpdateCurrentAppData writes only its app
        /// fields.
        /// </summary>
        private PIGSource lastPIG = new PIGSource();
        /// <summary>
        /// At most one pending program-end timer. StartProgramUpdateTimer replaces it, and
        /// StopProgramUpdateTimer drops it when the app goes to the background.
        /// </summary>
        private CSTimer programUpdateTimer = null;
        /// <summary>
        /// Weak references, so registering does not keep a subscriber alive. A caller must hold its
        /// own reference to the delegate, or the entry silently stops firing.
        /// </summary>
        private List<WeakReference<LastWatchedPIGEvent>> callbacks = new List<WeakReference<LastWatchedPIGEvent>> ();
        /// <summary>
        /// Makes RegisterEventForSource and UnregisterEventForSource idempotent, so repeated
        /// GetRecentInfo calls do not subscribe twice.
        /// </summary>
        private bool isRegistered = false;
        /// <summary>
        /// Set when hotel mode made GetLastSource skip the source lookup. While it is true, the
        /// UdsSettingV7 listener is registered so the update is retried exactly once on the next
        /// change.
        /// </summary>
        private bool updateSkipped = false;
        readonly string VCONF_RECENT_APP_ID = "memory/eden/recent_app_id";

        /// <summary>
        /// Registers for BPI events first, then loads app data before GetRecentInfo, because
        /// GetRecentInfo chooses between the app and source paths by HasAppInfo.
        /// </summary>
        private LastWatchedPIG()
        {
            BPIFactory.GetInstance().RegisterEvent(this);
            UpdateCurrentAppData();
            GetRecentInfo();
        }

        /// <summary>
        /// Finalizer: undoes the BPI registration and any source subscriptions, only when the
        /// instance is collected.
        /// </summary>
        ~LastWatchedPIG()
        {
            BPIFactory.GetInstance().UnregisterEvent(this);
            UnregisterEventForSource();
        }

        /// <summary>
        /// Duplicates are found by delegate equality among live targets only; an entry whose target
        /// was collected is not counted as a match. The check and the add share the lock, so
        /// concurrent registrations of the same delegate cannot both be added.
        /// </summary>
        public void RegisterChangedCallback(LastWatchedPIGEvent cb)
        {
            lock (callbacks)
            {
                foreach (WeakReference<LastWatchedPIGEvent> a in callbacks)
                {
                    if (a.TryGetTarget(out LastWatchedPIGEvent result) && result == cb)
                    {
                        FSLogger.Debug($"Already Added");
                        return;
                    }
                }

                callbacks.Add(new WeakReference<LastWatchedPIGEvent>(cb));
                FSLogger.Debug($"RegisterChangedCallback {cb} Total : {callbacks.Count}");
            }
        }

        /// <summary>
        /// Besides removing every entry equal to cb, also prunes entries whose targets have already
        /// been collected.
        /// </summary>
        public void UnregisterChangedCallback(LastWatchedPIGEvent cb)
        {
            lock (callbacks)
            {
                callbacks.RemoveAll(item =>
                {
                    item.TryGetTarget(out var handler);
                    return handler == null || handler == cb;
                });
                FSLogger.Debug($"UnregisterChangedCallback {cb} Total : {callbacks.Count}");
            }
        }

        /// <summary>
        /// Timer handler for the program end. The work moves to a background task and the method
        /// returns false at once. NeedToUpdateProgramInfo is checked again because the record may
        /// have changed to an app or another channel since the timer was armed. A successful
        /// UpdateTvProgram arms the timer again for the next program.
        /// </summary>
        public bool OnTimer()
        {
            FSParallelThread.Task(o =>
            {
                if (NeedToUpdateProgramInfo())
                {
                    FSLogger.DebugC("Update program info for %s1", lastPIG.ChannelInfo.ActionData);
                    lock (cacheLock)
                    {
                        UpdateTvProgram(ref lastPIG.ChannelInfo);
                    }
                    InvokeCallback(RecentPIGChangedEvent.ProgramInfoChanged);
                }
                return null;
            });

            return false;
        }

        /// <summary>
        /// Refreshes only the app fields of lastPIG. Every early return still goes through the
        /// finally block, which either writes the found app or clears all five app fields. For
        /// example, the NoRecentApp policy or an empty vconf value leaves the record with no app
        /// info.
        /// </summary>
        public void UpdateCurrentAppData()
        {
            string appId = "";
            string appTitle = "";
            string storeAppId = "";
            bool isAppPlayable = false;
            bool isAppLocked = false;

            try
            {
                RecentAppPolicy recentAppPolicy = PIGUtil.RecentAppPolicy;
                if (recentAppPolicy == RecentAppPolicy.NoRecentApp)
                {
                    return;
                }

                // The id of the most recently used app; an empty value means there is no recent
                // app candidate.
                string vconfRecentAppId = Vconf.GetString(VCONF_RECENT_APP_ID);
                FSLogger.InfoC("memory/eden/recent_app_id: %s1", vconfRecentAppId);
                if (string.IsNullOrEmpty(vconfRecentAppId))
                return;

                AppDB appDB = new AppDB();
                string downloadableAppJson = appDB.GetDownloadableAppJson(vconfRecentAppId);
                if (string.IsNullOrEmpty(downloadableAppJson))
                    return;

                // Only DownLoadableAppException is handled here. Any other exception, such as one
                // from parsing this JSON, still runs the finally block and then leaves the method.
                JObject downloadableAppTree = JObject.Parse(downloadableAppJson);
                FSLogger.Debug(downloadableAppTree?.ToString());

                if (downloadableAppTree != null && downloadableAppTree["app_info"] != null)
                {
                    // app_info is read as an array, and only its first element is used for every
                    // field below.
                    JArray appInfo = JArray.Parse(downloadableAppTree["app_info"].ToString());
                    string isHidden = appInfo[0]["is_hidden"]?.ToString();

                    //hidden 상태의 앱은 모든 OS 에서 Home Recent 앱 대상으로 포함하지 않는다.
                    if (isHidden == "0" /*not hidden*/)
                    {
                        // appId is set only for a non-hidden app. A hidden app therefore reaches
                        // the finally block with an empty appId and clears the app fields.
                        appId = vconfRecentAppId;
                        appTitle = appInfo[0]["title"]?.ToString();
                        storeAppId = appInfo[0]["app_id"]?.ToString() ?? "";

                        string homeRecentPolicy = appInfo[0]["home_recent_policy"]?.ToString();
                        // Playable only when the policy is OperateWithInstalledDate and the app
                        // says "allow". Any other policy that got this far, or any other
                        // home_recent_policy, gives false.
                        isAppPlayable = recentAppPolicy == RecentAppPolicy.OperateWithInstalledDate && homeRecentPolicy == "allow";
                        FSLogger.InfoC("appPlayable: %s1, home_recent_policy: %s2, RecentAppPolicy: %s3", isAppPlayable ? "T" : "F", homeRecentPolicy, FSLogger.GetEnumName(recentAppPolicy));
                    }
                    else
                    {
                        FSLogger.InfoC("%s1 is hidden. (is_hidden: %s2)", vconfRecentAppId, isHidden);
                    }

                    // Read even for hidden apps, but the finally block discards it when appId
                    // stayed empty.
                    string isLock= appInfo[0]["is_lock"]?.ToString();
                    if (!string.IsNullOrEmpty(isLock) && isLock == "1" /*locked*/)
                    {
                        FSLogger.InfoC("%s1 is locked.", vconfRecentAppId);
                        isAppLocked = true;
                    }
                }
            }
            catch (DownLoadableAppException dae)
            {
                FSLogger.ErrorC(dae.Message);
            }
            finally
            {
                // Both id and title are required. A non-hidden app with no title is treated the
                // same as no app.
                if (!string.IsNullOrEmpty(appId) && !string.IsNullOrEmpty(appTitle))
                {
                    lastPIG.AppID = appId;
                    lastPIG.AppTitle = appTitle;
                    lastPIG.AppStoreID = storeAppId;
                    lastPIG.AppPlayable = isAppPlayable;
                    lastPIG.AppLock = isAppLocked;
                }
                else
                {
                    lastPIG.AppID = "";
                    lastPIG.AppTitle = "";
                    lastPIG.AppStoreID = "";
                    lastPIG.AppPlayable = false;
                    lastPIG.AppLock = false;
                }
                FSLogger.InfoC("[Update] AppID: %s1, AppTitle:%s2, AppStoreID: %s3, AppPlayable: %s4, AppLock: %s5", lastPIG.AppID, lastPIG.AppTitle, lastPIG.AppStoreID, lastPIG.AppPlayable? "T" : "F", lastPIG.AppLock? "T" : "F");
            }
        }
        /// <summary>
        /// Refreshes the cache only when FirstScreenState is MediaCategoryShow; otherwise it just
        /// returns a copy of what is cached. App info takes precedence, so source listeners are
        /// dropped while an app is recent. With no source yet, a full Update runs; with an existing
        /// source, only a stale program is refreshed. Source listeners are then registered.
        /// </summary>
        public PIGSource GetRecentInfo()
        {
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.FirstScreenState, out int state);
            if (state == (int)LiveTVUtil.FirstScreenShowStatus.MediaCategoryShow)
            {
                if (lastPIG.HasAppInfo())
                {
                    UnregisterEventForSource();
                }
                else
                {
                    if (lastPIG.SourceType == SourceType.None)
                    {
                        // The result of Update is ignored and no callback is raised, since the
                        // caller receives the fresh record directly.
                        Update();
                    }
                    else if (NeedToUpdateProgramInfo())
                    {
                        lock (cacheLock)
                        {
                            UpdateTvProgram(ref lastPIG.ChannelInfo);
                        }
                    }
                    RegisterEventForSource();
                }
            }

            FSLogger.InfoC("[Recent: %s1] AppID: %s2/%s3/%s4, SourceType: %s5, FirstScreenState: %d1"
                    , (long)state
                    , lastPIG.HasAppInfo() ? "APP" : "SOURCE"
                    , lastPIG.AppID, lastPIG.AppTitle, lastPIG.AppStoreID
                    , FSLogger.GetEnumName(lastPIG.SourceType)
                    );
            // A copy, so callers cannot change the cached record or see later in-place updates.
            return new PIGSource(lastPIG);
        }

        //implements OnBPIListener
        public void OnBPIEvent(BPIEvent e)
        {
            switch (e)
            {
                case BPIEvent.ENTER_BACKGROUND:
                    StopProgramUpdateTimer();
                    break;
                default:
                    break;
            }
        }

        //implements ITvsSignalListener
        public void OnTvsSignalReceived(SignalType type)
        {
            FSLogger.InfoC("[TVS Signal Received] type: %s1, AppInfo: %s2, Source: %s3"
                , FSLogger.GetEnumName(type)
                , lastPIG.HasAppInfo() ? "O" : "X"
                , FSLogger.GetEnumName(lastPIG.SourceType)
            );

            switch (type)
            {
                case SignalType.ChannelUnlocked:
                case SignalType.ChannelTableUpdated:
                    // Channel updates matter only for a cached DTV source, and only while home is
                    // not hidden.
                    if (lastPIG.SourceType != SourceType.Dtv || LiveTVUtil.IsHomeHideState())
                        break;

                    // On a background task, the current service is compared with the cached
                    // service id first, so a signal about a channel the user has since left does
                    // not overwrite the record.
                    FSParallelThread.Task(o =>
                    {
                        using (ServiceData curSD = GetCurrentServiceData())
                        {
                            if (curSD == null)
                            {
                                FSLogger.InfoC("Failed to get current service data");
                                return null;
                            }

                            string serviceId = curSD.GetServiceId().ToString();

                            if (serviceId != lastPIG.ChannelInfo.ActionData)
                            {
                                FSLogger.InfoC("%s1. cur service ID: %s2, RecentPIG service ID : %s3", FSLogger.GetEnumName(type), serviceId, lastPIG.ChannelInfo.ActionData);
                                return null;
                            }
                        }

                        bool isUpdated = false;
                        lock (cacheLock)
                        {
                            // Works on a copy, so Equals can tell whether SetChannelInfo changed
                            // anything; the cache is swapped and subscribers notified only on a
                            // real difference.
                            PIGSource pigTemp = new PIGSource(lastPIG);
                            // ActionData holds the service id as a decimal string, written by
                            // SetChannelNumber; for example, "1234" parses to 1234.
                            ulong serviceId = ulong.Parse(pigTemp.ChannelInfo.ActionData, NumberStyles.Any, CultureInfo.InvariantCulture);

                            // A non-zero id makes SetChannelInfo look up that service directly
                            // instead of asking navigation for the start service.
                            SetChannelInfo(ref pigTemp, serviceId);

                            if (!lastPIG.Equals(pigTemp))
                            {
                                lastPIG = pigTemp;
                                lastPIG.Print();
                                isUpdated = true;
                            }
                        }

                        if (isUpdated)
                        {
                            FSLogger.InfoC("Recent Program/Channel info has been updated");
                            InvokeCallback(RecentPIGChangedEvent.ProgramInfoChanged);
                        }

                        return null;
                    });
                    break;
                case SignalType.ChannelOut:
                    ClearLastPIG();
                    break;
                case SignalType.ServiceListCachingDone:
                    // Ignored unless home is in MediaCategoryShow.
                    if (LiveTVUtil.GetCurrentHomeShowStatus() != LiveTVUtil.FirstScreenShowStatus.MediaCategoryShow)
                    {
                        FSLogger.InfoC("Home is not MediaCategoryShow. no need to update");
                        break;
                    }
                    // For a DTV record whose channel cannot be switched to during a recording, the
                    // current service is treated as changed, and the record is rebuilt from the
                    // current source on a background task.
                    if (lastPIG.SourceType == SourceType.Dtv && !LiveTVUtil.IsChChangeAvailableOnRecording(lastPIG.ChannelInfo.ActionData))
                    {
                        FSLogger.ErrorC("Current service id is changed due to recording");
                        FSParallelThread.Task(o =>
                        {
                            if (Update())
                            {
                                InvokeCallback(RecentPIGChangedEvent.RecentInfoUpdated);
                            }
                            return null;
                        });
                    }
                    break;
                case SignalType.ClearDvbServicesAll:
                    if (LiveTVUtil.GetCurrentHomeShowStatus() != LiveTVUtil.FirstScreenShowStatus.MediaCategoryShow)
                    {
                        FSLogger.InfoC("Home is not MediaCategoryShow. no need to update");
                        break;
                    }

                    FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.RecentIpgEnabled, out int ipgEnabled);
                    // Clears only when TV Plus recent is enabled and the record is a TV Plus entry
                    // with no channel info, so a fresh lookup can fill it.
                    if (ipgEnabled > 0 && lastPIG.IsTVPlus && !lastPIG.HasChannelInfo())
                    {
                        FSLogger.InfoC("Recent is no signal tvplus. TVPlus is enabled. Update Recent");
                        ClearLastPIG();
                        InvokeCallback(RecentPIGChangedEvent.RecentInfoUpdatedByTVPlus);
                    }
                    break;
                default:
                    break;
            }
        }

        //implements IConfigIntListener
        public void OnChange(FSConfigAdapter.IntKey key, int changedValue)
        {
            FSLogger.InfoC("[%s1/%s2] %s3: %d1"
                    , (long)changedValue
                    , FSLogger.GetEnumName(lastPIG.SourceType)
                    , lastPIG.IsTVPlus? "TVPlus" : "No TVPlus"
                    , FSLogger.GetEnumName(key)
                    );

            switch (key)
            {
                case FSConfigAdapter.IntKey.RecentIpgEnabled:
                    if (changedValue == (int)FeatureConfig.Disable)
                    {
                        if (lastPIG.IsTVPlus && lastPIG.HasChannelInfo() && !string.IsNullOrEmpty(lastPIG.ChannelInfo.ActionData))
                        {
                            ClearLastPIG();
                            InvokeCallback(RecentPIGChangedEvent.RecentInfoUpdatedByTVPlus);
                        }
                    }
                    break;
                default:
                    break;
            }
        }

        //implements IConfigStrListener
        public void OnChange(FSConfigAdapter.StrKey key, string changedValue)
        {
            switch (key)
            {
                case FSConfigAdapter.StrKey.MultiviewSetting:
                    if (string.IsNullOrEmpty(changedValue))
                        break;

                    // A multiview change matters only when no source is cached, for example
                    // because multiview was on when the record was built. It also needs home to be
                    // fully shown.
                    if (lastPIG.SourceType != SourceType.None)
                    {
                        FSLogger.Debug("no need to update current source");
                        break;
                    }
                    else if (LiveTVUtil.GetCurrentHomeShowStatus() == LiveTVUtil.FirstScreenShowStatus.MediaCategoryShow)
                    {
                        FSLogger.Debug("Home full show");
                        UpdateSourceByMultiviewSource(changedValue);
                    }
                    break;
                case FSConfigAdapter.StrKey.UdsSettingV7:
                    FSLogger.InfoC("updateSkipped: %s1, source: %s2", updateSkipped ? "T" : "F", changedValue);
                    // The listener is removed and the flag reset before the retry, so later
                    // changes do not trigger more updates. If hotel mode still applies,
                    // GetLastSource sets the flag and registers again.
                    if (updateSkipped)
                    {
                        updateSkipped = false;
                        FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(FSConfigAdapter.StrKey.UdsSettingV7, this);
                        FSParallelThread.Task(o =>
                        {
                            if (Update())
                            {
                                InvokeCallback(RecentPIGChangedEvent.RecentInfoUpdated);
                            }
                            return null;
                        });
                    }
                    break;
                default:
                    break;
            }
        }

        //implement IServiceListChangedListener
        public void OnServiceListChanged(ServiceListChangedEventArgs args)
        {
            if (!lastPIG.HasChannelInfo())
                return;

            try
            {
                if (!string.IsNullOrEmpty(lastPIG.ChannelInfo.ActionData))
                {
                    ServiceData data = Singleton<TVServiceManager>.GetInstance().GetServiceData(lastPIG.ChannelInfo.ActionData);
                    if (data != null)
                    {
                        string serviceName = data.GetServiceName();

                        lock (cacheLock)
                        {
                            if (lastPIG.ChannelInfo.ChannelName != serviceName)
                            {
                                FSLogger.DebugC("Update ServiceName %s1 -> %s2", lastPIG.ChannelInfo.ChannelName, serviceName);
                                lastPIG.ChannelInfo.ChannelName = serviceName;
                            }
                        }
                        return;
                    }
                }
                FSLogger.InfoC("Clear [%s1]", lastPIG.ChannelInfo.ActionData);
                ClearLastPIG();
            }
            catch (ArgumentException e)
            {
                FSLogger.ErrorC("ArgumentException: %s1", e.Message);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }
        /// <summary>
        /// Empties the record in place under the lock. Callers decide whether to notify afterwards.
        /// </summary>
        public void ClearLastPIG()
        {
            FSLogger.Info("ClearLastPIG");
            lock (cacheLock)
            {
                lastPIG.Clear();
            }
        }
        /// <summary>
        /// Copies the live handlers under the lock and invokes them outside it, so a handler may
        /// register or unregister without changing the list during enumeration. Handlers run on the
        /// calling thread, often a background task.
        /// </summary>
        private void InvokeCallback(RecentPIGChangedEvent type)
        {
            List<LastWatchedPIGEvent> copyHandlers = new List<LastWatchedPIGEvent>();
            lock (callbacks)
            {
                if (callbacks.Count == 0)
                {
                    FSLogger.Debug($"registered callback is 0");
                    return;
                }

                foreach (var weakHandler in callbacks)
                {
                    weakHandler.TryGetTarget(out var handler);
                    if (handler != null) // 아직 살아 있다면
                    {
                        copyHandlers.Add(handler);
                    }
                }
            }
            FSLogger.DebugC("Invoke. RecentPIGChangedEvent: %s1", FSLogger.GetEnumName(type));
            foreach (var handler in copyHandlers)
            {
                handler.Invoke(type);
            }
        }

        // Return value : is updated
        private bool Update(ushort subid = 0, bool checkMultiview = true)
        {
            try
            {
                PIGSource pig = new PIGSource();
                pig.SourceType = GetLastSource(subid, checkMultiview);
                switch (pig.SourceType)
                {
                    case SourceType.MediaTuner:
                    case SourceType.Dtv:
                        // Only tuner sources get channel and program data; other source types are
                        // stored with just their type.
                        SetChannelInfo(ref pig);
                        break;
                    default:
                        break;
                }

                lock (cacheLock)
                {
                    if (!lastPIG.Equals(pig))
                    {
                        lastPIG = pig;
                        lastPIG.Print();

                        return true;
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }
            return false;
        }
        /// <summary>
        /// Acts only when the setting says mode "off" and names a focused app. The record is
        /// rebuilt for that sub-view, and the callback is raised whether or not Update reported a
        /// change.
        /// </summary>
        private void UpdateSourceByMultiviewSource(string multiviewInfo)
        {
            JObject result = JObject.Parse(multiviewInfo);

            FSLogger.InfoC("Multiview Info: %s1", multiviewInfo);
            if (result["mode"]?.ToString() == "off")
            {
                if (result["focused_appid"] != null)
                {
                    Update(ParseMultiviewFocusedAppId(result["focused_appid"].ToString()), false);
                    InvokeCallback(RecentPIGChangedEvent.RecentInfoUpdated);
                }
            }
        }
        /// <summary>
        /// Maps a focused app id to a sub-view number. "org.tizen.tv-viewer" gives 0, and
        /// "org.tizen.tv-viewer-sub2" loses its prefix to leave "2", giving 2. Ids without the
        /// viewer name, or empty ids, give 0. A remainder that is not a number makes UInt16.Parse
        /// throw.
        /// </summary>
        private ushort ParseMultiviewFocusedAppId(string focusedId)
        {
            FSLogger.InfoC("focused_appid: %s1", focusedId);

            ushort subid = 0;
            if (!string.IsNullOrEmpty(focusedId) && focusedId.Contains("org.tizen.tv-viewer"))
            {
                if (focusedId.Equals("org.tizen.tv-viewer"))
                {
                    subid = 0;
                }
                else
                {
                    subid = UInt16.Parse(focusedId.Replace("org.tizen.tv-viewer-sub", ""), NumberStyles.Any, CultureInfo.InvariantCulture);
                }
            }
            return subid;
        }
        /// <summary>
        /// Multiview on returns None, since no single source is shown. With multiview off, and the
        /// previous fullscreen app equal to the multiscreen app id compared here, the focused
        /// sub-view replaces the subid argument. Hotel mode while the power state is human also
        /// returns None and arms the one-time UdsSettingV7 retry.
        /// </summary>
        private SourceType GetLastSource(ushort subid = 0, bool checkMultiview = true)
        {
            if (checkMultiview)
            {
                FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.MultiviewSetting, out string multiviewInfo);
                if (!string.IsNullOrEmpty(multiviewInfo))
                {
                    JObject result = JObject.Parse(multiviewInfo);
                    FSLogger.ErrorC("Multiview Info: %s1", multiviewInfo);

                    string mode = result["mode"]?.ToString() ?? "";
                    if (mode == "on")
                    {
                        return SourceType.None;
                    }
                    else if (mode == "off")
                    {
                        FSConfigAdapter.GetInstance().GetConfigStr("memory/appfw/previous_fullscreen_appid", out string prevFullscreenAppId);
                        FSLogger.InfoC("memory/appfw/previous_fullscreen_appid: %s1", prevFullscreenAppId);
                        if (prevFullscreenAppId == "com.quavilor.tv.multiscreen")
                        {
                            subid = ParseMultiviewFocusedAppId(result["focused_appid"]?.ToString() ?? "");
                            FSLogger.InfoC("Get last focused multiview source (subid: %d1)", subid);
                        }
                    }
                }
            }

            FSPowerManager powerManager = new FSPowerManager();
            if (powerManager.PowerState() == FSPowerManager.State.human && PIGUtil.IsHotelMode())
            {
                FSLogger.ErrorC("Hotel Mode. Skip to update recent info");
                if (!updateSkipped)
                {
                    updateSkipped = true;
                    FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.UdsSettingV7, this);
                }

                return SourceType.None;
            }

            return LiveTVUtil.GetCurrentSource(subid);
        }
        /// <summary>
        /// A program refresh is needed only for a live channel record with a service id, when
        /// auto-play is not supported. The program name must be empty or the current time past
        /// EndTime. For example, with EndTime "2800" and current time 2801, it returns true. A
        /// failed lookup leaves the name empty, so the next check retries.
        /// </summary>
        private bool NeedToUpdateProgramInfo()
        {
            if (lastPIG.HasAppInfo())
            {
                return false;
            }
            if (LiveTVUtil.IsPIGAutoPlaySupport)
            {
                return false;
            }

            if (!lastPIG.HasChannelInfo() || string.IsNullOrEmpty(lastPIG.ChannelInfo.ActionData))
            {
                return false;
            }
            ulong curTime = (ulong)LiveTVUtil.GetCurrentTimeStamp(true);

            if (string.IsNullOrEmpty(lastPIG.ChannelInfo.ProgramName) ||
                (curTime > UInt64.Parse(lastPIG.ChannelInfo.EndTime, NumberStyles.Any, CultureInfo.InvariantCulture)))
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// A non-zero serviceID is used as is. Otherwise a MediaTuner record asks navigation for
        /// its start service, which can also change SourceType, and other records fall back to the
        /// current service. With no service data, tunerless models are marked TV Plus and no
        /// channel is attached. Channel info is attached only when UpdateChannelInfo succeeds.
        /// </summary>
        private void SetChannelInfo(ref PIGSource sourceInfo, ulong serviceID = 0)
        {
            try
            {
                //Get Service Data
                ulong channelId = 0;

                if (serviceID != 0)
                {
                    channelId = serviceID;
                }
                else
                {
                    if (sourceInfo.SourceType == SourceType.MediaTuner)
                    {
                        using (IServiceNavigation serviceNavigation = TVServiceAPI.Instance().CreateServiceNavigation(Profile.LiveTv))
                        {
                            //return value
                            Source outSource = Source.None;
                            // On failure channelId stays 0, so GetCurrentServiceData below falls
                            // back to the current service.
                            int ret = serviceNavigation.GetStartService(ref channelId, ref outSource);
                            if (ret == (int)TVServiceReturnValue.Success)
                            {
                                FSLogger.DebugC("livetv service id [%s1] source [%s2]", channelId.ToString(), FSLogger.GetEnumName(outSource));
                                sourceInfo.SourceType = LiveTVUtil.GetSourceType(outSource);
                            }
                            else
                            {
                                FSLogger.ErrorC("Failed to get StartService ret: %d1", ret);
                            }
                        }
                    }
                }

                using (ServiceData sd = GetCurrentServiceData(channelId))
                {
                    if (sd == null)
                    {
                        FSLogger.ErrorC("Fail to get service data [%s1]", channelId.ToString());

                        if (!LiveTVUtil.IsTunerSupport)
                        {
                            FSLogger.ErrorC("Tunerless model. Set TVPlus");
                            sourceInfo.IsTVPlus = true;
                        }

                        return;
                    }

                    PIGChannel channelInfo = new PIGChannel();
                    if (UpdateChannelInfo(ref sourceInfo, ref channelInfo, sd))
                    {
                        sourceInfo.SetChannelInfo(channelInfo);
                    }
                }
            }
            catch (ArgumentException e)
            {
                FSLogger.ErrorC("ArgumentException: %s1", e.Message);
            }
        }
        /// <summary>
        /// Fills channelInfo in order: ATSC 3.0 flag, TV Plus modes, number and service id, name,
        /// then present program. A tunerless model showing a non-TV Plus channel marks the record
        /// TV Plus and returns false, so no channel is attached. Any exception also returns false.
        /// </summary>
        private bool UpdateChannelInfo(ref PIGSource sourceInfo, ref PIGChannel channelInfo, ServiceData serviceData)
        {
            try
            {
                if (serviceData == null)
                {
                    FSLogger.Error("service data is null");
                    return false;
                }

                // True only when the tag's string form is "1"; a missing tag gives null and so
                // false.
                channelInfo.ATSC30 = (serviceData.Get(ServiceDataTag.ATSC30_SERVICE_CATEGORY)?.ToString() == "1");

                //Get Service Type
                ChannelType channelType = serviceData.GetChannelType();
                if (channelType == ChannelType.TvPlus) // because it is not actual live tvplus
                {
                    SetTVPlusTvMode(serviceData, ref channelInfo);
                }

                if (!LiveTVUtil.IsTunerSupport && channelType != ChannelType.TvPlus)
                {
                    FSLogger.ErrorC("Current channel is not tvplus. but it is Tunerless model. Set TVPlus");
                    sourceInfo.IsTVPlus = true;
                    return false;
                }

                //Get channel number
                SetChannelNumber(serviceData, channelType, ref sourceInfo, ref channelInfo);

                //Get Service Name
                SetChannelName(serviceData, ref channelInfo);

                //Get TV Program
                UpdateTvProgram(ref channelInfo);
            }
            catch (ArgumentException e)
            {
                FSLogger.ErrorC("ArgumentException: %s1", e.Message);
                return false;
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("%s1", e.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Zero means "whatever is currently tuned"; any other value is looked up by its decimal
        /// string.
        /// </summary>
        private ServiceData GetCurrentServiceData(ulong livetvServiceId = 0)
        {
            if (livetvServiceId != 0)
            {
                return LiveTVUtil.GetServiceData(livetvServiceId.ToString());
            }

            return LiveTVUtil.GetCurrentServiceData();
        }
        private void SetTVPlusTvMode(ServiceData serviceData, ref PIGChannel channelInfo)
        {
            channelInfo.TVPlusAntennaMode = LiveTVUtil.GetTVPlusAntennaMode(serviceData);
            channelInfo.TVPlusServiceMode = LiveTVUtil.GetTVPlusServiceMode(serviceData);
        }
        /// <summary>
        /// TV Plus channels use the major number alone as the displayed number and mark the record
        /// TV Plus. Others store major and minor and get a number string formatted for the current
        /// service mode. ActionData is always set to the service id, which the other methods later
        /// parse back.
        /// </summary>
        private void SetChannelNumber(ServiceData serviceData, ChannelType channelType, ref PIGSource sourceInfo, ref PIGChannel channelInfo)
        {
            if (channelType == ChannelType.TvPlus)
            {
                sourceInfo.IsTVPlus = true;
                channelInfo.ChannelNumber = channelInfo.ChMajor = serviceData.GetMajor().ToString();
            }
            else
            {
                ServiceMode servicemode = Singleton<TVServiceManager>.GetInstance().GetServiceMode();
                channelInfo.ChMajor = serviceData.GetMajor().ToString();
                channelInfo.ChMinor = serviceData.GetMinor().ToString();
                channelInfo.ChannelNumber = Singleton<ChannelInfo>.GetInstance().ChannelNumberString(servicemode, serviceData.GetChannelType(), serviceData.GetMajor(), serviceData.GetMinor());
            }
            channelInfo.ActionData = serviceData.GetServiceId().ToString();
        }
        /// <summary>
        /// Skipped under auto-play support, which leaves the name empty. The name in the current
        /// language is written back into the ServiceData, so GetServiceName returns it; otherwise
        /// the stored name is kept. Trailing NUL characters are trimmed before whitespace.
        /// </summary>
        private void SetChannelName(ServiceData serviceData, ref PIGChannel channelInfo)
        {
            if (LiveTVUtil.IsPIGAutoPlaySupport)
            {
                return;
            }

            using (IServiceDataUtility serviceDataUtility = TVServiceAPI.Instance().CreateServiceDataUtility(Profile.LiveTv))
            {
                LanguageCode langCode;
                LiveTVUtil.GetLanguageCode(out langCode);

                string serviceName = "";
                if (serviceDataUtility.GetMultilanguageServiceName(serviceData, ref serviceName, langCode) == true)
                {
                    serviceData.SetServiceName(serviceName);
                }
                else
                {
                    FSLogger.ErrorC("serviceDataUtility.GetMultilanguageServiceName return false. Use ServiceData.GetServiceName()");
                }
            }
            channelInfo.ChannelName = serviceData.GetServiceName().Trim(new char[] { '\0' }).Trim().ToString();
        }

        /// <summary>
        /// Skipped under auto-play support or with no service id. On success the program end is
        /// StartTime plus Duration: start 1000 with duration 1800 gives 2800, and a current time of
        /// 1900 arms the timer for 900. On failure the program fields are reset, with the times as
        /// "0", and no timer is armed.
        /// </summary>
        private void UpdateTvProgram(ref PIGChannel channelData)
        {
            if (LiveTVUtil.IsPIGAutoPlaySupport)
                return;

            if (string.IsNullOrEmpty(channelData.ActionData))
            {
                FSLogger.Info("serviceid is null or empty");
                return;
            }

            using (new CheckTime("UpdateTvProgram"))
            {
                HCProgramAPI api = new HCProgramAPI();

                ulong serviceId = UInt64.Parse(channelData.ActionData, NumberStyles.Any, CultureInfo.InvariantCulture);
                var (result, program) = api.GetPresentProgram(serviceId);
                if (result)
                {
                    channelData.ProgramName = program.Title();
                    channelData.StartTime = program.StartTime().ToString();
                    ulong endTime = program.StartTime() + (ulong)program.Duration();
                    // Times are stored as decimal strings; NeedToUpdateProgramInfo parses EndTime
                    // back to compare with the clock.
                    channelData.EndTime = endTime.ToString();
                    channelData.Program = program;

                    ulong curTime = (ulong)LiveTVUtil.GetCurrentTimeStamp(true);
                    FSLogger.InfoC("[%s1] DisplayTime: %s2~%s3, curTime: %s4"
                                    , channelData.ProgramName
                                    , channelData.StartTime
                                    , channelData.EndTime
                                    , curTime.ToString());

                    StartProgramUpdateTimer(endTime - curTime);
                }
                else
                {
                    channelData.ProgramName = "";
                    channelData.StartTime = "0";
                    channelData.EndTime = "0";
                    channelData.Program = null;
                    FSLogger.Error("GetPresentProgram fail");
                }
            }
        }
        /// <summary>
        /// Stops and drops any pending timer first, so only one is ever armed. The gap is scaled by
        /// 1000 and cast to uint, so 900 becomes 900000. The handler is this instance, so the
        /// expiry arrives in OnTimer. Failures are only logged, leaving no timer.
        /// </summary>
        private void StartProgramUpdateTimer(ulong duration)
        {
            try
            {
                if (programUpdateTimer != null)
                {
                    programUpdateTimer.Stop(true);
                    programUpdateTimer = null;
                }

                FSLogger.DebugC("Start timer %s1 -> %s2", duration.ToString(), (duration * 1000).ToString());
                programUpdateTimer = BPIFactory.GetInstance().GetLibrary().GetTimer((uint)(duration * 1000));
                programUpdateTimer.SetHandler(this);
                programUpdateTimer.Start();
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("fail to start program update timer: %s1", e.Message);
            }
        }
        private void StopProgramUpdateTimer()
        {
            programUpdateTimer?.Stop(true);
            programUpdateTimer = null;
        }
        /// <summary>
        /// Subscribes to the five TV service signals, the RecentIpgEnabled and MultiviewSetting
        /// config keys, and service-list changes, once until unregistered. UdsSettingV7 is managed
        /// separately through updateSkipped.
        /// </summary>
        private void RegisterEventForSource()
        {
            if (!isRegistered)
            {
                Singleton<TVSSignalSubscriber>.GetInstance().Subscribe(SignalType.ChannelOut, this);
                Singleton<TVSSignalSubscriber>.GetInstance().Subscribe(SignalType.ServiceListCachingDone, this);
                Singleton<TVSSignalSubscriber>.GetInstance().Subscribe(SignalType.ClearDvbServicesAll, this);

                Singleton<TVSSignalSubscriber>.GetInstance().Subscribe(SignalType.ChannelTableUpdated, this);
                Singleton<TVSSignalSubscriber>.GetInstance().Subscribe(SignalType.ChannelUnlocked, this);

                FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.RecentIpgEnabled, this);
                FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.MultiviewSetting, this);
                Singleton<TVServiceManager>.GetInstance().RegisterServiceListChangedHandler(this);

                isRegistered = true;
            }
        }
        /// <summary>
        /// Mirrors RegisterEventForSource exactly and does nothing when not registered. It is
        /// called when an app becomes recent and from the finalizer.
        /// </summary>
        private void UnregisterEventForSource()
        {
            if (isRegistered)
            {
                Singleton<TVSSignalSubscriber>.GetInstance().Unsubscribe(SignalType.ChannelOut, this);
                Singleton<TVSSignalSubscriber>.GetInstance().Unsubscribe(SignalType.ServiceListCachingDone, this);
                Singleton<TVSSignalSubscriber>.GetInstance().Unsubscribe(SignalType.ClearDvbServicesAll, this);
                Singleton<TVSSignalSubscriber>.GetInstance().Unsubscribe(SignalType.ChannelTableUpdated, this);
                Singleton<TVSSignalSubscriber>.GetInstance().Unsubscribe(SignalType.ChannelUnlocked, this);

                FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.RecentIpgEnabled, this);
                FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(FSConfigAdapter.StrKey.MultiviewSetting, this);
                Singleton<TVServiceManager>.GetInstance().UnregisterServiceListChangedHandler(this);
                isRegistered = false;
            }
        }
    }
}
