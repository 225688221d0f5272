/*
 * Runs a live TV tile that shows the most recently watched channel or input source and keeps it
 * current as events arrive. The constructor fills the shared tileData from LastWatchedPIG's recent
 * info and builds two elements. Run attaches listeners for service-list, source-list, PVR
 * recording and last-watched changes and for two config keys, and UnregisterEvent detaches them.
 * Several handlers do their work on FSParallelThread tasks that call UpdateTileData and then
 * UpdateViewWithMainThread. When the tile holds a visible source, its type and action data are
 * cached in Vdb under "RecentSourceInfo".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.TV.Broadcast.Pvr;
using Tizen.TV.Broadcast.Pvr.Types;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;
using Core = Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.LiveTV
{
    public class CompPIGRecent : CompPIGBase, IServiceListChangedListener, IConfigStrListener, IConfigIntListener
    {
        public const string CLASS_ID = "s/livetv.recent_pig";

        /// <summary>
        /// The three delegate fields keep the exact instances handed to each manager, so
        /// UnregisterEvent can pass the same objects back; they are reset to null once detached.
        /// </summary>
        private SourceManager.SourceListChangedEvent delegateSourceListChangedEvent = null;
        private PvrManager.PvrRecordingEvent delegatePvrRecordingEvent = null;
        private LastWatchedPIG.LastWatchedPIGEvent delegateLastWatchedEvent = null;
        /// <summary>
        /// Set to true on a HOME_STATE Show and to false on Hide. An APPS_UPDATE "full" change
        /// reads it to decide whether to refresh LastWatchedPIG's current-app data first.
        /// </summary>
        private bool lastHomeShowState = false;

        public CompPIGRecent(Core.Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            FSLogger.DebugC("CompPIGRecent: %s1", s1: instanceId);

            //CoBA element
            tileData = new RecentPIGData();
            // Fills tileData synchronously from the recent info before the elements are built, so
            // the first element starts with populated data.
            UpdateTileData();
            // Only the first element is bound to the shared tileData that every later update
            // writes into. The second gets its own fresh RecentPIGData.
            Elements = new Element[]
            {
                new RecentPIGElement(this, tileData),
                new RecentPIGElement(this, new RecentPIGData(), true),
            };
            CurrentElement = Elements[0];
        }

        public static Core.Component Alloc(Core.Component parent, string instanceId)
        {
            return new CompPIGRecent(parent, instanceId);
        }

        public override void Run(int syncCount = 0)
        {
            base.Run(syncCount);

            RegisterEvent();
        }

        /// <summary>
        /// Only HOME_STATE is handled. On Show, a MediaCategoryShow status drops the cached last
        /// PIG and reloads it, while OtherCategoryShow reuses the cache. Any other status does
        /// nothing. On Hide, the tile data is cleared and redrawn at High priority.
        /// </summary>
        public void OnChange(FSConfigAdapter.IntKey key, int changedValue)
        {
            FSLogger.DebugC("key %s1, changedValue %d1", s1: FSLogger.GetEnumName(key), d1: changedValue);

            if (key == FSConfigAdapter.IntKey.HOME_STATE)
            {
                if (changedValue == (int)FSConfigAdapter.HomeStatus.Show)
                {
                    lastHomeShowState = true;
                    LiveTVUtil.FirstScreenShowStatus status = LiveTVUtil.GetCurrentHomeShowStatus();
                    if (status == LiveTVUtil.FirstScreenShowStatus.MediaCategoryShow)
                    {
                        UpdateRecent(false);
                    }
                    else if (status == LiveTVUtil.FirstScreenShowStatus.OtherCategoryShow)
                    {
                        UpdateRecent(true);
                    }
                }
                else if (changedValue == (int)FSConfigAdapter.HomeStatus.Hide)
                {
                    lastHomeShowState = false;
                    ClearCurrentChannelData(FSEventManager.Priority.High);
                }
            }
        }

        /// <summary>
        /// For APPS_UPDATE, "partial" clears the tile at the default Medium priority. "full" is
        /// ignored unless home is shown. The cache is reused unless the status is
        /// MediaCategoryShow. When the last HOME_STATE was Show, current-app data is refreshed
        /// first and the status query takes the extra arguments (-1, "", true).
        /// </summary>
        public void OnChange(FSConfigAdapter.StrKey key, string changedValue)
        {
            FSLogger.DebugC("key %s1, changedValue %s2", s1: FSLogger.GetEnumName(key), s2: changedValue);

            if (key == FSConfigAdapter.StrKey.APPS_UPDATE)
            {
                if (changedValue == "partial")
                {
                    ClearCurrentChannelData();
                }
                else if (changedValue == "full")
                {
                    if (!LiveTVUtil.IsHomeShowState())
                    {
                        return;
                    }

                    bool isUpdateByCache = false;
                    if (lastHomeShowState)
                    {
                        Singleton<LastWatchedPIG>.GetInstance().UpdateCurrentAppData();
                        isUpdateByCache = LiveTVUtil.GetCurrentHomeShowStatus(-1, "", true) != LiveTVUtil.FirstScreenShowStatus.MediaCategoryShow;
                    }
                    else
                    {
                        isUpdateByCache = LiveTVUtil.GetCurrentHomeShowStatus() != LiveTVUtil.FirstScreenShowStatus.MediaCategoryShow;
                    }
                    UpdateRecent(isUpdateByCache);
                }
            }
        }

        /// <summary>
        /// Ignored while the home status is Hide. Otherwise tile data is re-read on a background
        /// task, and the view is redrawn only when UpdateTileData reports a change.
        /// </summary>
        public void OnServiceListChanged(ServiceListChangedEventArgs args)
        {
            LiveTVUtil.FirstScreenShowStatus status = LiveTVUtil.GetCurrentHomeShowStatus();
            if (status == LiveTVUtil.FirstScreenShowStatus.Hide)
            {
                return;
            }
            else
            {
                FSParallelThread.Task((o) =>
                {
                    if (UpdateTileData())
                    {
                        UpdateViewWithMainThread(FSEventManager.Priority.High);
                    }
                    return null;
                }, null, false);
            }
        }

        /// <summary>
        /// Besides the base registrations, this adds six subscriptions, each matched by a call in
        /// UnregisterEvent.
        /// </summary>
        protected override void RegisterEvent()
        {
            base.RegisterEvent();

            Singleton<TVServiceManager>.GetInstance().RegisterServiceListChangedHandler(this);

            delegateSourceListChangedEvent = new SourceManager.SourceListChangedEvent(OnSourceListChangedEvent);
            SourceManager.GetInstance().RegisterEventHandler(delegateSourceListChangedEvent);

            delegatePvrRecordingEvent = new PvrManager.PvrRecordingEvent(OnPvrRecordingEvent);
            Singleton<PvrManager>.GetInstance().RegisterRecordingEvent(delegatePvrRecordingEvent);

            delegateLastWatchedEvent = new LastWatchedPIG.LastWatchedPIGEvent(OnLastWatchedPIGChangedEvent);
            Singleton<LastWatchedPIG>.GetInstance().RegisterChangedCallback(delegateLastWatchedEvent);

            FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.APPS_UPDATE, this);
            FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.HOME_STATE, this);
        }

        protected override void UnregisterEvent()
        {
            base.UnregisterEvent();

            // The service-list handler registered in RegisterEvent is detached here as well.
            Singleton<TVServiceManager>.GetInstance().UnregisterServiceListChangedHandler(this);

            SourceManager.GetInstance().UnregisterEventHandler(delegateSourceListChangedEvent);
            delegateSourceListChangedEvent = null;

            Singleton<PvrManager>.GetInstance().UnregisterRecordingEvent(delegatePvrRecordingEvent);
            delegatePvrRecordingEvent = null;

            Singleton<LastWatchedPIG>.GetInstance().UnregisterChangedCallback(delegateLastWatchedEvent);
            delegateLastWatchedEvent = null;

            FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(FSConfigAdapter.StrKey.APPS_UPDATE, this);
            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.HOME_STATE, this);
        }

        /// <summary>
        /// Writes a caller tag only for a TV Plus tile, with different values for automatic tuning
        /// and a click.
        /// </summary>
        protected override void SetTVPlusCaller(bool autoTune)
        {
            if (tileData.IsTVPlus)
            {
                FSConfigAdapter.GetInstance().SetConfigStr(FSConfigAdapter.StrKey.TVPLUS_CALLER, autoTune ? "eden_recent_auto" : "eden_recent_click");
            }
        }

        /// <summary>
        /// With useCache false, the last PIG is cleared and current-app data is reloaded on the
        /// calling thread before the task reads GetRecentInfo. In the task, || short-circuits, so
        /// UpdateManualLock runs only when UpdateTileData returned false. A redraw follows if
        /// either returns true.
        /// </summary>
        private void UpdateRecent(bool useCache)
        {
            if (!useCache)
            {
                Singleton<LastWatchedPIG>.GetInstance().ClearLastPIG();
                Singleton<LastWatchedPIG>.GetInstance().UpdateCurrentAppData();
            }

            FSParallelThread.Task((o) =>
            {
                if (UpdateTileData() || tileData.UpdateManualLock())
                {
                    UpdateViewWithMainThread(FSEventManager.Priority.High);
                }
                return null;
            }, null, false);
        }

        /// <summary>
        /// If tileData is not a RecentPIGData, nothing is cleared, but the view is still redrawn at
        /// the given priority.
        /// </summary>
        private void ClearCurrentChannelData(FSEventManager.Priority priority = FSEventManager.Priority.Medium)
        {
            (tileData as RecentPIGData)?.Clear();
            UpdateViewWithMainThread(priority);
        }

        /// <summary>
        /// Returns false when tileData is not a RecentPIGData. The CheckTime object is disposed at
        /// the end of the using block, which covers only the UpdateByRecentInfo call. The Vdb write
        /// happens only when the data changed and now holds a source.
        /// </summary>
        private bool UpdateTileData()
        {
            bool retVal = false;
            using (var time = new CheckTime(nameof(UpdateTileData)))
            {
                retVal = (tileData as RecentPIGData)?.UpdateByRecentInfo(Singleton<LastWatchedPIG>.GetInstance().GetRecentInfo()) ?? false;
            }

            if (retVal && tileData.GetPIGDataType() == PIGDataType.Source)
            {
                SetRecentSourceInfoToVDB();
            }

            return retVal;
        }

        /// <summary>
        /// Only a tile showing a TV source reacts. If LiveTVUtil reports that a channel change is
        /// allowed during recording for the current action data, the task stops. Otherwise the last
        /// PIG is dropped and the tile is redrawn even if UpdateTileData finds no change.
        /// </summary>
        private void OnPvrRecordingEvent(PvrResultThirdPart result)
        {
            if (tileData.SourceType != SourceType.TV)
            {
                return;
            }

            FSParallelThread.Task((o) =>
            {
                if (LiveTVUtil.IsChChangeAvailableOnRecording(tileData.ActionData))
                {
                    return null;
                }
                FSLogger.DebugC("%s1 Update current channel info", s1: ID);

                Singleton<LastWatchedPIG>.GetInstance().ClearLastPIG();
                UpdateTileData();
                UpdateViewWithMainThread(FSEventManager.Priority.High);
                return null;
            }, null, false);
        }

        /// <summary>
        /// Only a source tile that is not TV reacts.
        /// </summary>
        private void OnSourceListChangedEvent(object sender, SourceListChangedEventArgs e)
        {
            if (tileData.GetPIGDataType() != PIGDataType.Source || tileData.SourceType == SourceType.TV)
            {
                return;
            }

            FSParallelThread.Task((o) =>
            {
                // Builds the source-manager ID from the tile's source type and MbrIndex. The tile
                // refreshes when that ID appears in any of the added, modified, removed or
                // MBR-changed collections of the event.
                string modifySourceID = LiveTVUtil.GetSourceIDForSourceManager(tileData.SourceType, (int)tileData.MbrIndex);
                if (e.addedList.Contains(modifySourceID) || e.modifiedList.Contains(modifySourceID) || e.removedList.Contains(modifySourceID) || e.mbrChangedList.ContainsKey(modifySourceID))
                {
                    FSLogger.DebugC("[%s1] modified", s1: ID);

                    Singleton<LastWatchedPIG>.GetInstance().ClearLastPIG();
                    UpdateTileData();
                    UpdateViewWithMainThread(FSEventManager.Priority.Medium);
                }
                return null;
            }, null, false);
        }

        /// <summary>
        /// Does nothing while the tile is not visible. A missing key makes TryGetValue yield null,
        /// which fails the equality check. So the entry is rewritten unless both stored strings
        /// match the tile's current values.
        /// </summary>
        private void SetRecentSourceInfoToVDB()
        {
            if (Visible == true)
            {
                Dictionary<string, string> recentSourceInfo = Singleton<Vdb>.GetInstance().DataCustomKey("RecentSourceInfo") as Dictionary<string, string>;
                if (recentSourceInfo != null)
                {
                    recentSourceInfo.TryGetValue("SourceType", out string type);
                    recentSourceInfo.TryGetValue("ActionData", out string data);
                    if (type == tileData.SourceType.ToString() && data == tileData.ActionData)
                    {
                        return;
                    }
                }

                // A new dictionary replaces the Vdb entry rather than editing the one just read.
                var cachedInfo = new Dictionary<string, string>
                {
                    { "SourceType", tileData.SourceType.ToString() },
                    { "ActionData", tileData.ActionData },
                };

                FSLogger.InfoC("[%s1] %s2, %s3", s1: ID, s2: FSLogger.GetEnumName(tileData.SourceType), s3: tileData.ActionData);
                Singleton<Vdb>.GetInstance().SetCustomKey("RecentSourceInfo", cachedInfo);
            }
        }

        /// <summary>
        /// Skipped entirely while home is hidden. ChannelAvailable updates and redraws on the
        /// calling thread. ATSCAudioChanged and Curation do the same on a background task. Other
        /// event types are ignored. Both paths redraw whatever UpdateTileData returns.
        /// </summary>
        private void OnLastWatchedPIGChangedEvent(LastWatchedPIG.RecentPIGChangedEvent type)
        {
            FSLogger.InfoC("type: %s1", s1: FSLogger.GetEnumName(type));

            if (LiveTVUtil.IsHomeHideState())
            {
                FSLogger.InfoC("Home is in hide state. no need to update");
                return;
            }

            switch (type)
            {
                case LastWatchedPIG.RecentPIGChangedEvent.ChannelAvailable:
                {
                    UpdateTileData();
                    UpdateViewWithMainThread(FSEventManager.Priority.High);
                    break;
                }

                case LastWatchedPIG.RecentPIGChangedEvent.ATSCAudioChanged:
                case LastWatchedPIG.RecentPIGChangedEvent.Curation:
                {
                    FSParallelThread.Task((o) =>
                    {
                        UpdateTileData();
                        UpdateViewWithMainThread(FSEventManager.Priority.High);
                        return null;
                    }, null, false);
                    break;
                }

                default:
                    break;
            }
        }

        /// <summary>
        /// Both KPI calls run on a background task inside one try block. An exception from
        /// SendClickContent skips SendSelectPIG and is only logged.
        /// </summary>
        protected override void SendSelectKPI(KPIManager.PIGInfo info)
        {
            FSParallelThread.Task((o) =>
            {
                try
                {
                    Singleton<ContentKPIManager>.GetInstance().SendClickContent(this, info);

                    KPIManager.SendSelectPIG(info);
                }
                catch (Exception e)
                {
                    FSLogger.Error(e);
                }
                return null;
            }, null, false);
        }

        /// <summary>
        /// Each helper fills its part of the same PIGInfo through ref, in this fixed order.
        /// </summary>
        protected override void MakePIGInfoForKPI(ref KPIManager.PIGInfo info)
        {
            SetRecentType(ref info);
            SetSourceInfo(ref info);
            SetTitle(ref info);
            SetChannelInfo(ref info);
            SetActionInfo(ref info);
        }
    }
}
